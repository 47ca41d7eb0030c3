/*
 * Fills in a BiomeArtifact through chained setters that each write one field or list entry on
 * instance and return the builder.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BiomeBuilder : ArtifactBuilder<BiomeBuilder, BiomeArtifact>
{
    public BiomeBuilder(string id) : base(new BiomeArtifact(id)) { }

    public BiomeBuilder SetFarColor(string hex)
    {
        instance.farColorHex = hex;
        return this;
    }

    public BiomeBuilder SetFarColor2(string hex)
    {
        instance.farColorHex2 = hex;
        return this;
    }

    /// <summary>
    /// Adds a new tile sprite to the collection.
    /// </summary>
    public BiomeBuilder AddTile(Sprite s)
    {
        // Null sprites are dropped, so the tile list grows only by real sprites.
        if (s != null)
            instance.tileSprites.Add(s);
        return this;
    }

    /// <summary>
    /// Replaces all tile sprites with the provided collection.
    /// </summary>
    public BiomeBuilder SetTiles(IEnumerable<Sprite> sprites)
    {
        // Copies the sequence into a new list and discards tiles added earlier. Unlike AddTile, it
        // keeps null entries, and a null argument makes ToList throw.
        instance.tileSprites = sprites.ToList();
        return this;
    }

    public BiomeBuilder SetTrees(params string[] ids)
    {
        // Stores the params array itself, so a later SetTrees replaces the ids rather than adding
        // to them.
        instance.treeIds = ids;
        return this;
    }

    public BiomeBuilder SetSparse(bool sparse)
    {
        instance.sparse = sparse;
        return this;
    }

    public BiomeBuilder OceanBiome(bool ocean)
    {
        instance.isOceanBiome = ocean;
        return this;
    }
    public BiomeBuilder AddResource(string resourceId, int amount)
    {
        // Each call appends a new cost even when the resource id is already listed, so two calls
        // for one id give two entries.
        instance.expansionCosts.Add(new BiomeResourceCost { resourceId = resourceId, amount = amount });
        return this;
    }
}
