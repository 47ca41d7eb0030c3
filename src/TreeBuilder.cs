/*
 * Configures a TreeArtifact from an id with chained setters for health, sprite, size id and
 * resource drops.
 */
using System.Collections.Generic;
using UnityEngine;

public class TreeBuilder : ArtifactBuilder<TreeBuilder, TreeArtifact>
{
    public TreeBuilder(string id) : base(new TreeArtifact(id)) { }

    public TreeBuilder SetHealth(int hp)
    {
        instance.maxHealth = hp;
        return this;
    }
    public TreeBuilder SetSprite(Sprite sprite)
    {
        instance.sprite = sprite;
        return this;
    }
    public TreeBuilder SetBigSprite(bool big)
    {
        instance.bigSprite = big;
        return this;
    }
    public TreeBuilder SetSizeID(string sizeid)
    {
        instance.sizeid = sizeid;
        return this;
    }
    public TreeBuilder AddResource(string resourceId, int amount)
    {
        // Creates the drop list on first use if it is still null, so AddResource works either way;
        // each call then appends one drop and keeps repeats.
        instance.resourcesToAdd ??= new List<ResourceDrop>();
        instance.resourcesToAdd.Add(new ResourceDrop { itemId = resourceId, amount = amount });
        return this;
    }


}
