/*
 * Serializable profession with a name, a required building id and its own AI behavior list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ProfessionArtifact : Artifact
{
    public string name;
    public string requiredBuilding;
    
    public List<AIBehavior> behaviors = new List<AIBehavior>();

    public ProfessionArtifact(string id) : base(id) { }
}
