/*
 * Decides, for one province, which buildings to queue for construction and where to place them.
 * Tick runs a planning pass at most once every PLAN_INTERVAL seconds. Each pass refreshes the
 * buildings the species may build in its current era and can pay for. PlanNewBuildings then turns
 * population counts and queued home requests into construction orders, and FindShittyPosition
 * gives each order a position. Positions are sought on a ring around the province's world center,
 * kept apart from queued orders and existing buildings, with claimed tiles as the fallback. Orders
 * stay in the list until RemoveOrder is called.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MapGen;

/// <summary>
/// Handles city layout planning and building order selection for a province: where and in what
/// order it builds. Tick replans every PLAN_INTERVAL seconds.
/// </summary>
public sealed class CityPlanner
{
    public readonly Province province;
    /// <summary>
    /// Read-only view over the live order list; outside this class, entries leave it only through
    /// RemoveOrder.
    /// </summary>
    public IReadOnlyList<ConstructionOrder> Orders => constructionOrders;

    /// <summary>
    /// Rebuilt from scratch on every planning pass, so it reflects only what was buildable and
    /// affordable at the last refresh.
    /// </summary>
    public readonly List<BuildingArtifact> availableBuildings = new List<BuildingArtifact>();
    readonly List<ConstructionOrder> constructionOrders = new List<ConstructionOrder>();

    /// <summary>
    /// Actors waiting for a home; RequestHome keeps each actor in it at most once, and
    /// PlanNewBuildings drains it completely.
    /// </summary>
    readonly Queue<Actor> pendingHomeRequests = new Queue<Actor>();

    /// <summary>
    /// Minimum distance between a new non-production site and any queued order or existing
    /// building; production sites use 6.5 instead.
    /// </summary>
    const float BASE_SPACING = 4.5f;
    const int POSITION_ATTEMPTS = 25;
    /// <summary>
    /// Every chosen position is appended here, and ReserveExistingBuildings seeds it with current
    /// building positions. IsSpotFree does not read it, but its Count widens the starting ring in
    /// PlanNewBuildings.
    /// </summary>
    readonly List<Vector3> reservedSpots = new List<Vector3>();

    /// <summary>
    /// Built buildings of the province; IsSpotFree, the category counts and
    /// ItemPlanner.FindProductionBuilding all read this list.
    /// </summary>
    public List<BuildingInstance> buildings = new List<BuildingInstance>();

    /// <summary>
    /// World-space point that placement rings are measured from; it is refreshed on each planning
    /// pass because claiming tiles moves the province's center.
    /// </summary>
    Vector3 center;

    public CityPlanner(Province province)
    {
        this.province = province;
        // Set before Initialize because the initial layout places buildings around this point.
        center = province.GetWorldCenter();
        Initialize();
    }

    void Initialize()
    {
        // Must run first, since GenerateCityLayout creates one order per entry in
        // availableBuildings.
        CollectAvailableBuildings();
        GenerateCityLayout();
    }

    const float PLAN_INTERVAL = 30f;
    /// <summary>
    /// Starts at zero, so the first Tick plans immediately.
    /// </summary>
    float timer;

    public void Tick(float dt)
    {
        timer -= dt;
        // Example: with dt of 0.5, a timer reset to 30 reaches zero after 60 calls, and only that
        // call replans.
        if (timer > 0f) return;
        timer = PLAN_INTERVAL;

        center = province.GetWorldCenter();
        CollectAvailableBuildings();
        PlanNewBuildings();
    }

    // ------------------------------------------------------
    // Collect available buildings based on species & era
    // ------------------------------------------------------
    void CollectAvailableBuildings()
    {
        // An era mismatch, an unbuildable artifact or an unaffordable cost excludes a building
        // even when the species lists its id.
        var species = province.nation.species;
        var era = species.currentEra;

        availableBuildings.Clear();

        var allBuildings = ArtifactManager.Instance.GetAll<BuildingArtifact>().ToList();

        // The outer loop follows the species' id list, so availableBuildings keeps that order,
        // which later decides which home artifact is used.
        foreach (var id in species.Artifact.buildingIds)
        {
            for (int i = 0; i < allBuildings.Count; i++)
            {
                var building = allBuildings[i];

                if (building.id != id) continue;
                if (!building.canBeBuilt) continue;
                if (building.era != era) continue;
                if (!CanAfford(building)) continue;

                availableBuildings.Add(building);
                // Only an artifact that passes every check ends the scan, so each listed id adds
                // at most one entry.
                break; // stop inner loop early
            }
        }
    }

    bool CanAfford(BuildingArtifact building)
    {
        // Each cost is checked against current stock without reserving anything, so several orders
        // can each pass against the same items. A cost whose item id is unknown counts as
        // unaffordable, and an empty cost list is affordable.
        Inventory inventory = this.province.inventory;
        for (int j = 0; j < building.resourcesToBuild.Count; j++)
        {
            ResourceCost cost = building.resourcesToBuild[j];

            var item = ArtifactManager.Instance.Get<ItemArtifact>(cost.id);
            if (item == null)
                return false;

            int current = inventory.GetCount(item);

            if (current < cost.amount)
                return false;
        }

        return true;
    }

    // ------------------------------------------------------
    // Update demand every tick
    // ------------------------------------------------------
    void PlanNewBuildings()
    {
        // With nothing buildable the pass ends here, and pending home requests stay queued for a
        // later pass.
        if (availableBuildings.Count == 0)
            return;

        // maxOrders below caps the whole order list, including orders from earlier passes.
        // Example: population 9 gives 9 / 2 = 4; population 1 gives 0, raised to 2; population 40
        // gives 20, lowered to 15.
        int pop = province.population.Count;

        // Pretty conservative growth
        int maxOrders = Mathf.Clamp(pop / 2, 2, 15);

        // Count existing buildings
        int currentHomes = buildings.Count(b => b.Artifact.category == BuildingCategory.Home)
                         + constructionOrders.Count(o => o.building.category == BuildingCategory.Home);

        // Both totals include queued orders, so buildings already ordered are not requested again.
        int currentProd = buildings.Count(b => b.Artifact.category == BuildingCategory.Production)
                        + constructionOrders.Count(o => o.building.category == BuildingCategory.Production);

        // Categorize artifacts once
        var homeBuilding = availableBuildings.FirstOrDefault(b => b.category == BuildingCategory.Home);
        // homeBuilding above is the first Home entry, so every home order uses that one artifact;
        // anything neither Home nor Production counts as a utility.
        var prodList = availableBuildings.Where(b => b.category == BuildingCategory.Production).ToList();
        var utilList = availableBuildings.Where(b => b.category != BuildingCategory.Home && b.category != BuildingCategory.Production).ToList();

        // New queue
        List<ConstructionOrder> newDesired = new List<ConstructionOrder>();

        // -----------------------------
        // 1. Homes for unhappy pops
        // -----------------------------
        while (pendingHomeRequests.Count > 0 && homeBuilding != null)
        {
            // Each request becomes one home order carrying its actor as requester, and the request
            // leaves the queue here whatever happens to the order below.
            newDesired.Add(new ConstructionOrder
            {
                building = homeBuilding,
                requester = pendingHomeRequests.Dequeue()
            });
        }

        // --------------------------------------------------------
        // 2. Desired production buildings based on population
        // --------------------------------------------------------
        int desiredProduction = Mathf.Max(1, pop / 4);
        // Example: population 10 wants max(1, 10 / 4) = 2; with one production building built or
        // ordered, one more is requested. A negative difference skips the loop.
        int prodNeeded = desiredProduction - currentProd;

        for (int i = 0; i < prodNeeded; i++)
        {
            if (prodList.Count == 0)
                break;

            // Each order picks a production artifact at random, so the same artifact can be picked
            // more than once.
            var prod = prodList[Random.Range(0, prodList.Count)];
            newDesired.Add(new ConstructionOrder { building = prod });
        }

        // --------------------------------------------------------
        // 3. General homes targeted to pop/2
        // --------------------------------------------------------
        int desiredHouses = Mathf.Max(1, pop / 2);
        // Example: population 7 wants max(1, 3) = 3 homes; with 2 already counted, one general
        // home is added.
        int homesNeeded = desiredHouses - currentHomes;

        for (int i = 0; i < homesNeeded; i++)
        {
            if (homeBuilding == null)
                break;

            newDesired.Add(new ConstructionOrder { building = homeBuilding });
        }

        // --------------------------------------------------------
        // 4. Optional utility buildings
        // --------------------------------------------------------
        if (utilList.Count > 0)
        {
            // The bound is redrawn on each check, so this adds one or two utility orders, chosen
            // at random with repeats allowed.
            for (int i = 0; i < Random.Range(1, 3); i++)
            {
                var util = utilList[Random.Range(0, utilList.Count)];
                newDesired.Add(new ConstructionOrder { building = util });
            }
        }

        // --------------------------------------------------------
        // 5. Sort so production buildings get priority
        // --------------------------------------------------------
        newDesired = newDesired
            .OrderByDescending(w => w.building.category == BuildingCategory.Production)
            .ToList();

        // --------------------------------------------------------
        // 6. Build the final queue (limited by maxOrders)
        // --------------------------------------------------------
        float ring = 4f + (reservedSpots.Count * 0.7f);

        // The sort above is stable, so after it come production orders first, then requested
        // homes, general homes and utilities, each in insertion order.
        for (int i = 0; i < newDesired.Count; i++)
        {
            // The cap counts every order in the list, so once earlier passes have filled it,
            // nothing new is added.
            if (constructionOrders.Count >= maxOrders)
                break;

            var order = newDesired[i];

            if (!CanAfford(order.building))
                continue;

            float spacing = order.building.category == BuildingCategory.Production
                ? 6.5f
                : BASE_SPACING;

            // Example: with 10 reserved spots the first order searches at radius 4 + 10 × 0.7 =
            // 11, the next at 11.5, and so on.
            Vector3 pos = FindShittyPosition(ring, spacing);

            constructionOrders.Add(new ConstructionOrder
            {
                building = order.building,
                position = pos,
                requester = order.requester
            });

            ring += 0.5f;
        }
    }

    // ------------------------------------------------------
    // Generates an initial city layout
    // ------------------------------------------------------
    public void GenerateCityLayout()
    {
        // Called from the constructor and from Province.ClaimTile; constructionOrders is not
        // cleared, so each call appends one order per available building.
        reservedSpots.Clear();
        ReserveExistingBuildings();

        if (availableBuildings.Count == 0)
            return;

        float ring = 3f;

        for (int i = 0; i < availableBuildings.Count; i++)
        {
            BuildingArtifact building = availableBuildings[i];

            Vector3 pos = FindShittyPosition(ring, BASE_SPACING);

            constructionOrders.Add(
                new ConstructionOrder
                {
                    building = building,
                    position = pos
                }
            );

            // The radius grows by 1.4 per building: 3, 4.4, 5.8 and so on.
            ring += 1.4f;
        }
    }

    void ReserveExistingBuildings()
    {
        foreach (var b in buildings)
        {
            // The gameObject check also skips entries whose Unity object has been destroyed.
            if (b == null || b.gameObject == null)
                continue;

            reservedSpots.Add(b.gameObject.transform.position);
        }
    }

    public void RemoveOrder(ConstructionOrder order) => constructionOrders.Remove(order);

    public void RequestHome(Actor actor)
    {
        // Contains scans the queue, so repeated requests from the same actor are ignored.
        if (!pendingHomeRequests.Contains(actor))
            pendingHomeRequests.Enqueue(actor);
    }

    bool IsSpotFree(Vector3 worldPos, float spacing)
    {
        // A cell already holding a building rejects the spot outright, whatever the spacing.
        Vector3Int cell = MapBox.instance.tilemap.WorldToCell(worldPos);

        if (BuildingManager.Instance.TryGetBuilding(cell, out _))
            return false;

        // Check construction orders
        for (int i = 0; i < constructionOrders.Count; i++)
            if (Vector3.Distance(constructionOrders[i].position, worldPos) < spacing)
                return false;

        // Check existing buildings
        for (int i = 0; i < buildings.Count; i++)
            if (buildings[i] != null && Vector3.Distance(buildings[i].gameObject.transform.position, worldPos) < spacing)
                return false;

        return true;
    }

    // ------------------------------------------------------
    // Finds a free position for building within province
    // ------------------------------------------------------
    Vector3 FindShittyPosition(float ringRadius, float spacing)
    {
        // Tries three strategies in order and records the result in reservedSpots: random points
        // on the ring, then the first free claimed tile, then the first claimed tile even if
        // taken.
        var worldTilemap = MapBox.instance.tilemap;
        var nationTilemap = NationGrid.Instance.nationTilemap;

        // Copied to a list for indexed access; the set's enumeration order decides which claimed
        // tile the fallbacks try first.
        List<Vector3Int> claimedTiles = province.claimedTiles.ToList();

        // 1. Region-targeted attempts
        for (int i = 0; i < POSITION_ATTEMPTS; i++)
        {
            // random angle
            float angle = UnityEngine.Random.value * Mathf.PI * 2f;

            // snap to steps of 0.4 radians
            angle = Mathf.Round(angle / 0.4f) * 0.4f;

            // dir
            Vector3 dir = new Vector3(
                Mathf.Cos(angle),
                Mathf.Sin(angle),
                0f
            ) * ringRadius;

            // Random offset of up to 0.6 units away from the ring point.
            dir += UnityEngine.Random.insideUnitSphere * 0.6f;

            // Example: Random.value 0.25 gives 1.571 rad, which snaps to round(3.93) × 0.4 = 1.6
            // rad; at radius 11 that lies about (−0.32, 10.995) from the center before the offset.
            Vector3 candidateWorld = center + dir;

            Vector3Int nationCell = nationTilemap.WorldToCell(candidateWorld);
            // Points outside the province's own claimed nation tiles are rejected, so a ring wider
            // than the territory keeps failing and ends in the fallbacks.
            if (!province.claimedTiles.Contains(nationCell))
                continue;

            Vector3Int candidateCell = worldTilemap.WorldToCell(candidateWorld);
            // The result is the center of a world-tilemap cell, so positions from this branch line
            // up with world cells.
            Vector3 worldPos = worldTilemap.GetCellCenterWorld(candidateCell);

            if (!IsSpotFree(worldPos, spacing))
                continue;

            reservedSpots.Add(worldPos);
            return worldPos;
        }

        // 2. fallback - first free claimed tile
        for (int i = 0; i < claimedTiles.Count; i++)
        {
            // Each claimed nation cell's center is mapped to the world-tilemap cell that contains
            // it.
            Vector3 nationWorldPos = nationTilemap.GetCellCenterWorld(claimedTiles[i]);

            Vector3Int cell = worldTilemap.WorldToCell(nationWorldPos);
            Vector3 world = worldTilemap.GetCellCenterWorld(cell);

            if (!IsSpotFree(world, spacing))
                continue;

            reservedSpots.Add(world);
            return world;
        }

        // 3. last fallback (overlap cuz none are free)
        Vector3 last = nationTilemap.GetCellCenterWorld(claimedTiles[0]);
        // This position may overlap an order or building, and it is the nation cell center, not a
        // world-tilemap cell center.
        reservedSpots.Add(last);
        return last;
    }
}
