/*
 * Plays a short typed-text intro. Each key press, accepted only while no text is being typed,
 * advances through two more messages and then a full-screen white flash, after which the
 * configured scene loads. Both coroutines set isTyping, which gates input in Update.
 */
using System.Collections;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class IntroSequence : MonoBehaviour
{
    public TMP_Text textDisplay;
    public float typeSpeed = 0.035f;

    /// <summary>
    /// Scene loaded by FinalSequence once the flash has held for two seconds.
    /// </summary>
    public string nextSceneName = "fuckice";

    /// <summary>
    /// 0 shows the opening prompt; each accepted key press increments it.
    /// </summary>
    int stage = 0;
    bool isTyping;

    Image flashImage;

    void Start()
    {
        CreateFlashUI();
        StartCoroutine(TypeText("PRESS ANY BUTTON TO BEGIN", Color.white));
    }

    void Update()
    {
        if (Input.anyKeyDown && !isTyping)
            AdvanceStage();
    }

    void AdvanceStage()
    {
        stage++;

        // Stage 3 starts the flash, which leaves isTyping true, so no later stage is ever reached.
        switch (stage)
        {
            case 1:
                StartCoroutine(TypeText("RECORDS DELETED, CONTACT WITH BACKUP LOST", Color.red));
                break;

            case 2:
                StartCoroutine(TypeText("EMERGENCY SIMULATION INITIALIZING...", Color.red));
                break;

            case 3:
                StartCoroutine(FinalSequence());
                break;
        }
    }

    IEnumerator TypeText(string message, Color color)
    {
        isTyping = true;
        // The text is rebuilt one character per wait: 40 characters at 0.035 s each take about 1.4
        // s.
        textDisplay.text = "";
        textDisplay.color = color;

        foreach (char c in message)
        {
            textDisplay.text += c;
            yield return new WaitForSeconds(typeSpeed);
        }

        isTyping = false;
    }

    void CreateFlashUI()
    {
        GameObject canvasObj = new GameObject("FlashCanvas");
        Canvas canvas = canvasObj.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // The high sorting order draws this overlay above canvases with lower orders.
        canvas.sortingOrder = 9999;

        canvasObj.AddComponent<CanvasScaler>();
        canvasObj.AddComponent<GraphicRaycaster>();

        GameObject imgObj = new GameObject("FlashImage");
        imgObj.transform.SetParent(canvasObj.transform);

        flashImage = imgObj.AddComponent<Image>();
        // Starts fully transparent, so the overlay is invisible until FinalSequence runs.
        flashImage.color = new Color(1, 1, 1, 0);

        RectTransform rect = flashImage.rectTransform;
        // Anchors spanning 0 to 1 with zero offsets stretch the image across the whole screen.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
    }

    IEnumerator FinalSequence()
    {
        isTyping = true;

        float t = 0f;
        float flashInDuration = 0.25f;

        while (t < flashInDuration)
        {
            t += Time.deltaTime;

            // ease-out curve for white flash
            float alpha = Mathf.Pow(t / flashInDuration, 0.4f);

            flashImage.color = new Color(1, 1, 1, alpha);
            yield return null;
        }

        // The last loop step can overshoot, so this pins the final colour to opaque white.
        flashImage.color = Color.white;

        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(nextSceneName);
    }
}
