/*
 * Serializable tree definition: sprite, big-sprite flag, size id, maximum health defaulting to 50,
 * and resource drops.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TreeArtifact : Artifact
{
    public Sprite sprite;

    public bool bigSprite;
    public string sizeid;

    public int maxHealth = 50;
    public List<ResourceDrop> resourcesToAdd = new List<ResourceDrop>();

    public TreeArtifact(string id) : base(id) { }
}
