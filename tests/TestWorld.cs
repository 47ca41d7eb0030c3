using System.Linq;
using EngineHost;
using MapGen;
using UnityEngine;

/// <summary>
/// The World scene as the start builds it, for the tests that play in it.
/// </summary>
static class TestWorld
{
    /// <summary>
    /// Loads the World scene with a fixed seed, runs its first frame (the map is generated), fells
    /// every tree and returns the centre of the first cell with land `clear` cells each way, or
    /// fewer down to `least`. Actors of an earlier test are killed first: their manager stays
    /// subscribed to the calendar's days.
    /// </summary>
    public static Vector3 Start(int seed, int clear, int least)
    {
        if (ActorManager.Instance != null)
            foreach (Actor old in ActorManager.Instance.GetAllActors().ToList())
                old.Die();
        Host.Reset();
        Random.InitState(seed);
        Calenda.SetTimeScale(1f);
        Scenes.Register();
        Host.LoadScene("World");
        Host.Frame();
        foreach (var tree in TreeManager.Instance._trees.Values.ToList())
            TreeManager.Instance.RemoveTree(tree);

        var map = MapBox.instance;
        for (; clear >= least; clear--)
            for (int x = clear; x < map.width - clear; x++)
                for (int y = clear; y < map.height - clear; y++)
                    if (IsLand(map, x, y, clear))
                        return map.tilemap.GetCellCenterWorld(new Vector3Int(x, y, 0));
        throw new System.InvalidOperationException("no land on the map");
    }

    /// <summary>
    /// A tree of the given id, planted in the cell at `at`.
    /// </summary>
    public static TreeInstance PlantTree(string id, Vector3 at)
    {
        var map = MapBox.instance;
        Vector3Int cell = map.tilemap.WorldToCell(at);
        TreeManager.Instance.SpawnTree(ArtifactManager.Instance.Get<TreeArtifact>(id), cell, map.tilemap, map.transform);
        return TreeManager.Instance._trees[cell];
    }

    static bool IsLand(MapBox map, int x, int y, int clear)
    {
        for (int dx = -clear; dx <= clear; dx++)
            for (int dy = -clear; dy <= clear; dy++)
                if (!map.IsWalkable(map.tilemap.GetCellCenterWorld(new Vector3Int(x + dx, y + dy, 0))))
                    return false;
        return true;
    }
}
