/*
 * Lets the player apply the selected godpower artifact to map tiles with the mouse. Update reads
 * the pointer each frame and maps it to a tilemap cell. For brush powers it keeps a circular set
 * of tinted cells around the pointer and applies the power to all of them every interval while the
 * button is held. Other powers hit only the cell under the pointer, once per click or repeatedly
 * while Shift is held. Every application goes through OnTileClicked to the artifact's
 * onTileClicked callback. Shelving parks the active power so UI code can suspend it and restore it
 * later.
 */
using System.Collections.Generic;
using MapGen;
using UnityEngine;
using UnityEngine.Tilemaps;

using UnityEngine.EventSystems;

public class GodpowersManager : MonoBehaviour
{
    public static GodpowersManager Instance { get; private set; }
    public GodpowerArtifact _activeGodpower;
    
    /// <summary>
    /// Holds the power stored by ShelvePower until UnshelvePower restores it; it holds at most one
    /// at a time.
    /// </summary>
    private GodpowerArtifact _shelvedGodpower = null;

    private float repeatTimer = 0f;
    /// <summary>
    /// This is shorter than a typical frame. At 60 fps (about 0.0167 s per frame) the timer drops
    /// from 0.01 to below zero every frame, so a Shift-held power fires once per frame.
    /// </summary>
    private const float RepeatInterval = 0.01f;

    [Header("Brush Settings")]
    public int currentBrushSize = 2; // Slider value
    private float _brushTimer = 0f;
    private Vector3Int _lastMouseCell = new Vector3Int(0, 0, -1);
    /// <summary>
    /// Every cell in this set has been recoloured on the tilemap, so it must go through
    /// ClearHighlights to get its white tint back.
    /// </summary>
    private HashSet<Vector3Int> _highlightedTiles = new HashSet<Vector3Int>();

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _activeGodpower = null;
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ActivateGodpower(string id)
    {
        // Old highlights are cleared first because the new power may not use a brush, or may use
        // one around a different cell.
        ClearHighlights();
        // Activating the power that is already active toggles it off; any other id replaces the
        // current power, and an unknown id leaves no power active.
        if (_activeGodpower != null && _activeGodpower.id == id)
        {
            _activeGodpower = null;
        }
        else
        {
            _activeGodpower = ArtifactManager.Instance.Get<GodpowerArtifact>(id);
        }
        GodPowerUI.Instance?.Refresh();
    }

    public bool IsActive(string id)
    {
        return _activeGodpower != null && _activeGodpower.id == id;
    }

    private void Update()
    {
        if (_activeGodpower == null)
        {
            ClearHighlights();
            GodPowerUI.Instance?.Refresh();
            return;
        }

        // While the pointer is over UI, highlights are removed and no power fires, so clicks on
        // buttons do not reach the map.
        if (EventSystem.current != null && EventSystem.current.IsPointerOverGameObject())
        {
            ClearHighlights();
            return;
        }

        Camera cam = Camera.main;
        if (cam == null) return;

        MapBox map = MapBox.instance;
        if (map == null || map.tilemap == null) return;

        Vector3 mouseWorldPos = cam.ScreenToWorldPoint(Input.mousePosition);
        Vector3Int mouseCell = map.tilemap.WorldToCell(new Vector3(mouseWorldPos.x, mouseWorldPos.y, map.tilemap.transform.position.z));

        // Update highlights only if cell changes
        if (_activeGodpower.isBrushBased)
        {
            // The circle is rebuilt when the pointer enters a new cell, and also when the set is
            // empty, which happens after UI hover or a switch of power cleared it.
            if (mouseCell != _lastMouseCell || _highlightedTiles.Count == 0)
            {
                UpdateHighlights(mouseCell, map.tilemap);
                _lastMouseCell = mouseCell;
            }
        }
        else
        {
            ClearHighlights();
        }

        bool pressed = Input.GetMouseButton(0);
        bool clicked = Input.GetMouseButtonDown(0);
        bool heldShift = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);

        // Releasing the button resets both timers, so the next press fires at once instead of
        // waiting out a leftover interval.
        if (!pressed)
        {
            repeatTimer = 0f;
            if (_activeGodpower.isBrushBased) _brushTimer = 0f;
            return;
        }

        if (_activeGodpower.isBrushBased)
        {
            _brushTimer -= Time.deltaTime;
            // Counts down by frame time and fires on the initial click or whenever it reaches
            // zero, then waits the artifact's interval before the next application.
            if (clicked || _brushTimer <= 0)
            {
                _brushTimer = _activeGodpower.interval;
                ExecuteBrushPower(map);
            }
        }
        else
        {
            if (heldShift)
            {
                repeatTimer -= Time.deltaTime;
                if (repeatTimer > 0) return;
                repeatTimer = RepeatInterval;
            }
            else if (!clicked) return;

            TileBase tile = map.GetTileAtWorldPosition(mouseWorldPos, out _);
            if (tile != null)
            {
                OnTileClicked(mouseCell, tile);
            }
        }
    }

    public void SetBrushSize(int size)
    {
        currentBrushSize = size;
    }

    private void ExecuteBrushPower(MapBox map)
    {
        // Iterates over a copy, because a callback that clears or changes the highlight set would
        // otherwise break the enumeration with an exception.
        var tilesToUpdate = new List<Vector3Int>(_highlightedTiles);
        foreach (var cellPos in tilesToUpdate)
        {
            TileBase tile = map.GetTileAtCell(cellPos);
            if (tile != null)
            {
                OnTileClicked(cellPos, tile);
            }
        }
    }

    private void UpdateHighlights(Vector3Int centerCell, Tilemap tilemap)
    {
        ClearHighlights();
        // The brush size is a radius in cells. A cell is kept when x² + y² ≤ r², so radius 2
        // covers 13 cells (5 + 3 + 3 + 1 + 1) and radius 0 covers only the centre. Cells with no
        // tile are skipped.
        int radius = currentBrushSize;
        // Draw circle
        for (int x = -radius; x <= radius; x++)
        {
            for (int y = -radius; y <= radius; y++)
            {
                if (x * x + y * y <= radius * radius)
                {
                    Vector3Int cell = new Vector3Int(centerCell.x + x, centerCell.y + y, centerCell.z);
                    if (tilemap.HasTile(cell))
                    {
                        _highlightedTiles.Add(cell);
                        // Tile flags are cleared so the tile's colour lock does not stop SetColor
                        // from tinting it.
                        tilemap.SetTileFlags(cell, TileFlags.None);
                        tilemap.SetColor(cell, new Color(1.2f, 1.2f, 0.0f, 0.8f));
                    }
                }
            }
        }
    }

    private void ClearHighlights()
    {
        if (_highlightedTiles.Count == 0) return;

        MapBox map = MapBox.instance;
        // If the map or tilemap is already gone, the tints are not restored, but the set is still
        // emptied.
        if (map != null && map.tilemap != null)
        {
            foreach (var pos in _highlightedTiles)
            {
                map.tilemap.SetColor(pos, Color.white);
            }
        }
        _highlightedTiles.Clear();
    }

    public void OnTileClicked(Vector3Int pos, TileBase tile)
    {
        _activeGodpower?.onTileClicked?.Invoke(pos, tile, _activeGodpower);
    }

    // -------------------- UI HOOKS --------------------

    public void ShelvePower()
    {
        // Does nothing when no power is active, so a stored power is never replaced by null.
        if (_activeGodpower == null) return;
        _shelvedGodpower = _activeGodpower;
        _activeGodpower = null;
        ClearHighlights();
        GodPowerUI.Instance?.Refresh();
    }

    public void UnshelvePower()
    {
        if (_shelvedGodpower == null) return;
        _activeGodpower = _shelvedGodpower;
        _shelvedGodpower = null;
        // Zeroing the brush timer lets the restored power fire on the first held frame.
        _brushTimer = 0f;
        _lastMouseCell = Vector3Int.zero;
        GodPowerUI.Instance?.Refresh();
    }
}
