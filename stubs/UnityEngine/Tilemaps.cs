// Stand-in for the engine (Unity): ScriptableObject, Grid and the tilemap (tiles by cell, per-cell colour and flags, cell and world positions); nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A data object that lives outside the scene.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    /// <summary>
    /// The layout of the tilemaps under it: cells of cellSize world units from its position.
    /// </summary>
    public class Grid : Behaviour
    {
        [SerializeField] private Vector3 m_CellSize = new Vector3(1f, 1f, 0f);

        public Vector3 cellSize
        {
            get => m_CellSize;
            set => m_CellSize = value;
        }
    }
}

namespace UnityEngine.Tilemaps
{
    /// <summary>
    /// LockColor keeps the tile's own colour on its cell, so the tilemap ignores SetColor there.
    /// </summary>
    [System.Flags]
    public enum TileFlags
    {
        None = 0,
        LockColor = 1,
    }

    /// <summary>
    /// Anything a tilemap cell can hold.
    /// </summary>
    public abstract class TileBase : ScriptableObject
    {
    }

    /// <summary>
    /// A tile showing a sprite; a cell it is set on takes its colour and flags.
    /// </summary>
    public class Tile : TileBase
    {
        public Sprite sprite;
        public Color color = Color.white;
        public TileFlags flags = TileFlags.LockColor;
    }

    /// <summary>
    /// Tiles by cell, each cell with its colour and flags, on the cells of the Grid it sits under
    /// (cells of one unit when there is none). The cell origin is the tilemap's position.
    /// </summary>
    public class Tilemap : Behaviour
    {
        private readonly Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();
        private readonly Dictionary<Vector3Int, Color> colors = new Dictionary<Vector3Int, Color>();
        private readonly Dictionary<Vector3Int, TileFlags> flags = new Dictionary<Vector3Int, TileFlags>();
        [SerializeField] private Color m_Color = Color.white;

        /// <summary>
        /// The tint of the whole map.
        /// </summary>
        public Color color
        {
            get => m_Color;
            set => m_Color = value;
        }

        /// <summary>
        /// Puts tile on the cell with the tile's colour and flags; a null tile empties the cell.
        /// </summary>
        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null)
            {
                tiles.Remove(position);
                colors.Remove(position);
                flags.Remove(position);
                return;
            }

            tiles[position] = tile;
            Tile asTile = tile as Tile;
            colors[position] = asTile != null ? asTile.color : Color.white;
            flags[position] = asTile != null ? asTile.flags : TileFlags.None;
        }

        public TileBase GetTile(Vector3Int position)
        {
            return tiles.TryGetValue(position, out TileBase tile) ? tile : null;
        }

        public bool HasTile(Vector3Int position)
        {
            return tiles.ContainsKey(position);
        }

        /// <summary>
        /// Tints the cell; ignored on an empty cell and on one whose flags hold LockColor.
        /// </summary>
        public void SetColor(Vector3Int position, Color color)
        {
            if (!tiles.ContainsKey(position)) return;
            if ((GetTileFlags(position) & TileFlags.LockColor) != 0) return;
            colors[position] = color;
        }

        /// <summary>
        /// The cell's tint; white for an empty cell.
        /// </summary>
        public Color GetColor(Vector3Int position)
        {
            return colors.TryGetValue(position, out Color color) ? color : Color.white;
        }

        /// <summary>
        /// Sets the flags of the cell's tile; ignored on an empty cell.
        /// </summary>
        public void SetTileFlags(Vector3Int position, TileFlags tileFlags)
        {
            if (!tiles.ContainsKey(position)) return;
            flags[position] = tileFlags;
        }

        public TileFlags GetTileFlags(Vector3Int position)
        {
            return flags.TryGetValue(position, out TileFlags tileFlags) ? tileFlags : TileFlags.None;
        }

        /// <summary>
        /// The cell size of the Grid above the tilemap; one unit (and flat in z) without one.
        /// </summary>
        private Vector3 CellSize
        {
            get
            {
                Grid grid = GetComponentInParent<Grid>();
                return grid != null ? grid.cellSize : new Vector3(1f, 1f, 0f);
            }
        }

        /// <summary>
        /// The cell holding the world position (floor of the offset in cells); flat cells have z 0.
        /// </summary>
        public Vector3Int WorldToCell(Vector3 worldPosition)
        {
            Vector3 size = CellSize;
            Vector3 offset = worldPosition - transform.position;
            return new Vector3Int(
                Mathf.FloorToInt(offset.x / size.x),
                Mathf.FloorToInt(offset.y / size.y),
                size.z != 0f ? Mathf.FloorToInt(offset.z / size.z) : 0);
        }

        /// <summary>
        /// The world position of the cell's lower-left corner.
        /// </summary>
        public Vector3 CellToWorld(Vector3Int cellPosition)
        {
            return transform.position + Vector3.Scale(cellPosition, CellSize);
        }

        public Vector3 GetCellCenterWorld(Vector3Int position)
        {
            return CellToWorld(position) + CellSize * 0.5f;
        }
    }
}
