/*
 * Bottom panel that names the active godpower, sliding up into view when one is active and down
 * out of view otherwise. Refresh reads GodpowersManager's active godpower to decide visibility and
 * whether the brush button shows. Close clears that godpower and refreshes, and the brush button
 * opens the "brushes" window.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class GodPowerUI : MonoBehaviour
{
    public static GodPowerUI Instance;

    [Header("UI")]
    public RectTransform panel;
    public TMP_Text nameText;
    public Button closeButton;
    public Button brushButton;

    [Header("Animation")]
    public float slideSpeed = 10f;

    private Vector2 shownPos;
    private Vector2 hiddenPos;
    private bool isVisible;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // The panel's editor position is the shown position and hidden is one canvas height lower.
        // E.g. shown y 0 on a 1080-high canvas gives hidden y -1080.
        shownPos = panel.anchoredPosition;

        float height =
            GetComponentInParent<Canvas>()
            .GetComponent<RectTransform>()
            .rect.height;

        hiddenPos = shownPos - new Vector2(0, height);

        panel.anchoredPosition = hiddenPos;

        isVisible = false;

        closeButton.onClick.AddListener(Close);
        brushButton.onClick.AddListener(OnBrushClicked);
    }

    void Update()
    {
        Vector2 target = isVisible ? shownPos : hiddenPos;
        // Eases toward the target every frame, so Refresh only has to change isVisible to start a
        // slide.
        panel.anchoredPosition = Vector2.Lerp(panel.anchoredPosition, target, Time.deltaTime * slideSpeed);
    }

    public void Refresh()
    {
        var gp = GodpowersManager.Instance._activeGodpower;

        if (gp == null)
        {
            isVisible = false;
            return;
        }

        isVisible = true;
        nameText.text = gp.name;

        // hides the brush button if the godpower does not have a brush
        brushButton.gameObject.SetActive(gp.isBrushBased);
    }

    public void Close()
    {
        GodpowersManager.Instance._activeGodpower = null;
        Refresh();
    }

    void OnBrushClicked()
    {
        Windows.Instance.Show("brushes");
    }
}
