/*
 * Drives an intro screen on a RawImage that stays black until a key is pressed. It then fades to
 * white, swaps two sets of objects while fully white, and fades into a rainbow vortex. The vortex
 * texture is fully recomputed every frame once the intro starts.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class IntroSequenceBackground : MonoBehaviour
{
    /// <summary>
    /// Objects turned off, then on, only once the screen is fully white, so the swap is hidden.
    /// </summary>
    [SerializeField] private GameObject[] shitToDisable;
    [SerializeField] private GameObject[] shitToEnable;
    /// <summary>
    /// Alpha change per second; 2 means about 0.5 s to reach white, and 0.5 means about 2 s to fade
    /// out.
    /// </summary>
    [SerializeField] private float whiteFadeInSpeed = 2f;
    [SerializeField] private float whiteFadeOutSpeed = 0.5f;

    private RawImage displayImage;
    private Texture2D vortexTexture;

    private bool hasStarted = false;
    private float whiteAlpha = 0f;
    private float vortexTimer = 0f;
    private float vortexVisibility = 0f;

    private void Start()
    {
        displayImage = GetComponent<RawImage>();
        displayImage.color = Color.black;

        // A 128x128 texture drawn on the CPU, set to Repeat wrapping and bilinear filtering, and
        // filled with black so nothing shows before the first key press.
        vortexTexture = new Texture2D(128, 128);
        vortexTexture.wrapMode = TextureWrapMode.Repeat;
        vortexTexture.filterMode = FilterMode.Bilinear;
        displayImage.texture = vortexTexture;

        var black = new Color[128 * 128];
        for (int i = 0; i < black.Length; i++) black[i] = Color.black;
        vortexTexture.SetPixels(black);
        vortexTexture.Apply();
    }

    private void Update()
    {
        // hasStarted ensures the coroutine starts only once, on the first key press.
        if (!hasStarted && Input.anyKeyDown)
        {
            hasStarted = true;
            StartCoroutine(RunIntroSequence());
        }

        if (hasStarted)
        {
            UpdateVortexEffect();
        }
    }

    private IEnumerator RunIntroSequence()
    {
        // Alpha can overshoot past 1 on the final frame, so it is set to exactly 1 and white
        // afterwards.
        while (whiteAlpha < 1f)
        {
            whiteAlpha += Time.deltaTime * whiteFadeInSpeed;
            displayImage.color = Color.Lerp(Color.black, Color.white, whiteAlpha);
            yield return null;
        }

        displayImage.color = Color.white;
        whiteAlpha = 1f;

        foreach (var go in shitToDisable)
        {
            if (go != null) go.SetActive(false);
        }

        foreach (var go in shitToEnable)
        {
            if (go != null) go.SetActive(true);
        }

        // vortexVisibility rises as the white alpha falls; for example, alpha 0.3 gives visibility
        // 0.7.
        while (whiteAlpha > 0f)
        {
            whiteAlpha -= Time.deltaTime * whiteFadeOutSpeed;
            vortexVisibility = 1f - whiteAlpha;
            yield return null;
        }

        vortexVisibility = 1f;
        whiteAlpha = 0f;
    }

    /// <summary>
    /// Rebuilds every pixel from the time, the polar angle and the distance from the centre, then
    /// uploads the texture.
    /// </summary>
    private void UpdateVortexEffect()
    {
        vortexTimer += Time.deltaTime * 0.8f;
        int size = vortexTexture.width;
        Color[] colors = new Color[size * size];

        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                // Maps pixel indices to the range -1 to 1, so the texture centre is (0,0).
                float nx = 2f * x / size - 1f;
                float ny = 2f * y / size - 1f;

                // Divides by 2π so the angle is measured in turns, from -0.5 to 0.5.
                float angle = Mathf.Atan2(ny, nx) / (2 * Mathf.PI);
                float dist = Mathf.Sqrt(nx * nx + ny * ny);

                // The twist grows toward the centre: at distance 0 it adds 0.5/0.05 = 10 turns,
                // and at distance 1 it adds about 0.476. The 0.05 prevents division by zero.
                float adjustedAngle = angle + 0.5f / (dist + 0.05f) + vortexTimer;
                // Brightness is 0 at the centre and reaches full at distance 2/3 or more, so the
                // middle stays dark.
                float brightness = Mathf.SmoothStep(0f, 1f, dist * 1.5f);
                // The C# % operator keeps the sign of negative values, so Abs keeps the hue
                // between 0 and 1.
                Color rainbow = Color.HSVToRGB(Mathf.Abs(adjustedAngle % 1f), 0.7f, brightness);

                if (!hasStarted)
                {
                    colors[y * size + x] = Color.black;
                }
                else
                {
                    colors[y * size + x] = Color.Lerp(Color.white, rainbow, vortexVisibility);
                }
            }
        }

        vortexTexture.SetPixels(colors);
        vortexTexture.Apply();
    }
}
