/*
 * Keeps at most one building per tilemap cell, keyed by cell position. SpawnBuilding creates a
 * sprite GameObject at the cell's center, registers a BuildingInstance for it and attaches a
 * BuildingView bound to that instance; RemoveBuilding destroys the object and frees the cell.
 * Instance is set on every Awake, so the last manager to wake is the one reached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

public class BuildingManager : MonoBehaviour
{
    public static BuildingManager Instance;
    public int TotalBuildings => _buildings.Count;
    public Transform balls;

    private Dictionary<Vector3Int, BuildingInstance> _buildings = new Dictionary<Vector3Int, BuildingInstance>();

    private void Awake()
    {
        Instance = this;
    }

    public BuildingInstance SpawnBuilding(BuildingArtifact Artifact, Vector3Int cellPos, Tilemap tilemap, Transform parent = null)
    {
        // An occupied cell yields null, not the building already there.
        if (_buildings.ContainsKey(cellPos))
            return null;
        // Falls back to balls; if that is also unset, the object stays at the scene root.
        if (parent == null)
            parent = balls;


        Vector3 worldPos = tilemap.GetCellCenterWorld(cellPos);

        GameObject go = new GameObject("building_" + Artifact.id);
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = LoadBuildingSprite(Artifact.id);
        sr.sortingOrder = 20;
        if (parent != null)
            go.transform.SetParent(parent);
        worldPos.z = tilemap.transform.position.z -0.05f;

        go.transform.position = worldPos;
        go.transform.localScale = Vector3.one * 16f;
        // The instance is stored before the view's Init, so the view receives the registered
        // object.
        _buildings[cellPos] = new BuildingInstance(Artifact, go, cellPos);
        go.AddComponent<BuildingView>().Init(_buildings[cellPos]);

        return _buildings[cellPos];
    }

    public bool TryGetBuilding(Vector3Int cell, out BuildingInstance building)
    {
        return _buildings.TryGetValue(cell, out building);
    }

    public void RemoveBuilding(Vector3Int cell)
    {
        if (!_buildings.TryGetValue(cell, out var b))
            return;

        if (b.gameObject != null)
            Destroy(b.gameObject);

        _buildings.Remove(cell);
    }

    private Sprite LoadBuildingSprite(string buildingId)
    {
        // On a miss, this warns and returns null, and the building still spawns without a sprite.
        Sprite s = Resources.Load<Sprite>("Buildings/" + buildingId + "/main");

        if (s == null)
            Debug.LogWarning("Building sprite not found: " + "Buildings/" + buildingId + "/main");

        return s;
    }
}
