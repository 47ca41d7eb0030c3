using System.Linq;
using System.Reflection;
using EngineHost;
using MapGen;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

/// <summary>
/// Nations, cities and items, in the World scene as the start builds it. Days pass
/// through the calendar: a frame at a hundredfold time scale is one day.
/// </summary>
public class CivTests : System.IDisposable
{
    public void Dispose() => Calenda.SetTimeScale(1f);

    /// <summary>
    /// Loads the World scene, runs its first frame (the map is generated), fells every tree, and
    /// returns the centre of a nation cell whose middle is land, five cells each way. The calendar
    /// stands still but in Days.
    /// </summary>
    static Vector3 StartWorld()
    {
        TestWorld.Start(3, 0, 0);
        Calenda.SetTimeScale(0f);

        Tilemap nations = NationGrid.Instance.nationTilemap;
        for (int x = 1; x < 7; x++)
            for (int y = 1; y < 7; y++)
            {
                Vector3 centre = nations.GetCellCenterWorld(new Vector3Int(x, y, 0));
                bool land = true;
                for (int dx = -5; dx <= 5; dx++)
                    for (int dy = -5; dy <= 5; dy++)
                        land &= MapBox.instance.GetBiomeAtWorldPosition(centre + new Vector3(dx, dy, 0f))?.isOceanBiome == false;
                if (land)
                    return centre;
            }
        throw new System.InvalidOperationException("no land");
    }

    static ItemArtifact Item(string id) => ArtifactManager.Instance.Get<ItemArtifact>(id);

    static void Days(int n)
    {
        Calenda.SetTimeScale(100f);
        Host.Frames(n);
        Calenda.SetTimeScale(0f);
    }

    /// <summary>
    /// A human with the wood to found; it founds, or joins a province near it, on its first ticks.
    /// </summary>
    static Actor Settler(Vector3 at, int gold = 0)
    {
        Actor a = ActorManager.Instance.Spawn("human", at);
        a.AddItem(Item("wood"), 2);
        if (gold > 0) a.AddItem(Item("gold"), gold);
        return a;
    }

    /// <summary>
    /// Settlers come one by one until one of the province's people has the profession.
    /// </summary>
    static Actor JoinAs(Province province, Vector3 at, string profession)
    {
        for (int i = 0; i < 20; i++)
        {
            Settler(at);
            Host.Wait(1f);
            Actor found = province.population.Find(a => a.profession?.id == profession);
            if (found != null) return found;
        }
        throw new System.InvalidOperationException("no " + profession);
    }

    static Nation Found(Vector3 land, int gold = 0)
    {
        Actor founder = Settler(land, gold);
        Host.Frames(2);
        return Assert.Single(NationManager.Instance.nations, n => n.leader == founder);
    }

    [Fact]
    public void HumanWithWoodFoundsANationThatAnotherHumanJoins()
    {
        Vector3 land = StartWorld();
        Nation nation = Found(land);
        Actor founder = nation.leader;
        Province capital = founder.province;

        Assert.True(NationGrid.Instance.IsClaimed(NationGrid.Instance.WorldToNationCell(land)));
        Assert.Equal("campfire", capital.campfire.Artifact.id);
        Assert.Equal(0, founder.inventory.GetCount(Item("wood")));
        Assert.Equal(Era.Stone, founder.species.currentEra);
        Assert.Equal(nation.name, Object.FindObjectOfType<NationNameplate>().nameText.text);

        Host.PressKey(KeyCode.F12);
        Host.Wait(1f);
        Host.ClickGui("NATIONS");
        Host.Frame();
        Assert.Contains($"  ▶  {nation.name}   ·   {founder.actorName}", Host.DrawnTexts);

        // Settlers of its species near it join it on their first look round, each with a profession.
        var joiners = Enumerable.Range(0, 4).Select(i => Settler(land + new Vector3(i - 1.5f, 2f, 0f))).ToList();
        Host.Wait(1f);
        Assert.All(joiners, j => Assert.Same(capital, j.province));
        Assert.All(joiners, j => Assert.NotNull(j.profession));
        Assert.Equal(5, capital.population.Count);
        Assert.Single(NationManager.Instance.nations);
    }

    [Fact]
    public void ProvinceExpandsWhenItPaysSendsAMissionaryAndIsAbandonedWhenEmpty()
    {
        Vector3 land = StartWorld();
        Nation nation = Found(land);
        Province capital = nation.provinces[0];
        ItemArtifact gold = Item("gold");

        // Its cooldown over, a day claims the dearest neighbour and takes its biome's cost.
        ItemArtifact wood = Item("wood");
        capital.inventory.Add(gold, 50_000);
        capital.inventory.Add(wood, 50_000);
        typeof(Province).GetField("expansionTimer", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(capital, 0f);
        Days(1);
        Assert.Equal(2, capital.claimedTiles.Count);
        Vector3Int claimed = capital.claimedTiles.First(c => c != NationGrid.Instance.WorldToNationCell(land));
        var cost = MapBox.instance.GetBiomeAtWorldPosition(NationGrid.Instance.nationTilemap.GetCellCenterWorld(claimed)).expansionCosts.Single();
        Assert.Equal(50_000 - cost.amount, capital.inventory.GetCount(Item(cost.resourceId)));
        Assert.All(capital.claimedTiles, c => Assert.True(NationGrid.Instance.IsClaimed(c)));

        // What it cannot pay for in full (every tile costs 50 or more), it neither claims nor
        // pays for at its next try, 30 days on.
        capital.inventory.Remove(gold, capital.inventory.GetCount(gold) - 49);
        capital.inventory.Remove(wood, capital.inventory.GetCount(wood));
        Days(30);
        Assert.Equal(2, capital.claimedTiles.Count);
        Assert.Equal(49, capital.inventory.GetCount(gold));

        // A province with the wood for it sends one of its people far away to found another.
        capital.inventory.Add(wood, 1_000);
        Vector3 target = default;
        for (int day = 0; day < 200 && !nation.leader.blackboard.TryGet("missionary_target", out target); day++)
            Days(1);
        Assert.True(nation.leader.blackboard.TryGet("missionary_target", out target));
        Vector3Int away = NationGrid.Instance.WorldToNationCell(target) - capital.GetCenterTile();
        Assert.True(Mathf.Abs(away.x) >= 15 && Mathf.Abs(away.y) >= 15);
        Assert.Equal(400, capital.inventory.GetCount(wood));

        // That lies off this map; to a site a few steps off in a free cell, it walks from its next
        // check on, within five seconds, and founds a nation there.
        Actor missionary = nation.leader;
        Vector3 site = new[] { Vector3.right, Vector3.left, Vector3.up, Vector3.down }.Select(d => land + d * 16f)
            .First(p => !NationGrid.Instance.IsClaimed(NationGrid.Instance.WorldToNationCell(p))
                && Enumerable.Range(0, 5).All(i => MapBox.instance.IsWalkable(p + (land - p).normalized * i)));
        missionary.position = site + (land - site).normalized * 4f;
        missionary.blackboard.Set("missionary_target", site);
        Host.Wait(8f);
        Assert.False(missionary.blackboard.TryGet("missionary_target", out target));
        Assert.NotSame(capital, missionary.province);
        Assert.Same(missionary, missionary.province.nation.leader);

        // Its last person gone, the nation is abandoned the next day: tiles and nameplate go.
        var tiles = capital.claimedTiles.ToList();
        Host.Frame();
        Days(1);
        Assert.DoesNotContain(nation, NationManager.Instance.nations);
        Assert.All(tiles, c => Assert.False(NationGrid.Instance.IsClaimed(c)));
        Assert.DoesNotContain(nation.name, Host.ScreenTexts());
    }

    [Fact]
    public void NoNationIsFoundedOnAClaimedCell()
    {
        Vector3 land = StartWorld();
        Nation nation = Found(land);
        Actor second = ActorManager.Instance.Spawn("human", land + new Vector3(1f, 1f, 0f));

        Assert.False(second.TryFoundNation());
        Assert.Null(second.province);
        Assert.Equal(new[] { nation }, NationManager.Instance.nations);
    }

    [Fact]
    public void BuyerGetsTheHutAWorkerBuildsAndOnlyHomeOwnersPayTaxes()
    {
        Vector3 land = StartWorld();
        ItemArtifact gold = Item("gold");
        // The founder, four steps from the campfire with 10500 gold, walks there at its next
        // check and buys a home, and only one while it is pending.
        Nation nation = Found(land);
        Actor buyer = nation.leader;
        Province capital = buyer.province;
        buyer.position = land + new Vector3(4f, 0f, 0f);
        buyer.AddItem(gold, 10_500);
        Host.Wait(16f);
        Assert.Equal(5500, buyer.inventory.GetCount(gold));
        Assert.True(buyer.blackboard.TryGet("home_pending", out bool pending) && pending);
        Host.Wait(12f);
        Assert.Equal(5500, buyer.inventory.GetCount(gold));

        Actor worker = JoinAs(capital, land + new Vector3(1f, 1f, 0f), "construction_worker");

        // At the month's turn there is no wood for a hut; the buyer, not yet housed, pays no tax.
        Days(Calenda.DaysPerMonth - Calenda.Day + 1);
        Assert.Empty(capital.cityPlanner.Orders);
        Assert.Equal(5500, buyer.inventory.GetCount(gold));

        // With wood in stock, the next month's plan orders the buyer's hut.
        capital.inventory.Add(Item("wood"), 30);
        Days(Calenda.DaysPerMonth);
        ConstructionOrder hut = Assert.Single(capital.cityPlanner.Orders, o => o.requester == buyer);
        Assert.Equal("hut", hut.building.id);

        Host.Wait(30f);
        Assert.True(buyer.blackboard.TryGet("home", out BuildingInstance home));
        Assert.Equal("hut", home.Artifact.id);
        Assert.Contains(home, capital.cityPlanner.buildings);
        Assert.True(worker.inventory.GetCount(gold) >= 1500);

        // Housed, it pays 500 gold at the next month's turn, once though the manager was switched
        // off and on.
        NationManager.Instance.enabled = false;
        NationManager.Instance.enabled = true;
        Days(Calenda.DaysPerMonth);
        Assert.Equal(5000, buyer.inventory.GetCount(gold));
    }

    [Fact]
    public void FactoryWorkerCraftsTheAxesTheItemPlannerOrders()
    {
        Vector3 land = StartWorld();
        Nation nation = Found(land);
        Province capital = nation.provinces[0];
        // A stone factory stands beside the campfire, registered as a builder registers it.
        Vector3Int site = MapBox.instance.tilemap.WorldToCell(land) + new Vector3Int(-2, 0, 0);
        capital.cityPlanner.buildings.Add(BuildingManager.Instance.SpawnBuilding(
            ArtifactManager.Instance.Get<BuildingArtifact>("stonefactory"), site, MapBox.instance.tilemap));
        capital.inventory.Add(Item("wood"), 50);
        JoinAs(capital, land + new Vector3(1f, 1f, 0f), "factory_worker");

        Days(Calenda.DaysPerMonth - Calenda.Day + 1);
        Assert.Equal(10, capital.itemPlanner.Orders.Count);
        Assert.All(capital.itemPlanner.Orders, o => Assert.Equal("axe", o.item.id));

        Host.Wait(10f);
        Assert.Empty(capital.itemPlanner.Orders);
        Assert.Equal(10, capital.inventory.GetCount(Item("axe")));
        Assert.Equal(0, capital.inventory.GetCount(Item("wood")));

        // Two workers either side of the factory, and one axe order before the spears that a
        // mod's recipe adds: the one to arrive second finds the axe done and makes no other.
        // Lumberjacks take axes from the stock, so theirs count.
        ArtifactManager.Instance.Register(new ItemBuilder("spear").SetName("Spear").SetType(ItemType.Weapon).SetRecipe(new ItemRecipe
        {
            resultItem = "spear",
            requiredBuilding = "stonefactory",
            ingredients = { new ItemCost { id = "wood", amount = 1 } }
        }).Build());
        for (int i = 0; i < 20 && capital.population.Count(a => a.profession?.id == "factory_worker") < 2; i++)
        {
            Settler(land + new Vector3(1f, 1f, 0f));
            Host.Wait(1f);
        }
        capital.inventory.Add(Item("axe"), 64);
        capital.inventory.Add(Item("wood"), 5);
        Vector3 factory = capital.cityPlanner.buildings.First(b => b.Artifact.id == "stonefactory").gameObject.transform.position;
        var workers = capital.population.Where(a => a.profession?.id == "factory_worker").ToList();
        workers[0].position = factory + new Vector3(1.5f, 0f, 0.05f);
        workers[1].position = factory + new Vector3(-1.5f, 0f, 0.05f);
        capital.itemPlanner.Tick(Calenda.DaysPerMonth * Calenda.SecondsPerDay);
        Host.Wait(3f);
        Assert.Equal(75, capital.inventory.GetCount(Item("axe")) + capital.population.Sum(a => a.inventory.GetCount(Item("axe"))));
    }
}
