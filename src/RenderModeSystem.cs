using MapGen;
using UnityEngine;

public enum GameRenderMode
{
    ShortMode,
    FarMode
}

/// <summary>
/// Switches to FarMode while the main camera is zoomed out past farModeSize and the debug menu's
/// Far Render System is on: the map's far sprite shows and the tilemap is hidden. ShortMode
/// otherwise.
/// </summary>
public class RenderModeSystem : MonoBehaviour
{
    public static RenderModeSystem Instance;

    public float farModeSize = 30f;

    public GameRenderMode CurrentMode { get; private set; } = GameRenderMode.ShortMode;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        Camera cam = Camera.main;
        bool far = DebugMenu.FarRenderEnabled && cam != null && cam.orthographicSize > farModeSize;
        CurrentMode = far ? GameRenderMode.FarMode : GameRenderMode.ShortMode;

        MapBox map = MapBox.instance;
        if (map == null) return;
        if (map.farPlanetSprite != null) map.farPlanetSprite.enabled = far;
        if (map.tilemap != null) map.tilemap.gameObject.SetActive(!far);
    }
}
