/*
 * Draws five sprites that follow the camera over the scene (a screen tint, a vignette, a dark red
 * edge layer, a bloom haze and a corner flare) and recolors them and the map's tilemap every frame
 * from the light engine's sun intensity. Start builds the textures and sprites once. LateUpdate
 * resizes them to the orthographic view and derives every color from that intensity, which is
 * forced to full daylight unless the render mode system reports ShortMode.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.Tilemaps;

/// <summary>
/// Screen-space visual polish system.
/// Adds post-processing sprites and blending for a polished look.
/// </summary>
public sealed class LightOverlay : MonoBehaviour
{
    public Camera cam;
    Tilemap tilemap;

    SpriteRenderer screenOverlay;
    SpriteRenderer vignetteOverlay;
    SpriteRenderer bloomHaze;
    SpriteRenderer chromaticLayer;
    SpriteRenderer goldenFlare;

    Texture2D overlayTex;
    Texture2D vignetteTex;
    Texture2D hazeTex;
    Texture2D grainTex;
    Texture2D flareTex;

    public Color nightColor = new Color(0.02f, 0.04f, 0.15f, 0.92f);
    public Color goldenHourColor = new Color(1.0f, 0.45f, 0.1f, 0.4f);
    public float bloomIntensity = 0.3f;
    [Range(0, 1)] public float grainIntensity = 0.05f;

    const int RES = 512;
    private float internalTimer;

    void Start()
    {
        if (cam == null) cam = Camera.main;
        
        CreateScreenOverlay();
        CreateVignette();
        CreateBloomHaze();
        CreateGoldenFlare();
        // Reuses vignetteTex, so it has to run after CreateVignette, which creates that texture.
        CreateChromaticLayer();
        
        // The tilemap is looked up only here; if the map box has no instance yet, tilemap tinting
        // stays off for this component's lifetime.
        if (MapGen.MapBox.instance != null)
        {
            tilemap = MapGen.MapBox.instance.tilemap;
        }
    }

    void LateUpdate()
    {
        if (cam == null || LightEngine.Instance == null) return;
        internalTimer += Time.deltaTime;

        FollowCamera();
        float sun = LightEngine.Instance.Intensity;

        // Only apply sun-based atmospheric light in ShortMode
        float appliedSun = (RenderModeSystem.Instance != null && RenderModeSystem.Instance.CurrentMode == GameRenderMode.ShortMode) ? sun : 1f;
        // Outside ShortMode the sun counts as 1: darkness is 0, the tint is fully transparent, the
        // vignette sits at 0.15 alpha, the flare is off and the tilemap gets the day color.
        ApplyAtmospherics(appliedSun);
    }

    void ApplyAtmospherics(float sun)
    {
        float darkness = 1.0f - sun;

        // The flicker scales with darkness, so it vanishes in full day; at sun 0.4 it adds up to
        // about 0.03, while at full night the clamp to 1 hides it.
        float flicker = Mathf.PerlinNoise(internalTimer * 0.5f, 0) * 0.05f * darkness;
        float final = Mathf.Clamp01(darkness + flicker);

        Color targetTint = Color.Lerp(new Color(1f, 0.95f, 0.8f, 0f), nightColor, final);
        screenOverlay.color = targetTint;
        // Set every frame, overriding the order 10000 given at creation: the tint sorts on the
        // Lighting layer at order 0.
        screenOverlay.sortingLayerName = "Lighting";
        screenOverlay.sortingOrder = 0;

        // Vignette alpha runs from 0.15 in full day to 0.7 at full night; the red edge layer below
        // uses half of it.
        float vigStr = Mathf.Lerp(0.15f, 0.7f, final);
        vignetteOverlay.color = new Color(0, 0, 0, vigStr);

        float splitStr = vigStr * 0.5f;
        chromaticLayer.color = new Color(0.1f, 0.02f, 0.05f, splitStr);

        // Peaks when sun is 0.5 and falls to 0 at 0.25 and 0.75; beyond those the argument goes
        // negative and SmoothStep clamps it, so the flare shows only around mid intensity.
        float goldenFactor = Mathf.SmoothStep(0, 1, 1f - Mathf.Abs(sun - 0.5f) * 4f);
        goldenFlare.color = new Color(goldenHourColor.r, goldenHourColor.g, goldenHourColor.b, goldenFactor * goldenHourColor.a);

        float hazeAlpha = Mathf.Lerp(0, bloomIntensity, final);
        bloomHaze.color = new Color(nightColor.r, nightColor.g, nightColor.b, hazeAlpha);

        if (tilemap != null)
        {
            // Enhanced Brightness Configuration
            Color dayWhite = new Color(1.1f, 1.05f, 1.0f);
            Color nightBlue = new Color(0.15f, 0.2f, 0.35f);

            // Blends night blue to day white by sun, then the gamma lifts dark values: night red
            // 0.15 becomes about 0.2, while blue uses exponent 0.95 and is lifted less.
            Color c = Color.Lerp(nightBlue, dayWhite, sun);

            float gamma = 0.85f;
            c.r = Mathf.Pow(c.r, gamma);
            c.g = Mathf.Pow(c.g, gamma);
            c.b = Mathf.Pow(c.b, gamma + 0.1f);

            tilemap.color = c;
        }
    }

    void CreateGoldenFlare()
    {
        flareTex = new Texture2D(RES, RES);
        Color[] cols = new Color[RES * RES];
        for (int y = 0; y < RES; y++) for (int x = 0; x < RES; x++)
        {
            // Alpha falls with distance from the texture's top-right corner over 1.5 texture
            // widths: 1 at that corner and about 0.04 at the bottom-left, so the glow comes from
            // one side.
            float dist = Vector2.Distance(new Vector2(x, y), new Vector2(RES, RES));
            float d = dist / (RES * 1.5f);
            float alpha = Mathf.Clamp01(1f - Mathf.Pow(d, 0.7f));
            cols[y * RES + x] = new Color(1, 1, 1, alpha);
        }

        flareTex.SetPixels(cols);
        flareTex.Apply();

        GameObject go = new GameObject("Post_GoldenFlare");
        goldenFlare = go.AddComponent<SpriteRenderer>();
        goldenFlare.sprite = Sprite.Create(flareTex, new Rect(0, 0, RES, RES), Vector2.one * 0.5f, 100f);
        goldenFlare.sortingOrder = 10002;
    }

    void CreateChromaticLayer()
    {
        GameObject go = new GameObject("Post_Chromatic");
        chromaticLayer = go.AddComponent<SpriteRenderer>();
        chromaticLayer.sprite = Sprite.Create(vignetteTex, new Rect(0, 0, RES, RES), Vector2.one * 0.5f, 100f);
        chromaticLayer.sortingOrder = 9998;
    }

    void CreateScreenOverlay()
    {
        // A single white pixel at 1 pixel per unit makes a 1 by 1 unit sprite, so FollowCamera's
        // scale of view width by view height covers the view exactly.
        overlayTex = new Texture2D(1, 1);
        overlayTex.SetPixel(0, 0, Color.white);
        overlayTex.Apply();
        GameObject go = new GameObject("Post_ScreenTint");
        screenOverlay = go.AddComponent<SpriteRenderer>();
        screenOverlay.sprite = Sprite.Create(overlayTex, new Rect(0, 0, 1, 1), Vector2.one * 0.5f, 1f);
        screenOverlay.sortingOrder = 10000;
    }

    void CreateVignette()
    {
        vignetteTex = new Texture2D(RES, RES);
        Color[] cols = new Color[RES * RES];
        for (int y = 0; y < RES; y++) for (int x = 0; x < RES; x++)
        {
            // Transparent at the center, with SmoothStep reaching full black once the distance
            // passes about 0.91 of the half width, so the corners are solid.
            float dist = Vector2.Distance(new Vector2(x, y), new Vector2(RES / 2, RES / 2));
            float d = dist / (RES * 0.5f);
            float v = Mathf.SmoothStep(0, 1, d * 1.1f);
            cols[y * RES + x] = new Color(0, 0, 0, v);
        }

        vignetteTex.SetPixels(cols);
        vignetteTex.Apply();

        GameObject go = new GameObject("Post_Vignette");
        vignetteOverlay = go.AddComponent<SpriteRenderer>();
        vignetteOverlay.sprite = Sprite.Create(vignetteTex, new Rect(0, 0, RES, RES), Vector2.one * 0.5f, 100f);
        vignetteOverlay.sortingOrder = 10001;
    }

    void CreateBloomHaze()
    {
        hazeTex = new Texture2D(RES, RES);
        Color[] cols = new Color[RES * RES];
        for (int y = 0; y < RES; y++) for (int x = 0; x < RES; x++)
        {
            float dist = Vector2.Distance(new Vector2(x, y), new Vector2(RES / 2, RES / 2));
            float d = dist / (RES * 0.5f);
            float v = Mathf.Clamp01(1f - Mathf.Pow(d, 0.5f));
            cols[y * RES + x] = new Color(1, 1, 1, v * 0.5f);
        }

        hazeTex.SetPixels(cols);
        hazeTex.Apply();

        GameObject go = new GameObject("Post_BloomHaze");
        bloomHaze = go.AddComponent<SpriteRenderer>();
        bloomHaze.sprite = Sprite.Create(hazeTex, new Rect(0, 0, RES, RES), Vector2.one * 0.5f, 100f);
        bloomHaze.sortingOrder = 9999;
    }

    void FollowCamera()
    {
        Vector3 pos = cam.transform.position;
        pos.z = 0;
        // orthographicSize is half the view height, so h and w are the full visible height and
        // width in world units.
        float h = cam.orthographicSize * 2;
        float w = h * cam.aspect;
        Vector3 scale = new Vector3(w, h, 1);

        screenOverlay.transform.position = pos;
        screenOverlay.transform.localScale = scale;

        vignetteOverlay.transform.position = pos;
        // The 512-pixel sprites at 100 pixels per unit span 5.12 units, so here each side becomes
        // 6.4 times the larger view side.
        vignetteOverlay.transform.localScale = Vector3.one * (Mathf.Max(w, h) * 1.25f);

        chromaticLayer.transform.position = pos;
        chromaticLayer.transform.localScale = Vector3.one * (Mathf.Max(w, h) * 1.4f);

        bloomHaze.transform.position = pos;
        bloomHaze.transform.localScale = Vector3.one * (Mathf.Max(w, h) * 2.5f);

        goldenFlare.transform.position = pos;
        goldenFlare.transform.localScale = scale * 1.5f;
    }
}
