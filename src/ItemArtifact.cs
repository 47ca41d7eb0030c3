/*
 * Serializable item definition with display text, icon, type, stats and an optional crafting
 * recipe.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ItemArtifact : Artifact
{
    public string displayName;
    public string description;
    public Sprite icon;
    public ItemType type;
    
    public ItemRecipe recipe;
    public Stats stats = new Stats();

    public ItemArtifact(string id) : base(id) { }
}

/// <summary>
/// A recipe names the result item and its count, which defaults to 1, a required building id, and
/// ingredient id and amount pairs.
/// </summary>
[System.Serializable]
public class ItemRecipe
{
    public string resultItem;
    public int resultAmount = 1;
    public string requiredBuilding;
    public List<ItemCost> ingredients = new List<ItemCost>();
}

[System.Serializable]
public class ItemCost
{
    public string id;
    public int amount;
}
