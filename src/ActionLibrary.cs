/*
 * Static actions that the button and godpower tables call: spawning an actor on a tile, quitting,
 * opening a fixed invite URL, and per-tile actions that kill actors, destroy trees or infect
 * actors. The tile actions take a cell position and act on every actor or tree the managers return
 * for that tile.
 */
using UnityEngine;
using MapGen;

public static class ActionLibrary
{
    public static void SpawnActor(string actorId, Vector3Int cellPos)
    {
        Vector3 worldPos = MapBox.instance.tilemap.CellToWorld(cellPos);
        // CellToWorld gives the cell's origin, so half a unit is added on x and y to move toward
        // the cell centre on a unit-size grid; for example, cell (3,4) becomes (3.5,4.5).
        worldPos += new Vector3(0.5f, 0.5f);
        
        ActorManager.Instance.Spawn(actorId, worldPos, false, null, false);
    }
    public static void QuitGame()
    {
        Application.Quit();
    }
    public static void OpenFuckingDiscord()
    {
        Application.OpenURL("https://invite.example/community");
    }
    public static void KillActors(Vector3Int cellPosition)
    {
        foreach (var actor in ActorManager.Instance.GetActorsByTile(cellPosition))
        {
            actor.Die();
        }
    }
    public static void KillTrees(Vector3Int cellPosition)
    {
        foreach (var tree in TreeManager.Instance.GetTreesByTile(cellPosition))
        {
            // Deals damage equal to the tree's own max health, so one call should be enough to
            // destroy it.
            TreeManager.Instance.DamageTree(tree.CellPosition, tree.Artifact.maxHealth, tree, null);
        }
    }
    public static void GiveNecrosis(Vector3Int cellPosition)
    {
        foreach (var actor in ActorManager.Instance.GetActorsByTile(cellPosition))
        {
            actor.Infect("necrotic_plague");
        }
    }
}
