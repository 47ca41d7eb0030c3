using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;

/// <summary>
/// Coarse grid of claimable land, drawn on its own tilemap whose cells span a whole number of map
/// cells. Each claimed cell records its province and shows in the nation's colour.
/// </summary>
public class NationGrid : MonoBehaviour
{
    public static NationGrid Instance;

    public Tilemap nationTilemap;
    const float ClaimAlpha = 0.35f;

    private readonly Dictionary<Vector3Int, NationTileData> claims = new Dictionary<Vector3Int, NationTileData>();
    private Tile claimTile;

    private void Awake()
    {
        Instance = this;
    }

    public Vector3Int WorldToNationCell(Vector3 world)
    {
        return nationTilemap.WorldToCell(world);
    }

    public bool IsClaimed(Vector3Int cell)
    {
        return claims.ContainsKey(cell);
    }

    /// <summary>
    /// Records the claim, adds the cell to the province's claimedTiles and colours it.
    /// </summary>
    public void ClaimTile(Vector3Int cell, Province province)
    {
        claims[cell] = new NationTileData { province = province };
        province.claimedTiles.Add(cell);

        Color color = province.nation.color;
        color.a = ClaimAlpha;
        nationTilemap.SetTile(cell, GetClaimTile());
        nationTilemap.SetTileFlags(cell, TileFlags.None);
        nationTilemap.SetColor(cell, color);
    }

    /// <summary>
    /// Releases the grid's claim and the cell's colour; the province's claimedTiles are left as
    /// they are, since callers may be walking them.
    /// </summary>
    public void UnclaimTile(Vector3Int cell)
    {
        claims.Remove(cell);
        nationTilemap.SetTile(cell, null);
    }

    /// <summary>
    /// One white tile shared by every claimed cell; the per-cell colour tints it.
    /// </summary>
    private Tile GetClaimTile()
    {
        if (claimTile == null)
        {
            var tex = new Texture2D(1, 1);
            tex.SetPixel(0, 0, Color.white);
            tex.Apply();
            claimTile = ScriptableObject.CreateInstance<Tile>();
            claimTile.sprite = Sprite.Create(tex, new Rect(0, 0, 1, 1), Vector2.one * 0.5f, 1f);
        }
        return claimTile;
    }
}
