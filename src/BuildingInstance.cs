/*
 * Pairs a building's artifact with the GameObject that shows it and the grid cell it occupies;
 * BuildingView reads Artifact for its tooltip.
 */
using UnityEngine;
using System.Xml.Serialization;

public class BuildingInstance
{
    public BuildingArtifact Artifact;
    public GameObject gameObject;
    public Vector3Int CellPosition;

    public BuildingInstance(BuildingArtifact artifact, GameObject go, Vector3Int cellPos)
    {
        Artifact = artifact;
        gameObject = go;
        CellPosition = cellPos;
    }
}
