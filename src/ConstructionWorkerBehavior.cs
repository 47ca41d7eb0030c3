/*
 * Sends a worker to a pending order of its province's city planner and builds it instantly on
 * arrival. The order is chosen by the actor's name hash to spread workers over orders. It is
 * dropped if the planner no longer lists it and cleared after building, so the next call picks
 * again. Building spawns the structure, charges province resources, registers it, pays the worker,
 * gives homes to their requester and removes the order.
 */
using UnityEngine;
using System.Collections.Generic;
using MapGen;
using System.Linq;

public sealed class ConstructionWorkerBehavior : AIBehavior
{
    private ConstructionOrder? current;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        var province = actor.province;
        if (province == null || province.cityPlanner == null)
            return null;

        var orders = province.cityPlanner.Orders;
        if (orders.Count == 0)
            return null;

        // Grab next order
        if (current == null)
        {
            // The remainder can be negative, e.g. a hash of -7 with 3 orders gives -1, and
            // Mathf.Abs turns it into index 1.
            int index = actor.actorName.GetHashCode() % orders.Count; // deterministic but spread
            current = orders[Mathf.Abs(index)];
        }

        // Validate order still exists
        if (!province.cityPlanner.Orders.Contains(current.Value))
        {
            current = null;
            return null;
        }

        var order = current.Value;

        // Move to build site
        Vector3 targetPos = order.position;
        Vector3 diff = actor.position - targetPos;

        // Arrival means within about 0.71 units (squared distance below 0.5).
        if (diff.sqrMagnitude < 0.5f)
        {
            Build(actor, province, order);
            current = null;
            return null; // no intent
        }

        // Move toward construction
        return new AIIntent
        {
            type = AIIntentType.CutTree,  // generic movement intent
            target = targetPos,
            priority = 60f
        };

    }

    // ------------------------------------------------------------------
    // Build action (instant for now)
    // ------------------------------------------------------------------
    private void Build(Actor actor, Province province, ConstructionOrder order)
    {
        BuildingArtifact artifact = order.building;

        Vector3Int gridPos = MapBox.instance.tilemap
            .WorldToCell(order.position);

        BuildingInstance building = BuildingManager.Instance.SpawnBuilding(
            artifact, gridPos, MapBox.instance.tilemap, null
        );

        // When spawning fails, the order is removed and nothing is charged or paid.
        if (building == null)
        {
            province.cityPlanner.RemoveOrder(order);
            return;
        }

        // Deduct resources from main inventory
        foreach (var cost in artifact.resourcesToBuild)
        {
            var item = ArtifactManager.Instance.Get<ItemArtifact>(cost.id);
            province.inventory.Remove(item, cost.amount);
        }

        province.cityPlanner.buildings.Add(building);

        var goldArtifact = ArtifactManager.Instance.Get<ItemArtifact>("gold");
        // The worker earns 1500 gold per completed building.
        if (goldArtifact != null)
            actor.inventory.Add(goldArtifact, 1500);

        // Assign the built home to its requester
        if (order.requester != null && artifact.category == BuildingCategory.Home)
        {
            // This "home" key is what CivBehavior checks to treat the requester as housed.
            order.requester.blackboard.Set("home", building);
        }

        province.cityPlanner.RemoveOrder(order);
    }
}
