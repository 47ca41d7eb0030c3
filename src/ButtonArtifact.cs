/*
 * Serializable UI button description: text, icon, owning tab id, button type, an optional godpower
 * id and a click callback.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ButtonArtifact : Artifact
{
    public string name;
    public string description;
    public Sprite icon;

    public string tabId;
    public Action onClick;
    public CoolButton.ButtonType type;
    public string godpowerId;

    public ButtonArtifact(string id) : base(id) { }
}
