using UnityEngine;

/// <summary>
/// A building planned at a position; requester is the actor it is a home for, if any.
/// </summary>
public struct ConstructionOrder
{
    public BuildingArtifact building;
    public Vector3 position;
    public Actor requester;
}
