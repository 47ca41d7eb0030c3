/*
 * Configures a GodpowerArtifact from an id with chained setters that write to instance and return
 * the builder.
 */
using System;
using UnityEngine;
using UnityEngine.Tilemaps;

public class GodpowerBuilder : ArtifactBuilder<GodpowerBuilder, GodpowerArtifact>
{
    public GodpowerBuilder(string id) : base(new GodpowerArtifact(id)) { }

    public GodpowerBuilder SetName(string name)
    {
        instance.name = name;
        return this;
    }

    /// <summary>
    /// Calling it with no argument turns brush mode on.
    /// </summary>
    public GodpowerBuilder SetBrushBased(bool isBrushBased = true)
    {
        instance.isBrushBased = isBrushBased;
        return this;
    }
    public GodpowerBuilder SetInterval(float interval)
    {
        instance.interval = interval;
        return this;
    }
    /// <summary>
    /// The callback receives the clicked cell, its tile and this artifact; setting it again
    /// replaces the previous one.
    /// </summary>
    public GodpowerBuilder SetAction(Action<Vector3Int, TileBase, GodpowerArtifact> action)
    {
        instance.onTileClicked = action;
        return this;
    }
}
