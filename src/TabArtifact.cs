/*
 * Serializable UI tab with name, description and icon, identified by its id.
 */
using UnityEngine;

[System.Serializable]
public class TabArtifact : Artifact
{
    public string name;
    public string description;
    public Sprite icon;

    public TabArtifact(string id) : base(id) { }
}
