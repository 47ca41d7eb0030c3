using System.Collections;
using UnityEngine;

/// <summary>
/// Shake and fall-over effects for trees.
/// The shake runs as a coroutine instead of in Update().
/// </summary>
public class TreeBALLS : MonoBehaviour
{
    private Coroutine _shakeCoroutine;
    private Vector3 _originalPos;

    public void Shake()
    {
        // Coroutines cannot start on an inactive object, hence the early return.
        if (!gameObject.activeInHierarchy) return;
        // Only one shake runs at a time; a stopped one puts the tree back first.
        if (_shakeCoroutine != null) { StopCoroutine(_shakeCoroutine); transform.position = _originalPos; }
        _shakeCoroutine = StartCoroutine(ShakeCoroutine());
    }

    IEnumerator ShakeCoroutine()
    {
        Vector3 originalPos = _originalPos = transform.position;
        float duration = 0.3f;
        float timer = 0;

        while (timer < duration)
        {
            float x = Random.Range(-0.1f, 0.1f);
            float y = Random.Range(-0.05f, 0.05f);
            transform.position = originalPos + new Vector3(x, y, 0);
            timer += Time.deltaTime; // Per-frame timing is fine for simple visuals
            yield return null;
        }

        transform.position = originalPos;
    }

    public void FallOver()
    {
        if (!gameObject.activeInHierarchy) return;
        // Gravity plus a random spin of up to 200 degrees per second makes the tree tumble.
        // FadeAndDelete then gets 3 seconds.
        Rigidbody2D rb = gameObject.AddComponent<Rigidbody2D>();
        rb.gravityScale = 1;
        rb.angularVelocity = Random.Range(-200f, 200f);
        gameObject.AddComponent<FadeAndDelete>().fadeTime = 3f;
    }
}
