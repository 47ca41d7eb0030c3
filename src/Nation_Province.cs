/*
 * Models a settled province: its population, inventory, claimed nation-grid tiles and the two
 * planners that run its construction and crafting. TickExpansion claims at most one adjacent free
 * tile per cooldown, and only when the province can pay that tile's biome costs. Each claim also
 * registers the tile with NationGrid and regenerates the city layout. TryAssignMissionary
 * occasionally spends wood to give a random living, non-baby member a distant unclaimed target
 * cell. Center and placement helpers convert between nation-grid cells and the world tilemap
 * through world positions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MapGen;
using Random = UnityEngine.Random;

public class NationTileData
{
    public Province province;
}

public class Province
{
    public int id;
    public string name;

    public Nation nation;
    public Inventory inventory { get; private set; } = new Inventory();

    public List<Actor> population = new List<Actor>();
    public BuildingInstance campfire;
    /// <summary>
    /// Cells of the nation tilemap, not the world tilemap; ClaimTile adds each cell here and to
    /// NationGrid together.
    /// </summary>
    public HashSet<Vector3Int> claimedTiles = new HashSet<Vector3Int>();

    const float EXPANSION_COOLDOWN = 30f;
    float expansionTimer;

    const int REQUIRED_WOOD_FOR_MISSIONARY = 600;
    const float MISSIONARY_CHANCE = 0.05f;

    public CityPlanner cityPlanner;
    public ItemPlanner itemPlanner;

    public bool IsAbandoned => population.Count == 0;

    public Province(int id, string name, Nation nation, Actor founder)
    {
        this.id = id;
        this.name = name;
        this.nation = nation;

        population.Add(founder);

        // Created after nation is assigned, because the CityPlanner constructor reads
        // nation.species and the province center.
        cityPlanner = new CityPlanner(this);
        itemPlanner = new ItemPlanner(this);
        // A random start spreads each province's first expansion attempt across the cooldown.
        expansionTimer = Random.Range(0f, EXPANSION_COOLDOWN);
    }

    public void addActor(Actor actor)
    {
        this.population.Add(actor);
    }

    public void removeActor(Actor actor)
    {
        this.population.Remove(actor);
    }

    // ------------------------------------------------------------
    //  EXPANSION
    // ------------------------------------------------------------

    public void TickExpansion(float dt)
    {
        // One try per EXPANSION_COOLDOWN.
        expansionTimer -= dt;
        if (expansionTimer > 0f) return;
        expansionTimer = EXPANSION_COOLDOWN;

        // Neighbours already owned by this province or any other are excluded.
        var candidates = GetAdjacentTiles()
            .Where(cell => !claimedTiles.Contains(cell) && !NationGrid.Instance.IsClaimed(cell))
            .ToList();

        if (candidates.Count == 0)
        {
            Debug.Log("Kill yourself");
            return;
        }

        // The highest cost sum wins: costs of 10 and 5 score 15 and beat a tile scoring 8. Ties
        // keep enumeration order because OrderByDescending is stable.
        var best = candidates
            .OrderByDescending(EvaluateTileValue)
            .First();

        // If the best tile is unaffordable, no cheaper tile is tried, and the next attempt waits a
        // full cooldown.
        if (!ConsumeResourcesForExpansion(best))
            return;

        ClaimTile(best);
    }

    public void TryAssignMissionary()
    {
        ItemArtifact wood = ArtifactManager.Instance.Get<ItemArtifact>("wood");
        if (wood == null)
            return;

        if (inventory.GetCount(wood) < REQUIRED_WOOD_FOR_MISSIONARY)
            return;

        // Only about 5% of the calls that pass the wood check go on.
        if (Random.value >= MISSIONARY_CHANCE)
            return;

        var candidates = population
            .Where(a => !a.IsDead && !a.IsBaby)
            .ToList();

        if (candidates.Count == 0)
            return;

        Actor missionary = candidates[Random.Range(0, candidates.Count)];

        // Vector3Int.zero doubles as the not-found result, so the origin cell itself is never used
        // as a target.
        Vector3Int targetCell = FindValidMissionaryTile();
        if (targetCell == Vector3Int.zero)
            return;

        Vector3 worldPos = NationGrid.Instance.nationTilemap.GetCellCenterWorld(targetCell);

        missionary.blackboard.Set("missionary_target", worldPos);

        AIActivity.Set(missionary, $"assigned as missionary to establish new province at {targetCell}");

        // Wood is paid only after a target is set, so every early return costs nothing.
        inventory.Remove(wood, REQUIRED_WOOD_FOR_MISSIONARY);
    }

    Vector3Int FindValidMissionaryTile()
    {
        Vector3Int center = GetCenterTile();

        HashSet<Vector3Int> attempted = new HashSet<Vector3Int>();

        for (int attempts = 0; attempts < 50; attempts++)
        {
            // Each axis offset is 20 to 39 cells, since the integer Random.Range excludes its
            // maximum, with a random sign, so targets lie in four square bands around the center.
            Vector3Int offset = new Vector3Int(
                Random.Range(20, 40) * (Random.value < 0.5f ? 1 : -1),
                Random.Range(20, 40) * (Random.value < 0.5f ? 1 : -1),
                0
            );

            Vector3Int candidate = center + offset;

            // Repeated candidates still use up one of the 50 attempts.
            if (attempted.Contains(candidate))
                continue;

            attempted.Add(candidate);

            if (NationGrid.Instance.IsClaimed(candidate) || claimedTiles.Contains(candidate))
                continue;

            return candidate;
        }

        return Vector3Int.zero;
    }

    Vector3Int FindFarTile()
    {
        Vector3Int offset = new Vector3Int(
            Random.Range(20, 40) * (Random.value < 0.5f ? 1 : -1),
            Random.Range(20, 40) * (Random.value < 0.5f ? 1 : -1),
            0
        );
        return GetCenterTile() + offset;
    }

    IEnumerable<Vector3Int> GetAdjacentTiles()
    {
        // A set, because neighbouring claimed tiles share neighbours; claimed cells themselves can
        // appear and are filtered out by the caller.
        HashSet<Vector3Int> results = new HashSet<Vector3Int>();

        foreach (var t in claimedTiles)
        {
            Vector3Int[] neigh = new Vector3Int[]
            {
                t + Vector3Int.up,
                t + Vector3Int.down,
                t + Vector3Int.left,
                t + Vector3Int.right
            };

            foreach (var n in neigh)
                results.Add(n);
        }

        return results;
    }

    float EvaluateTileValue(Vector3Int cell)
    {
        Vector3 world = NationGrid.Instance.nationTilemap.GetCellCenterWorld(cell);
        BiomeArtifact biome = MapBox.instance.GetBiomeAtWorldPosition(world);

        if (biome == null)
            return 0f;

        float score = 0f;

        // Amounts are summed regardless of resource, so one unit of any item weighs the same.
        foreach (var cost in biome.expansionCosts)
            score += cost.amount;

        return score;
    }

    bool ConsumeResourcesForExpansion(Vector3Int cell)
    {
        Vector3 world = NationGrid.Instance.nationTilemap.GetCellCenterWorld(cell);
        BiomeArtifact biome = MapBox.instance.GetBiomeAtWorldPosition(world);

        if (biome == null || biome.expansionCosts.Count == 0)
        {
            Debug.Log("province is gay");
            return false;
        }

        // All costs are checked before any are removed, so a failed check never leaves a partial
        // payment.
        foreach (var cost in biome.expansionCosts)
        {
            ItemArtifact item = ArtifactManager.Instance.Get<ItemArtifact>(cost.resourceId);
            if (item == null || inventory.GetCount(item) < cost.amount)
                return false;
        }

        foreach (var cost in biome.expansionCosts)
        {
            ItemArtifact item = ArtifactManager.Instance.Get<ItemArtifact>(cost.resourceId);
            if (item != null)
            {
                inventory.Remove(item, cost.amount);
            }
        }

        return true;
    }

    // ------------------------------------------------------------
    //  CLAIMING
    // ------------------------------------------------------------

    void ClaimTile(Vector3Int cell)
    {
        claimedTiles.Add(cell);
        NationGrid.Instance.ClaimTile(cell, this);
        // Each claim runs GenerateCityLayout, which appends a fresh set of orders.
        cityPlanner.GenerateCityLayout();
    }

    public Vector3Int GetCenterTile()
    {
        if (claimedTiles.Count == 0)
            return Vector3Int.zero;

        int sumX = 0;
        int sumY = 0;
        foreach (var t in claimedTiles)
        {
            sumX += t.x;
            sumY += t.y;
        }

        int count = claimedTiles.Count;
        // Integer division truncates toward zero: tiles (1,0) and (2,0) give x = 3 / 2 = 1, while
        // (−1,0) and (−2,0) give −3 / 2 = −1.
        return new Vector3Int(sumX / count, sumY / count, 0);
    }

    // ------------------------------------------------------------
    //  CAMPFIRE
    // ------------------------------------------------------------

    /// <summary>
    /// Spawns a campfire at a valid province tile.
    /// </summary>
    public void SpawnCampfire(Vector3Int nationCell)
    {
        BuildingArtifact campfireArtifact = ArtifactManager.Instance.Get<BuildingArtifact>("campfire");
        if (campfireArtifact == null)
        {
            Debug.LogError("Campfire building Artifact not found!");
            return;
        }

        // Cleared first, so a failed placement leaves no stale campfire.
        campfire = null;

        Vector3 nationWorldPos = NationGrid.Instance.nationTilemap.GetCellCenterWorld(nationCell);
        // The nation cell is converted to the world tilemap through its world position, because
        // buildings are looked up by world-tilemap cell.
        Vector3Int worldCell = MapBox.instance.tilemap.WorldToCell(nationWorldPos);

        if (!BuildingManager.Instance.TryGetBuilding(worldCell, out _))
        {
            BuildingManager.Instance.SpawnBuilding(campfireArtifact, worldCell, MapBox.instance.tilemap, MapBox.instance.transform);
            // Looked up again after spawning to get the created instance, which stays null if
            // nothing was registered.
            campfire = BuildingManager.Instance.TryGetBuilding(worldCell, out BuildingInstance fire) ? fire : null;
        }
        else
        {
            Debug.LogWarning($"Cannot place campfire at MapBox cell {worldCell}, tile already occupied.");
        }

    }

    public Vector3 GetWorldCenter()
    {
        Vector3Int nationCell = GetCenterTile();
        // With no claimed tiles, GetCenterTile returns the zero cell, so this yields that cell's
        // world center.
        return NationGrid.Instance.nationTilemap.GetCellCenterWorld(nationCell);
    }

    /// <summary>
    /// Snaps a world position to the nearest valid buildable cell in the MapBox tilemap.
    /// </summary>
    public Vector3 SnapToBuildable(Vector3 worldPos)
    {
        Vector3Int cell = MapBox.instance.tilemap.WorldToCell(worldPos);

        // Searches square rings of radius 0 to 6 around the cell, testing only each ring's border
        // cells, and returns the first cell without a building. Example: ring 1 tests the 8 cells
        // around the start, and radius 6 covers a 13 × 13 area.
        for (int ring = 0; ring <= 6; ring++)
        {
            for (int x = -ring; x <= ring; x++)
            {
                for (int y = -ring; y <= ring; y++)
                {
                    if (Mathf.Abs(x) == ring || Mathf.Abs(y) == ring)
                    {
                        Vector3Int test = cell + new Vector3Int(x, y, 0);

                        if (!BuildingManager.Instance.TryGetBuilding(test, out _))
                            return MapBox.instance.tilemap.GetCellCenterWorld(test);
                    }
                }
            }
        }

        // Every cell in that area holds a building, so the input position is returned unchanged.
        return worldPos;
    }
}
