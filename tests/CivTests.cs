using System.Linq;
using EngineHost;
using MapGen;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

/// <summary>
/// J17 nations, J18 cities and J19 items, in the World scene as the start builds it. Days pass
/// through the calendar: a frame at a hundredfold time scale is one day.
/// </summary>
public class CivTests : System.IDisposable
{
    public void Dispose() => Calenda.SetTimeScale(1f);

    /// <summary>
    /// Loads the World scene, runs its first frame (the map is generated), fells every tree, and
    /// returns the centre of a nation cell whose four neighbours are all grass. The calendar
    /// stands still but in Days.
    /// </summary>
    static Vector3 StartWorld()
    {
        Host.Reset();
        Random.InitState(3);
        Scenes.Register();
        Host.LoadScene("World");
        Host.Frame();
        Calenda.SetTimeScale(0f);
        foreach (var tree in TreeManager.Instance._trees.Values.ToList())
            TreeManager.Instance.RemoveTree(tree);

        Tilemap nations = NationGrid.Instance.nationTilemap;
        for (int x = 2; x < 30; x++)
            for (int y = 2; y < 30; y++)
            {
                var c = new Vector3Int(x, y, 0);
                var around = new[] { c, c + Vector3Int.up, c + Vector3Int.down, c + Vector3Int.left, c + Vector3Int.right };
                if (around.All(n => MapBox.instance.GetBiomeAtWorldPosition(nations.GetCellCenterWorld(n))?.id == "grass"))
                    return nations.GetCellCenterWorld(c);
            }
        throw new System.InvalidOperationException("no grass");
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
            Host.Wait(5.5f);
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
    public void J17_HumanWithWoodFoundsANationThatAnotherHumanJoins()
    {
        Vector3 land = StartWorld();
        Nation nation = Found(land);
        Actor founder = nation.leader;
        Province capital = founder.province;

        Assert.True(NationGrid.Instance.IsClaimed(NationGrid.Instance.WorldToNationCell(land)));
        Assert.Equal("campfire", capital.campfire.Artifact.id);
        Assert.Equal(0, founder.inventory.GetCount(Item("wood")));
        Assert.Equal(Era.Stone, founder.species.currentEra);
        Assert.Contains(nation.name, Host.ScreenTexts());

        Host.PressKey(KeyCode.F12);
        Host.Wait(1f);
        Host.ClickGui("NATIONS");
        Host.Frame();
        Assert.Contains($"  ▶  {nation.name}   ·   {founder.actorName}", Host.DrawnTexts);

        Actor joiner = Settler(land + new Vector3(3f, 0f, 0f));
        Host.Wait(5.5f);
        Assert.Same(capital, joiner.province);
        Assert.Contains(joiner, capital.population);
        Assert.NotNull(joiner.profession);
        Assert.Single(NationManager.Instance.nations);
    }

    [Fact]
    public void J17_ProvinceExpandsWhenItPaysSendsAMissionaryAndIsAbandonedWhenEmpty()
    {
        Vector3 land = StartWorld();
        Nation nation = Found(land);
        Province capital = nation.provinces[0];
        ItemArtifact gold = Item("gold");

        // Grass costs 50 gold a tile: a day claims one neighbour and takes its cost.
        capital.inventory.Add(gold, 99);
        Days(1);
        Assert.Equal(2, capital.claimedTiles.Count);
        Assert.Equal(49, capital.inventory.GetCount(gold));
        Assert.All(capital.claimedTiles, c => Assert.True(NationGrid.Instance.IsClaimed(c)));

        // What it cannot pay for, it neither claims nor pays for.
        Days(1);
        Assert.Equal(2, capital.claimedTiles.Count);
        Assert.Equal(49, capital.inventory.GetCount(gold));

        // A rich province sends one of its people far away to found another.
        capital.inventory.Add(gold, 10_000_000);
        Vector3 target = default;
        for (int day = 0; day < 200 && !nation.leader.blackboard.TryGet("missionary_target", out target); day++)
            Days(1);
        Assert.True(nation.leader.blackboard.TryGet("missionary_target", out target));
        Vector3Int away = NationGrid.Instance.WorldToNationCell(target) - capital.GetCenterTile();
        Assert.True(Mathf.Abs(away.x) >= 19 && Mathf.Abs(away.y) >= 19);

        // Its last person gone, the nation is abandoned the next day: tiles and nameplate go.
        var tiles = capital.claimedTiles.ToList();
        nation.leader.currentHealth = 0;
        Host.Frame();
        Days(1);
        Assert.DoesNotContain(nation, NationManager.Instance.nations);
        Assert.All(tiles, c => Assert.False(NationGrid.Instance.IsClaimed(c)));
        Assert.DoesNotContain(nation.name, Host.ScreenTexts());
    }

    [Fact]
    public void J17_NoNationIsFoundedOnAClaimedCell()
    {
        Vector3 land = StartWorld();
        Nation nation = Found(land);
        Actor second = ActorManager.Instance.Spawn("human", land + new Vector3(1f, 1f, 0f));

        Assert.False(second.TryFoundNation());
        Assert.Null(second.province);
        Assert.Equal(new[] { nation }, NationManager.Instance.nations);
    }

    [Fact]
    public void J18_BuyerGetsTheHutAWorkerBuildsAndOnlyHomeOwnersPayTaxes()
    {
        Vector3 land = StartWorld();
        ItemArtifact gold = Item("gold");
        // The founder, at the campfire with 5500 gold, buys a home there at once.
        Nation nation = Found(land, 5500);
        Actor buyer = nation.leader;
        Province capital = buyer.province;
        Assert.Equal(500, buyer.inventory.GetCount(gold));
        Assert.True(buyer.blackboard.TryGet("home_pending", out bool pending) && pending);

        // A rich treasury claims land day by day; the wood pays for the hut.
        capital.inventory.Add(gold, 1_000_000);
        capital.inventory.Add(Item("wood"), 30);
        Days(3);
        Actor worker = JoinAs(capital, land + new Vector3(1f, 1f, 0f), "construction_worker");

        // At the month's turn the planner orders the buyer's hut; not yet housed, it pays no tax.
        Days(Calenda.DaysPerMonth - Calenda.Day + 1);
        ConstructionOrder hut = Assert.Single(capital.cityPlanner.Orders, o => o.requester == buyer);
        Assert.Equal("hut", hut.building.id);
        Assert.Equal(500, buyer.inventory.GetCount(gold));

        Host.Wait(30f);
        Assert.True(buyer.blackboard.TryGet("home", out BuildingInstance home));
        Assert.Equal("hut", home.Artifact.id);
        Assert.Contains(home, capital.cityPlanner.buildings);
        Assert.True(worker.inventory.GetCount(gold) >= 1500);

        // Housed, it pays 500 gold at the next month's turn.
        Days(Calenda.DaysPerMonth);
        Assert.Equal(0, buyer.inventory.GetCount(gold));
    }

    [Fact]
    public void J19_FactoryWorkerCraftsTheAxesTheItemPlannerOrders()
    {
        Vector3 land = StartWorld();
        Nation nation = Found(land);
        Province capital = nation.provinces[0];
        // A stone factory stands beside the campfire, registered as a builder registers it.
        Vector3Int site = MapBox.instance.tilemap.WorldToCell(land) + new Vector3Int(-2, 0, 0);
        capital.cityPlanner.buildings.Add(BuildingManager.Instance.SpawnBuilding(
            ArtifactManager.Instance.Get<BuildingArtifact>("stonefactory"), site, MapBox.instance.tilemap));
        capital.inventory.Add(Item("wood"), 50);
        Actor worker = JoinAs(capital, land + new Vector3(1f, 1f, 0f), "factory_worker");

        Days(Calenda.DaysPerMonth - Calenda.Day + 1);
        Assert.Equal(10, capital.itemPlanner.Orders.Count);
        Assert.All(capital.itemPlanner.Orders, o => Assert.Equal("axe", o.item.id));

        Host.Wait(10f);
        Assert.Empty(capital.itemPlanner.Orders);
        Assert.Equal(10, capital.inventory.GetCount(Item("axe")));
        Assert.Equal(0, capital.inventory.GetCount(Item("wood")));
    }
}

public class CivDebug
{
    [Fact]
    public void Dbg()
    {
        Host.Reset(); Scenes.Register(); Host.LoadScene("World"); Host.Frame();
        var hs = new[] { ActorManager.Instance.Spawn("human", new Vector3(64, 64, 0)), ActorManager.Instance.Spawn("human", new Vector3(66, 64, 0)), ActorManager.Instance.Spawn("human", new Vector3(64, 66, 0)) };
        System.Console.WriteLine("DBG walk " + MapBox.instance.IsWalkable(new Vector3(64, 64, 0)) + " trees " + TreeManager.Instance._trees.Count);
        for (int t = 0; t < 12; t++)
        {
            Host.Wait(10f);
            System.Console.WriteLine("DBG t" + t + " " + string.Join(" | ", hs.Select(a => a.position + " " + AIActivity.Get(a) + " wood " + a.inventory.GetCount(ArtifactManager.Instance.Get<ItemArtifact>("wood")) + " dead " + a.IsDead + " prov " + (a.province != null))) + " drops " + ResourceDropManager.Instance.GetAllDrops().Count);
        }
    }
}
