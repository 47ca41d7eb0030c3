using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Hooks for the start, ongoing phase and end of an illness, each given the affected actor.
/// </summary>
[System.Serializable]
public class IllnessArtifact : Artifact {
    public string name;
    public string description;
    public bool contagious;

    public Action<Actor> functionbegin;
    public Action<Actor> functionnorm;
    public Action<Actor> functionend;
    public float transmission = 0.8f;

    public List<string> carrierspecies = new List<string>(); //carrier species are the ones that catch the virus
    //from which the virus spreads to other ones of infectedspecies and makes them ill
    public List<string> infectedspecies = new List<string>();

    public IllnessArtifact(string id) : base(id) { }
}
