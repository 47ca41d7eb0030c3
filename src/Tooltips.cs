/*
 * Shows a single floating tooltip panel that follows the mouse while visible. ShowTooltip fills in
 * the title and description and remembers which object asked. For special tooltips it shrinks the
 * panel to 70% of its default size, and it restores that size for the next ordinary one.
 * HideTooltip hides the panel only when called for that object or with no object, and a second
 * instance destroys itself in Awake.
 */
using UnityEngine;
using TMPro;

public class Tooltips : MonoBehaviour
{
    public static Tooltips Instance { get; private set; }

    [Header("References")]
    public Canvas tooltipCanvas;
    public RectTransform tooltipPanel;
    public TMP_Text titleText;
    public TMP_Text descriptionText;

    [Header("Settings")]
    public Vector2 offset = new Vector2(15f, -15f);

    private GameObject currentTarget;
    private Vector2 defaultSize;
    private bool lastWasSpecial;

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        tooltipCanvas.gameObject.SetActive(false);

        // set pivot
        tooltipPanel.pivot = new Vector2(0, 1);
        // The editor size is kept as the base that special tooltips scale from and ordinary ones
        // return to.
        defaultSize = tooltipPanel.sizeDelta;
    }

    void Update()
    {
        if (!tooltipCanvas.gameObject.activeSelf)
            return;

        // Converts the mouse position into the canvas's local space. Overlay canvases need no
        // camera, and other canvases use their world camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            tooltipCanvas.transform as RectTransform,
            Input.mousePosition,
            tooltipCanvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : tooltipCanvas.worldCamera,
            out Vector2 pos
        );

        tooltipPanel.localPosition = pos + offset;
    }

    public void ShowTooltip(string title, string description, bool isSpecial, GameObject target = null)
    {
        if (lastWasSpecial && !isSpecial)
        {
            tooltipPanel.sizeDelta = defaultSize;
        }

        if (tooltipCanvas == null)
        {
            return;
        }

        lastWasSpecial = isSpecial;
        currentTarget = target;

        if (isSpecial)
        {
            // E.g. a 300 by 120 default becomes 210 by 84.
            tooltipPanel.sizeDelta = new Vector2(defaultSize.x * 0.7f, defaultSize.y * 0.7f);
        }

        tooltipCanvas.gameObject.SetActive(true);
        titleText.text = title;
        descriptionText.text = description;
    }

    public void HideTooltip(GameObject target = null)
    {
        if (tooltipCanvas == null)
        {
            return;
        }

        // A hide from any object other than the one currently shown is ignored, so leaving one
        // element late does not hide another element's tooltip.
        if (target != null && target != currentTarget)
        {
            return;
        }

        tooltipCanvas.gameObject.SetActive(false);
        currentTarget = null;
    }
}
