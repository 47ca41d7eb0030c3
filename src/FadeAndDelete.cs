/*
 * Fades the sprite's alpha in a straight line from its starting value to zero over fadeTime, then
 * destroys the object. Without a SpriteRenderer it only waits and then destroys.
 */
using UnityEngine;

/// <summary>
/// Fades the object's sprite to transparent over fadeTime seconds, then destroys the object.
/// </summary>
public class FadeAndDelete : MonoBehaviour
{
    public float fadeTime = 1f;

    private SpriteRenderer spriteRenderer;
    private float startAlpha = 1f;
    private float elapsed;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
            startAlpha = spriteRenderer.color.a;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        // With fadeTime 1 and 0.25 s elapsed, t is 0.25 and alpha is 0.75 of the start. A fadeTime
        // of zero or less destroys the object on the first Update.
        float t = fadeTime > 0f ? Mathf.Clamp01(elapsed / fadeTime) : 1f;

        if (spriteRenderer != null)
        {
            Color c = spriteRenderer.color;
            c.a = Mathf.Lerp(startAlpha, 0f, t);
            spriteRenderer.color = c;
        }

        if (t >= 1f)
            Destroy(gameObject);
    }
}
