using UnityEngine;
using TMPro;

/// <summary>
/// Randomizes splash text from a list of options with a juicy scale animation.
/// Attach this script to a GameObject containing a TextMeshProUGUI component.
/// </summary>
public class SplashText : MonoBehaviour
{
    public TextMeshProUGUI textElement;

    public string[] splashTexts;

    public float animationSpeed = 2f;
    public float scaleAmount = 0.1f;

    private Vector3 baseScale;

    void Start()
    {
        // Captured once, so the pulse oscillates around the scale set in the inspector.
        baseScale = textElement.transform.localScale;
        SetRandomText();
    }

    void Update()
    {
        AnimateText();
    }

    void SetRandomText()
    {
        // An empty or missing list keeps whatever text the element already shows.
        if (splashTexts == null || splashTexts.Length == 0)
        {
            return;
        }

        int randomIndex = Random.Range(0, splashTexts.Length);
        textElement.text = splashTexts[randomIndex];
    }

    void AnimateText()
    {
        // Sine wave for smooth in/out scaling
        float scaleChange = 1f + Mathf.Sin(Time.time * animationSpeed) * scaleAmount;
        textElement.transform.localScale = baseScale * scaleChange;
    }
}
