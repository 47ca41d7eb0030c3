/*
 * Sends a worker to the building of the first production order in its province's item planner and
 * crafts the item instantly within about 0.71 units. The order is held until arrival, then cleared
 * whether it was still listed or not. The next call therefore takes whatever order is first at
 * that point.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using MapGen;

public sealed class FactoryWorker : AIBehavior
{
    private ProductionOrder? current;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        var province = actor.province;
        if (province == null || province.itemPlanner == null)
            return null;

        var orders = province.itemPlanner.Orders;
        if (orders.Count == 0)
            return null;

        // Grab next order
        if (current == null)
            current = orders[0];

        var order = current.Value;

        // Move to the production building
        Vector3 targetPos = order.building.gameObject.transform.position;
        Vector3 diff = actor.position - targetPos;

        if (diff.sqrMagnitude < 0.5f)
        {
            // Another worker may have crafted it, or a new plan dropped it, on the way.
            if (orders.Contains(order))
                Craft(actor, province, order);
            current = null;
            return null; // no intent
        }

        // Move toward the production building
        return new AIIntent
        {
            type = AIIntentType.CutTree,  // generic movement intent
            target = targetPos,
            priority = 60f
        };

    }

    // ------------------------------------------------------------------
    // Craft action (instant)
    // ------------------------------------------------------------------
    private void Craft(Actor actor, Province province, ProductionOrder order)
    {
        // Each ingredient amount is removed from the province inventory and resultAmount of the
        // item is added, e.g. a recipe using 3 of one item and yielding 2 trades 3 for 2.
        ItemRecipe recipe = order.item.recipe;

        for (int i = 0; i < recipe.ingredients.Count; i++)
        {
            ItemCost cost = recipe.ingredients[i];
            var item = ArtifactManager.Instance.Get<ItemArtifact>(cost.id);
            province.inventory.Remove(item, cost.amount);
        }

        province.inventory.Add(order.item, recipe.resultAmount);

        // Removing the order makes other workers heading for it skip crafting when they arrive.
        province.itemPlanner.RemoveOrder(order);
    }
}
