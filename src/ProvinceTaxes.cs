using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using MapGen;
using UnityEngine.Tilemaps;

public static class ProvinceTaxes
{
    public const int HOME_TAX = 500;

    /// <summary>
    /// Collects a monthly home tax from all provinces.
    /// Taxed gold is added to the province inventory and removed from the actor.
    /// </summary>
    public static void CollectMonthlyTaxes(Province province)
    {
        if (province == null || province.cityPlanner == null)
        {
            return;
        }

        ItemArtifact gold = ArtifactManager.Instance.Get<ItemArtifact>("gold");
        if (gold == null)
        {
            return;
        }

        foreach (Actor actor in province.population)
        {

            // Check if actor has a home
            if (!actor.blackboard.TryGet("home", out BuildingInstance home) || home == null)
            {
                // Actor is homeless, skip tax
                continue;
            }

            // Takes at most 500 gold; actors with less pay all they have and none is owed.
            int amountToTake = Mathf.Min(HOME_TAX, actor.inventory.GetCount(gold));
            if (amountToTake > 0)
            {
                actor.inventory.Remove(gold, amountToTake);
                // Removed from the actor before being added, so the total gold is conserved.
                province.inventory.Add(gold, amountToTake);
                AIActivity.Set(actor, $"paid {amountToTake} gold in taxes to {province.nation.name}");
            }
        }
    }
}
