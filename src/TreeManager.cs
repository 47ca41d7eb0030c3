/*
 * Spawns tree objects on tilemap cells and tracks them in two places: by exact cell in _trees, and
 * in 16×16-cell buckets in _treeBuckets for nearby-tree searches. SpawnTree adds each tree to both
 * collections and RemoveTree takes it out of both. Every LateUpdate gives trees inside the camera
 * view a child shadow sprite, angled, stretched and faded from LightEngine's light direction and
 * intensity. It destroys shadows for trees out of view, and for all trees in far render mode.
 * DamageTree lowers health and, at zero or below, grants gold, plays the fall, spawns resource
 * drops and removes the tree.
 */
using System.Collections.Generic;
using MapGen;
using UnityEngine;
using UnityEngine.Tilemaps;

public class TreeManager : MonoBehaviour
{
    public static TreeManager Instance;
    /// <summary>
    /// Holds one tree per cell; spawning on a cell that already has a tree replaces the dictionary
    /// entry.
    /// </summary>
    public Dictionary<Vector3Int, TreeInstance> _trees = new Dictionary<Vector3Int, TreeInstance>();
    private Dictionary<Vector2Int, List<TreeInstance>> _treeBuckets = new Dictionary<Vector2Int, List<TreeInstance>>();
    private int bucketSize = 16; // Tiles per bucket side

    // Default Shadow Config
    public Color shadowColor = new Color(0.05f, 0.1f, 0.05f, 0.4f);
    public Vector2 shadowOffset = new Vector2(0f, -0.25f); // pivot-relative
    public float shadowScaleMultiplier = 0.75f; // base multiplier when sun at noon

    private Camera cam;
    /// <summary>
    /// Recomputed each frame from the camera, because the view moves.
    /// </summary>
    private Plane[] frustumPlanes;

    private void Awake()
    {
        Instance = this;
        cam = Camera.main;
    }

    private void LateUpdate()
    {
        // Shadows are left untouched while there is no light engine or main camera.
        if (LightEngine.Instance == null || cam == null) return;

        // Culling shadows when in FarMode, else update them
        if (RenderModeSystem.Instance != null && RenderModeSystem.Instance.CurrentMode == GameRenderMode.FarMode)
        {
            // Far mode: ensure no shadows are visible (cleanup)
            foreach (var kvp in _trees)
            {
                var tree = kvp.Value;
                if (tree.shadowObject != null)
                {
                    Destroy(tree.shadowObject);
                    tree.shadowObject = null;
                    tree.shadowRenderer = null;
                }
            }
            return;
        }

        // Update shadows per-tree based on light direction / intensity
        frustumPlanes = GeometryUtility.CalculateFrustumPlanes(cam);
        foreach (var kvp in _trees)
        {
            var tree = kvp.Value;
            if (tree.gameObject == null) continue;

            Bounds b = tree.gameObject.GetComponent<SpriteRenderer>().bounds;
            // Only the tree's own sprite bounds are tested against the view frustum, so a shadow
            // is created only while its tree is on screen.
            if (!GeometryUtility.TestPlanesAABB(frustumPlanes, b))
            {
                // Not visible: cleanup shadow
                if (tree.shadowObject != null)
                {
                    Destroy(tree.shadowObject);
                    tree.shadowObject = null;
                    tree.shadowRenderer = null;
                }
                continue;
            }

            EnsureShadow(tree);
            UpdateShadow(tree);
        }
    }

    public void SpawnTree(TreeArtifact Artifact, Vector3Int cellPos, Tilemap tilemap, Transform parent)
    {
        Vector3 drawPos = tilemap.GetCellCenterWorld(cellPos);

        GameObject go = new GameObject("tree_" + Artifact.id);
        go.AddComponent<TreeBALLS>();

        var sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = Artifact.sprite;
        // Trees lower on screen draw in front: y = 2.5 gives order 750, and y = -1 gives 1100.
        sr.sortingOrder = 1000 - (int)(drawPos.y * 100f); // Lower Y = Higher order (in front)

        
        var biome = MapBox.instance.GetBiomeAtCell(cellPos);
        if (biome != null)
        {
            Color farColor = biome.FarColor;
            // Alpha is forced to 1 so the biome tint changes only the hue, never transparency. The
            // tree keeps 85% white: a far colour of (0, 0.5, 0) gives (0.85, 0.925, 0.85).
            farColor.a = 1f;
            sr.color = Color.Lerp(Color.white, farColor, 0.15f);
        }

        go.transform.SetParent(parent);
        // The tree sits 0.1 in front of the tilemap on z.
        drawPos.z = tilemap.transform.position.z - 0.1f;
        go.transform.position = drawPos;

        _trees[cellPos] = new TreeInstance(Artifact, go, Artifact.maxHealth, cellPos);

        SizeArtifact size = null;
        if (!string.IsNullOrEmpty(Artifact.sizeid))
        {
            size = ArtifactManager.Instance.Get<SizeArtifact>(Artifact.sizeid);
        }

        // With no size artifact, a normal sprite is scaled by 16; big sprites keep their own scale
        // either way.
        float adultSize = size != null ? size.adultSize : 1f;

        if (!Artifact.bigSprite)
        {
            go.transform.localScale = Vector3.one * (16f * adultSize);
        }

        Vector2Int bucket = GetBucket(cellPos);
        if (!_treeBuckets.TryGetValue(bucket, out var list))
        {
            list = new List<TreeInstance>();
            _treeBuckets[bucket] = list;
        }
        
        list.Add(_trees[cellPos]);
    }
    
    private void EnsureShadow(TreeInstance tree)
    {
        if (tree.shadowObject != null) return;

        GameObject shadowGO = new GameObject("TreeShadow");
        // Parenting to the tree makes the shadow follow its transform and be destroyed along with
        // the tree object.
        shadowGO.transform.SetParent(tree.gameObject.transform);

        SpriteRenderer sr = shadowGO.AddComponent<SpriteRenderer>();
        sr.sprite = tree.gameObject.GetComponent<SpriteRenderer>().sprite;
        // One sorting order below the tree, so the shadow always draws behind it.
        sr.sortingOrder = tree.gameObject.GetComponent<SpriteRenderer>().sortingOrder - 1;
        sr.color = shadowColor;

        tree.shadowObject = shadowGO;
        tree.shadowRenderer = sr;
    }

    private void UpdateShadow(TreeInstance tree)
    {
        if (tree.shadowObject == null || tree.shadowRenderer == null) return;
        if (tree.gameObject == null) return;

        var sr = tree.gameObject.GetComponent<SpriteRenderer>();
        if (sr == null || sr.sprite == null) return;
        if (LightEngine.Instance == null) return;

        Vector3 light = LightEngine.Instance.CurrentLightDir;
        // Intensity is used as a 0..1 fraction in the lerp and alpha below.
        float intensity = LightEngine.Instance.Intensity; // 0..1

        // Shadow points away from light
        Vector2 shadowDir = new Vector2(-light.x, -light.y).normalized;

        // Shadow scale: morning vs noon
        // We'll compute a scale multiplier from intensity:
        float baseMult = Mathf.Lerp(0.4f, 1.6f, intensity) * shadowScaleMultiplier; 
        
        
        // base
        Vector3 basePos;

        // Converts the pivot height from pixels to units; for example, an 8-pixel pivot at 16
        // pixels per unit gives 0.5.
        float pivotYUnits = sr.sprite.pivot.y / sr.sprite.pixelsPerUnit;
        basePos = new Vector3(0f, -pivotYUnits, 0f);

        // Distance the shadow moves
        Vector3 shadowShift = shadowDir * (pivotYUnits * baseMult);

        // Local scale for offset compensation
        Vector3 localScale = tree.gameObject.transform.localScale;

        // Convert the configured offset into child's local space
        Vector3 localOffset = new Vector3(
            this.shadowOffset.x / localScale.x,
            this.shadowOffset.y / localScale.y,
            0f
        );

        // Final local position
        tree.shadowObject.transform.localPosition = basePos + shadowShift + localOffset;

        // Rotation follows the direction the light goes (so shadow points away from source)
        float angle = Mathf.Atan2(shadowDir.y, shadowDir.x) * Mathf.Rad2Deg;
        // The −90° turns the sprite's up axis to point along shadowDir. A light with no x or y
        // part gives a zero direction, so the shift is zero and Atan2(0, 0) leaves the rotation at
        // −90°.
        tree.shadowObject.transform.localRotation = Quaternion.Euler(0f, 0f, angle - 90f);

        // Stretch to simulate distance/height
        tree.shadowObject.transform.localScale = new Vector3(1f, baseMult, 1f);

        // Alpha / tint influenced by intensity (stronger sun -> darker and stronger)
        Color c = shadowColor;
        // At intensity 0 the shadow is fully transparent; at intensity 1 it keeps shadowColor's
        // alpha of 0.4.
        c.a *= intensity;
        tree.shadowRenderer.color = c;
    }

    private Vector2Int GetBucket(Vector3Int cellPos)
    {
        // Floored, so cells -16..-1 fall in bucket -1 instead of sharing bucket 0 with 0..15.
        return new Vector2Int(Mathf.FloorToInt((float)cellPos.x / bucketSize), Mathf.FloorToInt((float)cellPos.y / bucketSize));
    }

    public List<TreeInstance> GetTreesByTile(Vector3Int cellPosition)
    {
        Vector2Int bucket = GetBucket(cellPosition);
        if (_treeBuckets.TryGetValue(bucket, out var list))
        {
            // Returns a new list on every call, empty when the bucket does not exist, holding only
            // trees in exactly this cell.
            var result = new List<TreeInstance>();
            foreach (var tree in list)
            {
                if (tree.CellPosition == cellPosition) result.Add(tree);
            }
            return result;
        }
        return new List<TreeInstance>();
    }

    public TreeInstance FindNearestTree(Actor actor, float detectionRange)
    {
        float closestDistSqr = detectionRange * detectionRange;
        TreeInstance closest = null;

        Vector3Int cell = MapBox.instance.tilemap.WorldToCell(actor.position);
        Vector2Int currentBucket = GetBucket(cell);

        // Searches a square of buckets around the actor; a range of 20 gives ceil(20 / 16) = 2, so
        // 5 × 5 buckets are searched.
        int range = Mathf.CeilToInt(detectionRange / bucketSize);

        for (int dx = currentBucket.x - range; dx <= currentBucket.x + range; dx++)
        {
            for (int dy = currentBucket.y - range; dy <= currentBucket.y + range; dy++)
            {
                Vector2Int checkBucket = new Vector2Int(dx, dy);
                if (_treeBuckets.TryGetValue(checkBucket, out var list))
                {
                    foreach (var tree in list)
                    {
                        // Trees claimed by another living chopper are skipped; the actor's own tree
                        // and a dead chopper's still count.
                        if (tree.currentChopper != null && tree.currentChopper != actor && !tree.currentChopper.IsDead) continue;

                        float distSqr = AIUtils.Distance2DSqr(actor.position, tree.Position);
                        // A strict less-than excludes a tree exactly at detectionRange, and
                        // between equal distances the first tree found wins. Null is returned when
                        // no tree qualifies.
                        if (distSqr < closestDistSqr)
                        {
                            closestDistSqr = distSqr;
                            closest = tree;
                        }
                    }
                }
            }
        }

        return closest;
    }

    public void RemoveTree(TreeInstance tree)
    {
        _trees.Remove(tree.CellPosition);

        // Clearing the chopper frees the tree for other searches, even though it is no longer in
        // the collections.
        tree.currentChopper = null;

        // A felled tree is left to fade out; FadeAndDelete destroys it.
        if (tree.gameObject != null && tree.gameObject.GetComponent<FadeAndDelete>() == null)
            Destroy(tree.gameObject);

        Vector2Int bucket = GetBucket(tree.CellPosition);
        if (_treeBuckets.TryGetValue(bucket, out var list))
        {
            list.Remove(tree);
            // Empty buckets are removed, so the search only ever finds buckets that still hold
            // trees.
            if (list.Count == 0) _treeBuckets.Remove(bucket);
        }
    }

    
    public void DamageTree(Vector3Int pos, int dmg, TreeInstance tree, Actor actor = null)
    {
        // Damage to a cell with no tracked tree is ignored.
        if (!_trees.TryGetValue(pos, out var instance))
            return;

        // Health can go below zero; any value at or below zero fells the tree, and every hit,
        // including the last one, shakes it.
        instance.health -= dmg;
        instance.Shake();

        if (instance.health <= 0)
        {
            // Optional bonus gold if chopper is in a province
            if (actor?.province != null)
            {
                // A chopper who belongs to a province gets 1500 gold if a "gold" item artifact
                // exists; with no actor or no province, nothing is added.
                var goldArtifact = ArtifactManager.Instance.Get<ItemArtifact>("gold");
                if (goldArtifact != null)
                    actor.inventory.Add(goldArtifact, 1500);
            }

            // FallOver runs first, so RemoveTree leaves the falling tree to fade out.
            instance.FallOver();

            OnTreeDestroyed(tree);
            RemoveTree(tree);
        }
    }


    
    private void OnTreeDestroyed(TreeInstance tree)
    {
        if (tree.Artifact == null)
            return;

        foreach (var drop in tree.Artifact.resourcesToAdd)
        {
            var itemArtifact = ArtifactManager.Instance
                .Get<ItemArtifact>(drop.itemId);

            if (itemArtifact != null)
            {
                // One drop object per unit.
                for (int i = 0; i < drop.amount; i++)
                {
                    ResourceDropSpawner.Spawn(
                        itemArtifact,
                        tree.Position
                    );
                }
            }
        }
    }


}
