using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plans which items need to be crafted for a province.
/// Finds a province building that can produce these items and creates production orders.
/// </summary>
public class ItemPlanner
{
    public readonly Province province;
    public IReadOnlyList<ProductionOrder> Orders => orders;
    /// <summary>
    /// Rebuilt from scratch every plan, so unclaimed orders from the last plan are dropped.
    /// </summary>
    List<ProductionOrder> orders = new();

    const int MIN_RESOURCE = 25;
    const int TARGET_RESOURCE = 75;

    float timer;
    const float PLAN_INTERVAL = 15f;

    public ItemPlanner(Province province)
    {
        this.province = province;
    }

    public void Tick(float dt)
    {
        timer -= dt;
        if (timer > 0f) return;
        timer = PLAN_INTERVAL;

        PlanItems();
    }

    /// <summary>
    /// Determines which items are low in province inventory and creates production orders.
    /// </summary>
    void PlanItems()
    {
        orders.Clear();

        var itemArtifacts = ArtifactManager.Instance.GetAll<ItemArtifact>();
        Inventory inv = province.inventory;

        foreach (var artifact in itemArtifacts)
        {
            ItemRecipe recipe = artifact.recipe;
            if (recipe == null)
                continue;

            int current = inv.GetCount(artifact);

            // Items at or above 75 need nothing; only items with a recipe are ever planned.
            if (current >= TARGET_RESOURCE)
                continue;

            BuildingInstance building = FindProductionBuilding(recipe.requiredBuilding);
            if (building == null)
                continue;

            // Example: current 25 gives (75-25)/5 = 10 orders; current 72 gives 0, clamped up to
            // 1.
            int needed = Mathf.Clamp((TARGET_RESOURCE - current) / 5, 1, 10);

            // Ingredients are checked for one craft only, yet all orders are added, so stock may
            // cover just the first.
            if (HasIngredients(recipe))
            {
                for (int i = 0; i < needed; i++)
                {
                    orders.Add(new ProductionOrder { item = artifact, building = building });
                }
            }
        }
    }

    /// <summary>
    /// Checks whether the province inventory can supply all ingredients for a recipe.
    /// </summary>
    bool HasIngredients(ItemRecipe recipe)
    {
        Inventory inv = province.inventory;

        foreach (ItemCost ing in recipe.ingredients)
        {
            ItemArtifact ingredientArtifact = ArtifactManager.Instance.Get<ItemArtifact>(ing.id);
            // A null ingredient artifact is passed to GetCount as is.
            if (inv.GetCount(ingredientArtifact) < ing.amount)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Finds a building owned by the province that matches the recipe's required building id.
    /// </summary>
    BuildingInstance FindProductionBuilding(string id)
    {
        List<BuildingInstance> cityBuildings = province.cityPlanner.buildings;

        for (int i = 0; i < cityBuildings.Count; i++)
        {
            BuildingInstance b = cityBuildings[i];

            if (b == null)
            {
                Debug.LogWarning("[ItemPlanner] Found a null entry in the building list.");
                continue;
            }

            BuildingArtifact a = b.Artifact;

            if (a == null)
            {
                Debug.LogWarning($"[ItemPlanner] Building {b.gameObject.name} exists but its Artifact is null.");
                continue;
            }

            // Returns the first matching building, so all orders for an item go to the same one.
            if (a.id == id)
                return b;
        }

        return null;
    }

    public void RemoveOrder(ProductionOrder order) => orders.Remove(order);
}
