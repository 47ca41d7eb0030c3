using UnityEngine;
using UnityEngine.Tilemaps;
using MapGen;

/// <summary>
/// Manages the game's lighting state: tracks time of day and controls global lighting.
/// Calculates day/night factor from time and applies ambient lighting and directional light.
/// Works with LightOverlay to create a single, coherent lighting system.
/// Also draws the atmosphere glow and the sun disk.
/// </summary>
public sealed class LightEngine : MonoBehaviour
{
    /// <summary>
    /// The last LightEngine to wake becomes the shared instance. LightOverlay reads Intensity
    /// through it and skips its frame while it is null.
    /// </summary>
    public static LightEngine Instance;
    Vector3 lightDir;
    float intensity;

    SpriteRenderer atmosphere, sunDisk;
    Tilemap tilemap;
    SpriteRenderer farPlanet;
    Color shadowTint = new Color(0.04f, 0.05f, 0.12f);
    Gradient dayGradient;

    // Texture caching
    Texture2D atmosphereTex = null;
    Texture2D sunTex          = null;

    const int   AtmosRes   = 256;
    const int   SunRes     = 128;

    public Vector3 CurrentLightDir => lightDir;
    public float Intensity => intensity;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Initialize the lighting system.
    /// Creates light gradient, atmosphere sprite, and sun, then sets the starting time of day.
    /// </summary>
    public void Balls()
    {
        // Without a MapBox, tilemap and farPlanet stay null. UpdateLighting null-checks farPlanet
        // before using it.
        if (MapBox.instance != null)
        {
            tilemap = MapBox.instance.tilemap;
            farPlanet = MapBox.instance.farPlanetSprite;
        }

        // LateUpdate uses the gradient, sun and atmosphere without null checks, so this method
        // must run before the first LateUpdate.
        CreateGradient();
        CreateAtmosphere();
        CreateSun();
        
        // The starting time is set on the calendar. All lighting here is derived from calendar
        // progress and nothing is stored locally.
        Calenda.Instance.dayTimer = 2.5f;
    }

    /// <summary>
    /// Calculate lighting from calendar time and update visual effects every frame.
    /// </summary>
    void LateUpdate()
    {
        UpdateLighting();
    }

    void CreateGradient()
    {
        dayGradient = new Gradient();
        // Evaluated a quarter cycle ahead of the calendar's progress, so white meets the noon sun
        // and the dark keys the deepest night. The equal dark keys at 0 and 1 let the cycle wrap
        // without a color jump.
        dayGradient.SetKeys(
            new[]
            {
                new GradientColorKey(new Color(0.03f, 0.03f, 0.08f), 0.00f),
                new GradientColorKey(new Color(0.90f, 0.40f, 0.20f), 0.23f),
                new GradientColorKey(Color.white, 0.50f),
                new GradientColorKey(new Color(0.9f, 0.3f, 0.2f), 0.77f),
                new GradientColorKey(new Color(0.03f, 0.03f, 0.08f), 1.00f)
            },
            new[]
            {
                new GradientAlphaKey(1, 0),
                new GradientAlphaKey(1, 1)
            });
    }

    void CreateAtmosphere()
    {
        atmosphereTex = new Texture2D(AtmosRes, AtmosRes, TextureFormat.RGBA32, false) { wrapMode = TextureWrapMode.Clamp };

        Color[] cols = new Color[AtmosRes * AtmosRes];
        Vector2 center = Vector2.one * AtmosRes * 0.5f;
        float maxDist = AtmosRes * 0.45f;

        for (int y = 0; y < AtmosRes; y++)
        {
            for (int x = 0; x < AtmosRes; x++)
            {
                float dist = Vector2.Distance(new Vector2(x, y), center);
                // Exponential falloff: alpha is 0.4 at the center and about 0.4*e^-3 ≈ 0.02 at 115
                // px. The glow has faded well before the texture edge.
                float f = Mathf.Exp(-(dist / maxDist) * 3.0f);
                cols[y * AtmosRes + x] = new Color(0.4f, 0.6f, 1f, f * 0.4f);
            }
        }

        atmosphereTex.SetPixels(cols);
        atmosphereTex.Apply();

        GameObject g = new GameObject("Atmosphere");
        atmosphere = g.AddComponent<SpriteRenderer>();
        atmosphere.sprite = Sprite.Create(atmosphereTex, new Rect(0, 0, AtmosRes, AtmosRes), Vector2.one * 0.5f, 100f);
        atmosphere.sortingOrder = -50;
    }

    void CreateSun()
    {
        sunTex = new Texture2D(SunRes, SunRes, TextureFormat.RGBA32, false);

        Color[] cols = new Color[SunRes * SunRes];
        Vector2 center = Vector2.one * SunRes * 0.5f;
        float maxDist = SunRes * 0.45f;

        for (int y = 0; y < SunRes; y++)
        {
            for (int x = 0; x < SunRes; x++)
            {
                float dist = Vector2.Distance(new Vector2(x, y), center);
                // Linear falloff that reaches zero at 0.45*SunRes (about 57 px). This leaves a
                // transparent border, so the disc never meets the square edge.
                float f = dist / maxDist;
                float a = Mathf.Clamp01(1f - f);
                cols[y * SunRes + x] = new Color(1f, 0.9f, 0.6f, a);
            }
        }

        sunTex.SetPixels(cols);
        sunTex.Apply();

        GameObject g = new GameObject("Sun");
        sunDisk = g.AddComponent<SpriteRenderer>();
        sunDisk.sprite = Sprite.Create(sunTex, new Rect(0, 0, SunRes, SunRes), Vector2.one * 0.5f, 100f);
        sunDisk.sortingOrder = -100;
    }

    void UpdateLighting()
    {
        float c = Calenda.GetGlobalCycleProgress();
        // One full cycle maps to 2π. At c = 0.25, sinR = 1 and the sun sits at (0, 6). From 0.5 to
        // 1, sinR <= 0, so intensity is 0.
        float r = c * Mathf.PI * 2f;

        float sinR = Mathf.Sin(r);
        float cosR = Mathf.Cos(r);

        // A z of -0.5 tilts the direction toward the viewer. Length before normalizing is always
        // about 1.118.
        lightDir = new Vector3(cosR, sinR, -0.5f).normalized;
        intensity = Mathf.Max(0f, sinR);

        Color baseColor = dayGradient.Evaluate(Mathf.Repeat(c + 0.25f, 1f));
        RenderSettings.ambientLight = baseColor;

        // Elliptical path 20 units wide and 12 high, centered on the world origin rather than the
        // camera.
        sunDisk.transform.position = new Vector3(cosR * 10f, sinR * 6f, -5f);
        sunDisk.color = Color.Lerp(Color.clear, Color.white, intensity);
        atmosphere.color = baseColor;

        if (farPlanet != null)
        {
            // The factor runs from 0.5 at zero intensity to 1 at peak.
            farPlanet.color = baseColor * (0.5f + intensity * 0.5f);
        }
    }
}
