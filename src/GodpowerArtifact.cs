/*
 * Serializable godpower with a name, a brush flag, an interval defaulting to 0.8, and a tile-click
 * callback that also receives the artifact itself.
 */
using System;
using UnityEngine;
using UnityEngine.Tilemaps;

[System.Serializable]
public class GodpowerArtifact : Artifact {
    public string name;
    public bool isBrushBased;
    public Action<Vector3Int, TileBase, GodpowerArtifact> onTileClicked;
    public float interval = 0.8f;

    public GodpowerArtifact(string id) : base(id) { }
}
