/*
 * Drives one building's scene object every frame. Update tests the mouse against the sprite bounds
 * to toggle a yellow tint and a tooltip, and opens the building window on click. LateUpdate
 * positions a child shadow sprite from the light engine's direction and intensity. Init must run
 * first, since it fetches the SpriteRenderer and main camera and creates the collider, property
 * block, shadow child and tooltip data the other methods use. Shadow tuning comes from TreeManager
 * when it exists, otherwise from fixed fallbacks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BuildingView : MonoBehaviour
{
    public BuildingInstance building;
    SpriteRenderer renderer;
    bool isHovering = false;
    SpecialTooltipTarget tooltipData;
    /// <summary>
    /// The shader property id is cached so the tint calls skip a string lookup each time.
    /// </summary>
    private static readonly int ColorProp = Shader.PropertyToID("_Color");
    /// <summary>
    /// Tinting goes through this reused property block, so the colour applies to this renderer
    /// alone without editing its material.
    /// </summary>
    MaterialPropertyBlock mpb;
    private GameObject shadowObject;
    private SpriteRenderer shadowRenderer;
    Camera cam;
    /// <summary>
    /// Recomputed from the camera on every LateUpdate that gets past the early returns.
    /// </summary>
    Plane[] frustumPlanes;
    /// <summary>
    /// Needs a SpriteRenderer on this object; the collider size and the shadow sprite are both
    /// taken from its sprite, which may be missing.
    /// </summary>
    public void Init(BuildingInstance instance)
    {
        building = instance;
        renderer = GetComponent<SpriteRenderer>();
        cam = Camera.main;
        // The collider takes the sprite's bounds size; with no sprite it is zero-sized.
        gameObject.AddComponent<BoxCollider2D>().size = renderer.sprite != null ? renderer.sprite.bounds.size : Vector3.zero;
        mpb = new MaterialPropertyBlock();
        // Needs renderer and mpb assigned above; it starts the tint at white.
        ResetHighlight();
        // EnsureShadow copies renderer.sprite as it is at this moment; a sprite assigned later
        // does not reach the shadow.
        EnsureShadow();
        // ShowTooltip pairs fieldNames and fieldValues by index, so the two lists must stay the
        // same length.
        tooltipData = gameObject.AddComponent<SpecialTooltipTarget>();
        tooltipData.title = building.Artifact.displayName;
        tooltipData.fieldNames = new List<string> { "Building" };
        tooltipData.fieldValues = new List<string> { "Click to view details" };
    }

    void Update()
    {
        HandleHover();
    }

    void LateUpdate()
    {
        // Skips shadow work until the light engine, camera and renderer all exist, and for a
        // building without a sprite.
        if (LightEngine.Instance == null || cam == null || renderer == null || renderer.sprite == null)
            return;

        // No shadows in Far Mode
        if (RenderModeSystem.Instance != null && RenderModeSystem.Instance.CurrentMode == GameRenderMode.FarMode)
        {
            if (shadowObject != null) shadowObject.SetActive(false);
            return;
        }

        // Taken fresh each frame so the visibility test follows the camera's current position and
        // zoom.
        frustumPlanes = GeometryUtility.CalculateFrustumPlanes(cam);

        // Check if renderer is within camera view
        if (!GeometryUtility.TestPlanesAABB(frustumPlanes, renderer.bounds))
        {
            // Off-screen buildings hide their shadow and skip UpdateShadow, so the shadow math
            // runs only for visible ones.
            if (shadowObject != null) shadowObject.SetActive(false);
            return;
        }

        if (shadowObject != null)
        {
            shadowObject.SetActive(true);
            UpdateShadow();
        }
    }

    private void EnsureShadow()
    {
        // 1. Create the object ONLY ONCE
        if (shadowObject != null) return;

        // Parenting to the building makes the shadow move, rotate and scale with it.
        shadowObject = new GameObject(gameObject.name + "_Shadow");
        shadowObject.transform.SetParent(transform);

        // 2. Setup the Renderer
        shadowRenderer = shadowObject.AddComponent<SpriteRenderer>();

        shadowRenderer.sprite = renderer.sprite;
        // One below the building's sorting order, so the shadow sorts just behind it.
        shadowRenderer.sortingOrder = renderer.sortingOrder - 1;

        // 3. Initial Color
        if (TreeManager.Instance != null)
            shadowRenderer.color = TreeManager.Instance.shadowColor;
        else
            shadowRenderer.color = new Color(0, 0, 0, 0.35f);
    }

    private void UpdateShadow()
    {
        // Only the x and y of the light direction are used. If both are zero, worldDir normalizes
        // to the zero vector, so the shadow gets no drop and a rotation of -90°.
        Vector3 lightDir = LightEngine.Instance.CurrentLightDir;
        float intensity = LightEngine.Instance.Intensity;

        // Calculate world space direction (opposite of light)
        Vector2 worldDir = new Vector2(-lightDir.x, -lightDir.y).normalized;

        float scaleMult = TreeManager.Instance != null ? TreeManager.Instance.shadowScaleMultiplier : 0.75f;
        // Mathf.Lerp clamps intensity to 0..1, giving 0.4 at 0 and 1.6 at 1 before the multiplier.
        // For example, intensity 0.5 with the 0.75 fallback gives 1.0 × 0.75 = 0.75.
        float shadowLength = Mathf.Lerp(0.4f, 1.6f, intensity) * scaleMult;

        // 1. Anchor the shadow at the sprite's bottom edge
        float spritePivotToBottom = renderer.sprite.pivot.y / renderer.sprite.pixelsPerUnit;
        Vector3 baseAnchor = new Vector3(0, -spritePivotToBottom, 0);

        // 2. Offset along the shadow direction, scaled by shadow length
        Vector3 dropVector = worldDir * (spritePivotToBottom * shadowLength);

        // --- Apply Artist Extra Offset ---
        Vector2 extraOffset = TreeManager.Instance != null ? TreeManager.Instance.shadowOffset : new Vector2(0, -0.25f);
        Vector3 currentScale = transform.localScale;
        // Dividing by the building's own scale cancels the parent scaling of localPosition. For
        // example, an offset y of -0.25 at scale 2 becomes -0.125 locally, which ends up as -0.25
        // in the parent's space.
        Vector3 offsetVector = new Vector3(extraOffset.x / currentScale.x, extraOffset.y / currentScale.y, 0);

        // Apply position
        shadowObject.transform.localPosition = baseAnchor + dropVector + offsetVector;

        // 3. Rotation
        float worldAngle = Mathf.Atan2(worldDir.y, worldDir.x) * Mathf.Rad2Deg;
        // A zero angle points along +x, so subtracting 90° turns the sprite's up axis onto
        // worldDir; the y scale below then stretches it along that direction.
        shadowObject.transform.localRotation = Quaternion.Euler(0, 0, worldAngle - 90f);

        // 4. Scale
        shadowObject.transform.localScale = new Vector3(1f, shadowLength, 1f);

        // 5. Opacity
        Color targetColor = TreeManager.Instance != null ? TreeManager.Instance.shadowColor : new Color(0, 0, 0, 0.35f);
        // Alpha fades with intensity, so the shadow is invisible at intensity 0; for example,
        // alpha 0.35 at intensity 0.5 becomes 0.175.
        targetColor.a *= intensity;
        shadowRenderer.color = targetColor;
    }
    private void HandleHover()
    {
        if (renderer == null) return;

        Vector3 mouseScreen = Input.mousePosition;
        // Setting z to the camera-to-sprite distance makes ScreenToWorldPoint land on the sprite's
        // depth.
        mouseScreen.z = Mathf.Abs(Camera.main.transform.position.z - renderer.bounds.center.z);

        Vector3 mouseWorld = Camera.main.ScreenToWorldPoint(mouseScreen);
        // Hover uses the renderer's axis-aligned bounds, not the collider or the sprite's pixels,
        // so transparent corners inside the rectangle count as hits.
        bool hovered = renderer.bounds.Contains(mouseWorld);

        // State changes only at the edges: the tint and tooltip are applied when hover starts and
        // cleared when it ends, not every frame.
        if (hovered && !isHovering)
        {
            isHovering = true;
            Highlight();
            ShowTooltip();
        }
        else if (!hovered && isHovering)
        {
            isHovering = false;
            ResetHighlight();
            HideTooltip();
        }

        // The click is checked apart from the edge logic, so a click on the first hovered frame
        // both highlights and opens the window.
        if (hovered && Input.GetMouseButtonDown(0))
        {
            OpenBuildingWindow();
        }
    }

    void Highlight()
    {
        renderer.GetPropertyBlock(mpb);
        mpb.SetColor(ColorProp, Color.yellow);
        renderer.SetPropertyBlock(mpb);
    }

    void ResetHighlight()
    {

        renderer.GetPropertyBlock(mpb);
        mpb.SetColor(ColorProp, Color.white);
        renderer.SetPropertyBlock(mpb);
    }

    void ShowTooltip()
    {
        if (tooltipData == null) return;
        string tooltipText = "";
        // Builds one "name: value" line per field, and TrimEnd drops the final newline; with the
        // Init data this gives "Building: Click to view details".
        for (int i = 0; i < tooltipData.fieldNames.Count; i++)
        {
            tooltipText += tooltipData.fieldNames[i] + ": " + tooltipData.fieldValues[i] + "\n";
        }
        Tooltips.Instance.ShowTooltip(tooltipData.title, tooltipText.TrimEnd(), true, this.gameObject);
    }

    void HideTooltip()
    {
        Tooltips.Instance.HideTooltip(this.gameObject);
    }

    void OpenBuildingWindow()
    {
        // The true argument includes inactive objects, so a hidden window is still found and is
        // activated below before it is shown.
        BuildingWindow controller = FindObjectOfType<BuildingWindow>(true);

        if (controller == null)
        {
            Debug.LogWarning("BuildingWindow not found!");
            return;
        }

        if (!controller.gameObject.activeSelf)
            controller.gameObject.SetActive(true);
        Windows.Instance.Show("building");

        controller.SetBuilding(building);
    }
}
