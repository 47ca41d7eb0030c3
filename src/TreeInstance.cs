/*
 * Holds the runtime state of one spawned tree: its artifact, game object, health, cell, shadow
 * objects and current chopper. Shake and fall animations are passed on to the TreeBALLS component
 * found on the object when the instance is built.
 */
using UnityEngine;

public class TreeInstance
{
    public TreeArtifact Artifact;
    public GameObject gameObject;
    public int health;
    public Vector3 Position;
    public Vector3Int CellPosition;
    
    public GameObject shadowObject;
    public SpriteRenderer shadowRenderer;
    
    private Coroutine _shakeCoroutine;
    
    public TreeBALLS TreeComponent;

    public Actor currentChopper = null;

    public TreeInstance(TreeArtifact a, GameObject go, int hp, Vector3Int cellPos)
    {
        Artifact = a;
        gameObject = go;          // already spawned
        // The component is fetched once here; Shake and FallOver use this stored reference.
        TreeComponent = go.GetComponent<TreeBALLS>(); // get the TreeBALLS MonoBehaviour
        health = hp;
        Position = go.transform.position;
        CellPosition = cellPos;
        currentChopper = null;
    }

    public void Shake()
    {
        TreeComponent?.Shake();
    }


    public void FallOver()
    {
        TreeComponent?.FallOver();
    }
}
