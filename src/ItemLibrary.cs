/*
 * Registers items with a type, an icon and optional stats or recipes. Biomes and buildings refer
 * to wood and gold by these ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemLibrary : ArtifactLibrary
{
    public override int Priority => 60;
    
    public override void Register()
    {
        // Wood is the only item with a stat here, a burn_time of 5.
        ArtifactManager.Instance.Register(new ItemBuilder("wood")
            .SetName("Wood")
            .SetDescription("Who and what doesn't need Wood?")
            .SetType(ItemType.Resource)
            .SetIcon(Resources.Load<Sprite>("items/wood"))
            .SetStat("burn_time", 5)
            .Build());
        
        ArtifactManager.Instance.Register(new ItemBuilder("gold")
            .SetName("Gold")
            .SetDescription("Money Money Money")
            .SetType(ItemType.Currency)
            .SetIcon(Resources.Load<Sprite>("items/gold"))
            .Build());

        ArtifactManager.Instance.Register(new ItemBuilder("iron")
            .SetName("Iron")
            .SetDescription("Common resource.")
            .SetType(ItemType.Resource)
            .SetIcon(Resources.Load<Sprite>("items/iron"))
            .Build());

        ArtifactManager.Instance.Register(new ItemBuilder("copper")
            .SetName("Copper")
            .SetDescription("Common resource.")
            .SetType(ItemType.Resource)
            .SetIcon(Resources.Load<Sprite>("items/copper"))
            .Build());
        
        // The axe sets no icon or description. Its recipe turns 5 wood into 1 axe and needs the
        // stonefactory building from BuildingLibrary.
        ArtifactManager.Instance.Register(new ItemBuilder("axe")
            .SetName("Axe")
            .SetType(ItemType.Weapon)
            .SetRecipe(new ItemRecipe
            {
                resultItem = "axe",
                resultAmount = 1,
                requiredBuilding = "stonefactory",
                ingredients = new List<ItemCost>
                {
                    new ItemCost{id = "wood", amount = 5},
                }
            })
            .Build());
    }
}
