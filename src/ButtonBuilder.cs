/*
 * Assembles a ButtonArtifact from an id through chained setters, each writing one field on
 * instance and returning the builder.
 */
using System;
using UnityEngine;

public class ButtonBuilder : ArtifactBuilder<ButtonBuilder, ButtonArtifact>
{
    public ButtonBuilder(string id) : base(new ButtonArtifact(id))
    {
    }

    public ButtonBuilder SetName(string name)
    {
        instance.name = name;
        return this;
    }
    public ButtonBuilder SetDescription(string description)
    {
        instance.description = description;
        return this;
    }
    public ButtonBuilder SetIcon(Sprite icon)
    {
        instance.icon = icon;
        return this;
    }
    public ButtonBuilder SetTab(string tabId)
    {
        instance.tabId = tabId;
        return this;
    }
    /// <summary>
    /// SetType, SetGodpowerId and SetFunction each store their value as given, with no check
    /// against one another.
    /// </summary>
    public ButtonBuilder SetType(CoolButton.ButtonType type)
    {
        instance.type = type;
        return this;
    }
    public ButtonBuilder SetGodpowerId(string godpowerId)
    {
        instance.godpowerId = godpowerId;
        return this;
    }
    public ButtonBuilder SetFunction(Action action)
    {
        // A later call replaces the stored delegate rather than adding to it.
        instance.onClick = action;
        return this;
    }
}
