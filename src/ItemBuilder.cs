/*
 * Configures an ItemArtifact from an id through chained setters that write to instance and return
 * the builder.
 */
using UnityEngine;
public class ItemBuilder : ArtifactBuilder<ItemBuilder, ItemArtifact>
{
    public ItemBuilder(string id) : base(new ItemArtifact(id)) { }

    public ItemBuilder SetName(string name)
    {
        instance.displayName = name;
        return this;
    }

    public ItemBuilder SetDescription(string desc)
    {
        instance.description = desc;
        return this;
    }

    public ItemBuilder SetIcon(Sprite icon)
    {
        instance.icon = icon;
        return this;
    }

    /// <summary>
    /// Type and recipe are single values, so a second call overwrites the first.
    /// </summary>
    public ItemBuilder SetType(ItemType type)
    {
        instance.type = type;
        return this;
    }

    /// <summary>
    /// Stats take int or float; unlike the building and actor-trait builders, there is no string
    /// overload.
    /// </summary>
    public ItemBuilder SetStat(string stat, int value)
    {
        instance.stats.Set(stat, value);
        return this;
    }

    public ItemBuilder SetStat(string stat, float value)
    {
        instance.stats.Set(stat, value);
        return this;
    }

    public ItemBuilder SetRecipe(ItemRecipe recipe)
    {
        instance.recipe = recipe;
        return this;
    }
}
