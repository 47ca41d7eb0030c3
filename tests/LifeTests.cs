/*
 * Runs actor behaviour end to end in a generated world. Each test builds a fresh world, spawns
 * actors by artifact id through ActorManager, and advances the host frame by frame or by seconds.
 * It then checks health, positions, activity strings, inventories and manager state. Helpers
 * register extra weapons or actor types in ArtifactManager first, because spawning and items are
 * looked up by id there.
 */
using System.Linq;
using EngineHost;
using MapGen;
using UnityEngine;
using Xunit;

/// <summary>
/// Combat, sheep, trees, drops, gathering and offloading, through the start's World
/// scene; and the rules those jobs rest on (retreat threshold, weapon choice, predators, axes).
/// </summary>
public class LifeTests
{
    static Vector3 StartWorld()
    {
        // The returned position is on land, where actors can stand. One frame lets the new world
        // run its first update before anything is spawned.
        Vector3 land = TestWorld.Start(11, 8, 8);
        Host.Frame();
        return land;
    }

    static Actor Spawn(string id, Vector3 at) => ActorManager.Instance.Spawn(id, at);

    static ItemArtifact Item(string id) => ArtifactManager.Instance.Get<ItemArtifact>(id);

    /// <summary>
    /// Registering the weapon puts it in the catalogue, so actors can hold and compare it like
    /// built-in items. Its damage and range are the stats the weapon choice reads.
    /// </summary>
    static ItemArtifact Weapon(string id, int damage, int range)
    {
        ItemArtifact weapon = new ItemBuilder(id).SetName(id).SetType(ItemType.Weapon)
            .SetStat("attack_damage", damage).SetStat("attack_range", range).Build();
        ArtifactManager.Instance.Register(weapon);
        return weapon;
    }

    static float Distance(Actor a, Actor b) => AIUtils.Distance2D(a.position, b.position);

    // ─── combat ───────────────────────────────────────────────────────────────

    [Fact]
    public void HumanAndPeanutFightUntilOneDies()
    {
        Vector3 land = StartWorld();
        Actor human = Spawn("human", land);
        Actor peanut = Spawn("peanut", land + new Vector3(3f, 0f, 0f));

        Host.Wait(1f);
        // Both fell below 50 within a second, which shows both sides were attacking.
        Assert.True(human.currentHealth < 50 && peanut.currentHealth < 50);

        Host.Wait(60f);
        // XOR: exactly one of the two is dead after 60 s. The loser ends at 0 health and is gone
        // from the actor list.
        Assert.True(human.IsDead ^ peanut.IsDead);
        Actor loser = human.IsDead ? human : peanut;
        Assert.Equal(0, loser.currentHealth);
        Assert.DoesNotContain(loser, ActorManager.Instance.GetAllActors());
    }

    [Fact]
    public void FightersRetreatAtAQuarterHealthAndEquipTheBestWeapon()
    {
        Vector3 land = StartWorld();
        ItemArtifact club = Weapon("club", 3, 1);
        ItemArtifact sword = Weapon("sword", 12, 1);
        ItemArtifact spear = Weapon("spear", 20, 2);

        // At 12 of 50 a human runs from the peanut; at 13 of 50 the peanut keeps fighting.
        Actor human = Spawn("human", land);
        Actor peanut = Spawn("peanut", land + new Vector3(0.5f, 0f, 0f));
        // A quarter of 50 is 12.5, so 12 lies below the retreat line and 13 above it.
        human.currentHealth = 12;
        peanut.currentHealth = 13;
        Host.Frames(10);
        Assert.Equal("retreating from combat", AIActivity.Get(human));
        Assert.StartsWith("attacking", AIActivity.Get(peanut));
        // The peanut stands at +0.5 x, so running away pushes the human to negative x, past land.x
        // - 0.5.
        Assert.True(human.position.x < land.x - 0.5f);

        // Each human takes its strongest weapon, and one weaker than its fists is left alone.
        human.Die();
        peanut.Die();
        Vector3 far = land + new Vector3(0f, 6f, 0f);
        Actor armed = Spawn("human", far);
        armed.AddItem(club, 1);
        armed.AddItem(spear, 1);
        armed.AddItem(sword, 1);
        Actor second = Spawn("human", far + new Vector3(2f, 0f, 0f));
        second.AddItem(sword, 1);
        Actor weak = Spawn("human", far + new Vector3(4f, 0f, 0f));
        weak.AddItem(club, 1);
        Host.Frames(3);
        // The spear is chosen: damage 20 beats 12 and 3, and its range of 2 comes with it.
        Assert.Equal(20, armed.stats.GetInt("attack_damage"));
        Assert.Equal(2, armed.stats.GetInt("attack_range"));
        Assert.Equal(12, second.stats.GetInt("attack_damage"));
        // Fists give 5 damage, more than the club's 3, so the weak human keeps 5 and leaves the
        // club unequipped.
        Assert.Equal(5, weak.stats.GetInt("attack_damage"));
    }

    // ─── sheep ────────────────────────────────────────────────────────────────

    [Fact]
    public void SheepFlockGrazeSleepAndFleeAPredator()
    {
        Vector3 land = StartWorld();
        // Registers an extra actor type of human size with 50 health. The sheep below treat it as
        // a predator.
        ArtifactManager.Instance.Register(new ActorBuilder("bigdickrandy").SetName("Randy")
            .SetSizeID("human_size").SetStat("health", 50).Build());
        Actor a = Spawn("sheep", land);
        Actor b = Spawn("sheep", land + new Vector3(3.5f, 0f, 0f));

        // They close ranks.
        Host.Wait(2f);
        // Sheep that start 3.5 apart must end up closer than 1.5 within two seconds.
        Assert.True(Distance(a, b) < 1.5f, "flock apart: " + Distance(a, b));

        // Hungry: grazes on the spot.
        a.needs.hunger = 60f;
        Vector3 grazing = a.position;
        Host.Wait(1f);
        Assert.True(a.needs.hunger < 60f);
        // Exact equality: grazing does not move the sheep at all.
        Assert.Equal(grazing, a.position);

        // Tired: falls asleep.
        b.needs.fatigue = 90f;
        Host.Frames(2);
        Assert.True(b.sleeping);

        // A predator close by: the flock runs straight away from it.
        a.needs.hunger = 0f;
        Vector3 start = a.position;
        Actor randy = Spawn("bigdickrandy", start + new Vector3(-1.5f, 0f, 0f));
        Host.Wait(1f);
        Assert.Equal("panicking and fleeing!", AIActivity.Get(a));
        // The predator is at -1.5 x, so fleeing straight away means gaining more than 1.5 in +x
        // within a second.
        Assert.True(a.position.x - start.x > 1.5f, "fled only to " + a.position);
        Assert.True(Distance(a, randy) > 3f);
    }

    [Fact]
    public void SheepDoNotFleeOtherCreatures()
    {
        Vector3 land = StartWorld();
        Actor sheep = Spawn("sheep", land);
        Spawn("human", land + new Vector3(-1f, 0f, 0f));

        Host.Wait(1f);
        // A human only 1 unit away causes no panic, and stress stays at exactly 0.
        Assert.NotEqual("panicking and fleeing!", AIActivity.Get(sheep));
        Assert.Equal(0f, sheep.needs.stress);
    }

    // ─── trees and resources ──────────────────────────────────────────────────

    [Fact]
    public void HumanChopsTheNearestTreeWhichFallsFadesAndDropsWoodThatIsGathered()
    {
        Vector3 land = StartWorld();
        Actor human = Spawn("human", land);
        // The near tree is 2 units away and the far one 5. Only the nearest is chopped, so the far
        // one keeps its full 60 health.
        TreeInstance near = TestWorld.PlantTree("whip", land + new Vector3(2f, 0f, 0f));
        TreeInstance far = TestWorld.PlantTree("whip", land + new Vector3(-5f, 0f, 0f));
        GameObject treeObject = near.gameObject;
        Vector3 rooted = treeObject.transform.position;

        // It walks over and chops: the tree loses health and shakes.
        bool shook = false;
        // Waits up to 40 frames for the first hit, which shows as health dropping below 60.
        for (int i = 0; i < 40 && near.health == 60; i++)
            Host.Frame();
        Assert.Same(human, near.currentChopper);
        Assert.True(near.health < 60);
        for (int i = 0; i < 4; i++)
        {
            Host.Frame();
            // Any frame in which the tree is off its rooted position counts as a shake.
            shook |= treeObject.transform.position != rooted;
        }
        Assert.True(shook);
        Assert.Equal(60, far.health);

        // Felled: it tumbles and fades away, leaving 15 wood.
        for (int i = 0; i < 200 && TreeManager.Instance._trees.ContainsValue(near); i++)
            Host.Frame();
        Assert.False(TreeManager.Instance._trees.ContainsValue(near));
        Assert.True(treeObject != null, "the felled tree vanished at once");
        Assert.NotNull(treeObject.GetComponent<Rigidbody2D>());
        Host.Wait(1f);
        Assert.True(treeObject.GetComponent<SpriteRenderer>().color.a < 1f);
        Host.Wait(3f);
        // Unity's == null is true for a destroyed object, so this confirms the fade ended in
        // destruction.
        Assert.True(treeObject == null);

        // The wood is picked up, piece by piece.
        Host.Wait(5f);
        Assert.Empty(ResourceDropManager.Instance.GetAllDrops());
        // The wood totals 15. When the human has a province, 2 of them are counted as not in its
        // inventory.
        Assert.Equal(15, human.inventory.GetCount(Item("wood")) + (human.province != null ? 2 : 0));
    }

    [Fact]
    public void TiredMemberOffloadsResourcesAtTheCampfire()
    {
        Vector3 land = StartWorld();
        Actor human = Spawn("human", land);
        Host.Frame();
        // Founding a nation gives the human a province with a campfire, 3 units from which it is
        // then placed.
        Assert.True(human.TryFoundNation());
        Province province = human.province;
        Vector3 fire = province.campfire.gameObject.transform.position;
        human.position = fire + new Vector3(3f, 0f, 0f);
        human.AddItem(Item("wood"), 7);
        human.AddItem(Item("axe"), 1);
        human.needs.fatigue = 95f;

        Host.Wait(3f);
        // A fatigue of 95 sends it to the fire. All 7 wood move to the province, and the axe, not
        // a resource, stays with the human.
        Assert.Equal(7, province.inventory.GetCount(Item("wood")));
        Assert.Equal(0, human.inventory.GetCount(Item("wood")));
        Assert.Equal(1, human.inventory.GetCount(Item("axe")));
    }

    [Fact]
    public void LumberjackTakesAnAxeOnlyFromAProvinceWithMoreThanTen()
    {
        Vector3 land = StartWorld();
        Actor human = Spawn("human", land);
        Host.Frame();
        Assert.True(human.TryFoundNation());
        human.profession = ArtifactManager.Instance.Get<ProfessionArtifact>("lumberjack");
        Province province = human.province;
        Vector3 fire = province.campfire.gameObject.transform.position;
        human.position = fire + new Vector3(8f, 0f, 0f);

        // With exactly 10 axes the province keeps them all, so after 2 s the human has none.
        province.inventory.Add(Item("axe"), 10);
        Host.Wait(2f);
        Assert.Equal(0, human.inventory.GetCount(Item("axe")));

        // It walks back to the campfire for one.
        province.inventory.Add(Item("axe"), 1);
        // An 11th axe crosses the "more than ten" line. The human walks 8 units back and takes
        // one, leaving the province with 10 again.
        Host.Wait(8f);
        Assert.Equal(1, human.inventory.GetCount(Item("axe")));
        Assert.Equal(10, province.inventory.GetCount(Item("axe")));
    }
}
