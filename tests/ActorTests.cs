using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EngineHost;
using MapGen;
using UnityEngine;
using Xunit;

/// <summary>
/// Actor life and AI; mating, pregnancy, birth and eggs; the necrotic plague; species traits, eras
/// and actor traits; the guard; through the start's World scene; and the rules of Stats and
/// Inventory they rest on.
/// </summary>
public class ActorTests
{
    static Vector3 StartWorld() => TestWorld.Start(7, 8, 8);

    static Actor Spawn(string id, Vector3 at, Gender gender = Gender.Male)
    {
        Actor actor = ActorManager.Instance.Spawn(id, at);
        actor.gender = gender;
        return actor;
    }

    /// <summary>
    /// The calendar at 100x turns one day a 0.05 s frame; the time it carries over is dropped after.
    /// </summary>
    static void Days(int days)
    {
        Calenda.SetTimeScale(100f);
        Host.Frames(days);
        Calenda.SetTimeScale(1f);
        Calenda.Instance.dayTimer = 0f;
    }

    static List<Actor> All(string id) => ActorManager.Instance.GetAllActors().Where(a => a.Artifact.id == id).ToList();

    static object Field(object target, string name) =>
        target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    [Fact]
    public void NeedsIntentsWalkingSleepWakingAndDeath()
    {
        Vector3 land = StartWorld();
        Actor human = Spawn("human", land);
        Assert.Equal(50, human.currentHealth);
        Assert.Contains(human, human.species.members);

        // Needs change with time; an idle human wanders off.
        human.needs.stress = 30f;
        Host.Wait(2f);
        Assert.True(human.needs.hunger > 0f && human.needs.lust > 0f);
        Assert.True(human.needs.stress < 30f);
        Assert.NotEqual(land, human.position);

        // Stress makes the core choose Relax, which the executor carries out.
        human.needs.stress = 70f;
        Host.Wait(1f);
        Assert.Equal("relaxing", AIActivity.Get(human));
        Assert.True(human.needs.stress < 68f);

        // Exhausted, it falls asleep on the spot for 15-40 days. Rested or not, it neither moves
        // nor does anything else until they are over, then wakes and goes on.
        human.needs.stress = 0f;
        human.needs.fatigue = 95f;
        Host.Frames(2);
        Assert.True(human.sleeping);
        Assert.True(human.blackboard.TryGet("sleepDaysRemaining", out int days) && days >= 15 && days <= 40);
        string asleep = AIActivity.Get(human);
        Vector3 bed = human.position;
        human.needs.fatigue = 0f;
        Days(days - 2);
        Assert.True(human.sleeping);
        Assert.Equal(bed, human.position);
        Assert.Equal(asleep, AIActivity.Get(human));
        Days(3);
        Assert.False(human.sleeping);
        Host.Frame();
        Assert.NotEqual(asleep, AIActivity.Get(human));

        // Lost health is reported at once; death follows on the next tick, once.
        var damage = new List<int>();
        int deaths = 0;
        human.OnDamaged += damage.Add;
        human.OnDeath += () => deaths++;
        human.currentHealth -= 60;
        Assert.Equal(new[] { 60 }, damage);
        Assert.False(human.IsDead);
        Host.Frame();
        human.Die();
        Assert.True(human.IsDead);
        Assert.Equal(1, deaths);
        Assert.DoesNotContain(human, ActorManager.Instance.GetAllActors());
        Assert.DoesNotContain(human, human.species.members);
    }

    [Fact]
    public void AnIdleCreatureWhoseRoamTargetIsOnWaterKeepsMovingOnLand()
    {
        Vector3 land = StartWorld();
        Actor human = Spawn("human", land);
        Vector3 water = land;
        while (MapBox.instance.IsWalkable(water))
            water.x += 1f;
        object controller = Field(human, "controller");
        CoreBehavior core = ((List<AIBehavior>)Field(controller, "_behaviors")).OfType<CoreBehavior>().Single();
        typeof(CoreBehavior).GetField("roamTarget", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(core, water);
        typeof(CoreBehavior).GetField("initialized", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(core, true);

        // It walks to the coast, is blocked there, and roams on along the land instead, each
        // time to a point it picks near itself, also with WanderBehavior switched off in the
        // debug menu.
        Host.PressKey(KeyCode.F12);
        Host.Wait(0.5f);
        Host.ClickGui("DEBUG");
        Host.Frame();
        Host.ClickGui("WanderBehavior");
        try
        {
            Host.Wait(20f);
            var seen = new HashSet<Vector3>();
            for (int i = 0; i < 10; i++)
            {
                Host.Wait(2f);
                Assert.True(MapBox.instance.IsWalkable(human.position));
                Assert.True(human.blackboard.TryGet("wanderTarget", out Vector3 target) && AIUtils.Distance2D(target, human.position) < 4.3f);
                seen.Add(human.position);
            }
            Assert.True(seen.Count >= 8);
        }
        finally
        {
            Host.ClickGui("WanderBehavior");
            Host.Frame();
        }
    }

    [Fact]
    public void MatingPregnancyBirth()
    {
        Vector3 land = StartWorld();
        Actor father = Spawn("human", land, Gender.Male);
        Actor mother = Spawn("human", land + new Vector3(0.2f, 0f, 0f), Gender.Female);
        father.needs.lust = mother.needs.lust = 60f;

        Host.Frames(2);
        Assert.True(mother.IsPregnant);
        Assert.False(father.IsPregnant);
        Assert.True(mother.needs.lust < 20f);

        // Two months of fifteen days, then a baby of her kind.
        Days(2 * Calenda.DaysPerMonth - 1);
        Assert.Equal(2, All("human").Count);
        Days(2);
        Actor baby = All("human").Single(a => a != father && a != mother);
        Assert.True(baby.IsBaby);
        Assert.False(baby.IsAdult);
        Assert.True(baby.blackboard.TryGet("parent", out Actor parent) && parent == mother);
    }

    [Fact]
    public void PeanutLaysAnEggThatHatches()
    {
        Vector3 land = StartWorld();
        Spawn("peanut", land);

        // An egg after five months of its timer; the egg neither moves nor needs.
        Days(5 * Calenda.DaysPerMonth - 2);
        Assert.DoesNotContain(All("peanut"), a => a.IsEgg);
        Days(4);
        Actor egg = All("peanut").Single(a => a.IsEgg);
        Assert.False(egg.IsBaby);
        Vector3 laidAt = egg.position;
        Host.Wait(0.5f);
        Assert.Equal(laidAt, egg.position);
        Assert.Equal(0f, egg.needs.hunger);

        // It hatches after five months into a baby.
        Days(5 * Calenda.DaysPerMonth + 1);
        Assert.False(egg.IsEgg);
        Assert.True(egg.IsBaby);
    }

    [Fact]
    public void NecroticPlague()
    {
        Vector3 land = StartWorld();
        Actor patient = Spawn("human", land);
        Actor sheep = Spawn("sheep", land + new Vector3(10f, 0f, 0f));
        Actor neighbour = Spawn("human", sheep.position + new Vector3(0.5f, 0f, 0f));
        Actor mega = Spawn("blobmega", land + new Vector3(-30f, 0f, 0f));
        Host.Frame();

        // A human falls ill and weak, once; a sheep only carries it; a species it does not list
        // is untouched.
        patient.Infect("necrotic_plague");
        patient.Infect("necrotic_plague");
        Assert.True(patient.HasIllness("necrotic_plague"));
        Assert.Equal(-0.5f, patient.stats.GetFloat("speed"));
        Assert.Equal(-5, patient.stats.GetInt("attack_damage"));
        sheep.Infect("necrotic_plague");
        Assert.False(sheep.HasIllness("necrotic_plague"));
        Assert.Equal(2f, sheep.stats.GetFloat("speed"));
        mega.Infect("necrotic_plague");
        Assert.False(mega.HasIllness("necrotic_plague"));
        Assert.Equal(50, mega.stats.GetInt("attack_damage"));

        // Each day costs the ill 5 health; the carrier passes it to the human beside it.
        Days(3);
        Assert.Equal(35, patient.currentHealth);
        Assert.True(neighbour.HasIllness("necrotic_plague"));
        Assert.Equal(10, sheep.currentHealth);

        // After seven days the patient recovers and its stats are restored.
        Days(5);
        Assert.False(patient.HasIllness("necrotic_plague"));
        Assert.Equal(15, patient.currentHealth);
        Assert.Equal(2f, patient.stats.GetFloat("speed"));
        Assert.Equal(5, patient.stats.GetInt("attack_damage"));
    }

    [Fact]
    public void SpeciesTraitsOppositesErasAndActorTraits()
    {
        Vector3 land = StartWorld();

        // adult_immediate displaces its opposite adult_age_3, and the baby grows up next day.
        Actor baby = ActorManager.Instance.Spawn("peanut", land, true);
        Species peanuts = baby.species;
        Days(2);
        Assert.True(baby.IsBaby);
        peanuts.AddTrait(ArtifactManager.Instance.Get<SpeciesTraitArtifact>("adult_immediate"));
        Assert.False(peanuts.HasTrait("adult_age_3"));
        Days(1);
        Assert.True(baby.IsAdult);

        // That change stays with this species: one made later from the same template has neither.
        Species later = new Species(peanuts.Artifact);
        Assert.True(later.HasTrait("adult_age_3") && !later.HasTrait("adult_immediate"));

        // Of two opposite traits that a template lists, the first stays; the template keeps both.
        SpeciesArtifact mixed = new SpeciesBuilder("mixed").AddTrait("color_red").AddTrait("color_blue").Build();
        Species painted = new Species(mixed);
        Assert.True(painted.HasTrait("color_red") && !painted.HasTrait("color_blue"));
        Assert.Equal(new[] { "color_red", "color_blue" }, mixed.traitIds);

        // Founding the first nation takes the species out of the primitive era, and its cities
        // then offer the stone-era buildings; a second founding advances nothing.
        Actor founder = Spawn("human", land);
        Actor second = Spawn("human", land + new Vector3(16f, 0f, 0f));
        Host.Frame();
        Assert.Equal(Era.Primitive, founder.species.currentEra);
        Assert.True(founder.TryFoundNation());
        Assert.Equal(Era.Stone, founder.species.currentEra);
        Assert.False(string.IsNullOrEmpty(founder.province.nation.name));
        founder.province.inventory.Add(ArtifactManager.Instance.Get<ItemArtifact>("wood"), 100);
        founder.province.cityPlanner.Tick(1f);
        Assert.Equal(new[] { "hut", "stonefactory" }, founder.province.cityPlanner.availableBuildings.Select(b => b.id).OrderBy(id => id));
        Assert.True(second.TryFoundNation());
        Assert.Equal(Era.Stone, second.species.currentEra);

        // An actor trait brings its stats and takes them away again; unknown ids do nothing.
        founder.AddTrait("megahealth");
        founder.AddTrait("megahealth");
        founder.AddTrait("no_such_trait");
        Assert.Equal(10050, founder.stats.GetInt("health"));
        founder.RemoveTrait(founder.GetTrait("megahealth"));
        Assert.Empty(founder.traits);
        Assert.Equal(50, founder.stats.GetInt("health"));
    }

    [Fact]
    public void GuardAttacksAThreatToItsMate()
    {
        Vector3 land = StartWorld();
        ArtifactManager.Instance.Get<ActorArtifact>("human").defaultBehaviors.Add(new GuardMate());
        Actor mate = Spawn("human", land);
        Actor guard = Spawn("human", land + new Vector3(-1f, 0f, 0f));
        Actor sheep = Spawn("sheep", land + new Vector3(1f, 0f, 0f));
        guard.blackboard.Set("mate", mate);
        sheep.currentSpeed = 0f;

        Host.Wait(2f);
        Assert.True(sheep.IsDead);
        Assert.Same(guard, sheep.lastAttacker);
    }

    [Fact]
    public void StatsConvertNumbersAndAddBack()
    {
        var stats = new Stats();
        stats.Set("range", 1.1f);
        stats.Set("health", 50);
        stats.Set("title", "chief");
        Assert.Equal(1, stats.GetInt("range"));
        Assert.Equal(50f, stats.GetFloat("health"));
        Assert.Equal(0, stats.GetInt("missing"));
        Assert.Equal(0f, stats.GetFloat("title"));

        var bonus = new Stats();
        bonus.Set("health", 10);
        bonus.Set("speed", 0.5f);
        stats.Add(bonus);
        Assert.Equal(60, stats.GetInt("health"));
        Assert.Equal(0.5f, stats.GetFloat("speed"));
        stats.Subtract(bonus);
        Assert.Equal(50, stats.GetInt("health"));
        Assert.Equal(0f, stats.GetFloat("speed"));
    }

    [Fact]
    public void InventoryNeverGoesBelowZero()
    {
        var wood = new ItemArtifact("wood");
        var inventory = new Inventory();
        inventory.Add(wood, 3);
        inventory.Remove(wood, 5);
        Assert.Equal(0, inventory.GetCount(wood));
        Assert.False(inventory.HasItem(wood));
        Assert.Empty(inventory.Items);
        Assert.Equal(0, inventory.GetCount(null));

        inventory.Add(wood, 2);
        inventory.Add(wood, 4);
        var stack = Assert.Single(inventory.GetAllItems());
        Assert.Same(wood, stack.Artifact);
        Assert.Equal(6, stack.amount);
    }
}
