/*
 * Builds a tabbed side panel from data. Each TabArtifact gets a hidden content container and a
 * header button, then each ButtonArtifact gets a button placed in the grid of the container whose
 * name matches its tabId. The content panel slides horizontally between a closed x, its starting
 * position, and an open x scaled to screen width, and Update eases toward whichever one the open
 * flag selects. Opening a tab shows only its container and pops its buttons in one by one.
 * LoadTabs has to run before LoadButtons, because buttons find their tab by the container name
 * LoadTabs assigns.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tabs : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject tabContainerPrefab;
    public GameObject tabButtonPrefab;
    public Button buttonPrefab;

    [Header("References")]
    public Transform tabButtonPanel;
    public RectTransform tabContentRoot;

    [Header("Slide Settings")]
    public RectTransform tabContentPanel;
    public float slideSpeed = 10f;

    /// <summary>
    /// Overwritten in Start whenever tabContentPanel is set.
    /// </summary>
    public float openX = -500f;
    private float closedX;

    private int _currentTabIndex;
    private bool _isOpen;

    private List<Transform> _tabContainers = new List<Transform>();

    private Coroutine _currentAnimation;

    void Start()
    {
        if (tabContentPanel != null)
        {
            // The panel's starting x counts as the closed position.
            closedX = tabContentPanel.localPosition.x;

            float designWidth = 1920f;
            float referenceX = -500f;

            // Screen width is converted into canvas units so it can be compared with the 1920
            // design width. E.g. 1920 px at scale factor 2 gives 960 units.
            float canvasWidth = Screen.width;

            Canvas rootCanvas = tabContentPanel.GetComponentInParent<Canvas>();
            if (rootCanvas != null && rootCanvas.renderMode != RenderMode.WorldSpace)
            {
                canvasWidth /= rootCanvas.scaleFactor;
            }

            float scale = canvasWidth / designWidth;

            // The open x scales with width, so 960 units gives a scale of 0.5 and an openX of
            // -250.
            openX = referenceX * scale;

            float panelWidth = tabContentPanel.rect.width;
            // Clamps so the panel never slides more than its own width past the closed x. E.g.
            // closedX 0 and width 200 limit openX to -200.
            float limitX = closedX - panelWidth;

            if (openX < limitX)
            {
                openX = limitX;
            }
        }

        LoadTabs();
        LoadButtons();

        // The first tab opens at start when any tabs exist.
        if (_tabContainers.Count > 0)
            OpenTab(0);
    }

    void Update()
    {
        if (tabContentPanel == null) return;

        float targetX = _isOpen ? openX : closedX;

        Vector3 pos = tabContentPanel.localPosition;
        pos.x = Mathf.Lerp(pos.x, targetX, Time.deltaTime * slideSpeed);
        tabContentPanel.localPosition = pos;
    }

    void LoadTabs()
    {
        if (ArtifactManager.Instance == null) return;

        var tabs = ArtifactManager.Instance.GetAll<TabArtifact>();

        foreach (var t in tabs)
        {
            var container = Instantiate(tabContainerPrefab, tabContentRoot);
            // LoadButtons matches b.tabId against this name.
            container.name = t.id + "Container";
            container.SetActive(false);

            _tabContainers.Add(container.transform);

            var btnObj = Instantiate(
                tabButtonPrefab,
                tabButtonPanel
            );

            btnObj.name = t.id + "Button";

            var tabButton = btnObj.GetComponentInChildren<Button>();
            if (tabButton != null)
            {
                var iconChild = tabButton.GetComponentInChildren<Image>();
                var actualButton = tabButton.GetComponentInChildren<Button>();

                if (iconChild != null)
                {
                    if (t.icon != null)
                        iconChild.sprite = t.icon;

                    if (actualButton != null)
                    {
                        // Each tab captures its own index, equal to its position in
                        // _tabContainers, so each lambda opens its own tab.
                        int index = _tabContainers.Count - 1;
                        actualButton.onClick.AddListener(() =>
                        {
                            // Clicking the button of the tab that is already open closes the
                            // panel, and any other click opens that tab.
                            if (_currentTabIndex == index && _isOpen)
                            {
                                CloseTab();
                            }
                            else
                            {
                                OpenTab(index);
                            }
                        });
                    }
                }

                var tip = tabButton.GetComponent<TooltipTarget>();
                if (tip != null)
                {
                    tip.title = t.name;
                    tip.description = t.description;
                }
            }
        }
    }

    void LoadButtons()
    {
        if (ArtifactManager.Instance == null) return;

        var buttons = ArtifactManager.Instance.GetAll<ButtonArtifact>();

        foreach (var b in buttons)
        {
            // Matches by container name. Buttons whose tabId has no container, or whose container
            // lacks a Panel/Panel child, are skipped.
            var tab = _tabContainers.Find(t =>
                t.name == b.tabId + "Container"
            );

            if (tab == null) continue;


            var grid = tab.Find("Panel/Panel");
            if (grid == null) continue;

            var btnObj = Instantiate(
                buttonPrefab,
                grid
            );

            btnObj.name = b.id;

            var icon = btnObj.transform.Find("Image");
            if (icon != null)
            {
                var iconInner = icon.Find("Icon");

                if (iconInner != null)
                {
                    var image = iconInner.GetComponent<Image>();

                    if (image != null && b.icon != null)
                        image.sprite = b.icon;
                }
            }

                var tip = btnObj.GetComponent<TooltipTarget>();
                if (tip != null)
                {
                    tip.title = b.name;
                    tip.description = b.description;
                }

            // Copies the artifact's type, godpower id and callback onto the button's CoolButton,
            // which acts on them when clicked.
            var coolBtn = btnObj.GetComponent<CoolButton>();
            if (coolBtn != null)
            {
                coolBtn.type = b.type;
                coolBtn.godpowerId = b.godpowerId;
                coolBtn.onClickAction = b.onClick;
            }
        }
    }
    

    /// <summary>
    /// Out-of-range indices are ignored. Only the chosen container stays active, and setting the
    /// open flag makes Update slide the panel out.
    /// </summary>
    public void OpenTab(int index)
    {
        if (_tabContainers.Count == 0) return;
        if (index < 0 || index >= _tabContainers.Count) return;

        for (int i = 0; i < _tabContainers.Count; i++)
            _tabContainers[i].gameObject.SetActive(i == index);

        _currentTabIndex = index;
        _isOpen = true;

        // Stops the previous stagger so two tabs' pop sequences do not interleave. Pops that have
        // already started keep running to the end.
        if (_currentAnimation != null) 
        StopCoroutine(_currentAnimation);
        _currentAnimation = StartCoroutine(AnimateButtonsInGrid(_tabContainers[index]));
    }

    /// <summary>
    /// Only clears the flag. Update slides the panel back, and the active container stays as it is.
    /// </summary>
    public void CloseTab()
    {
        _isOpen = false;
    }

    public void NextTab()
    {
        // Wraps around, so with 3 tabs the next tab after 2 is 0.
        int next = (_currentTabIndex + 1) % _tabContainers.Count;
        OpenTab(next);
    }

    public void PreviousTab()
    {
        // Adding the count first keeps the operand non-negative, so with 3 tabs the tab before 0
        // is 2 rather than -1.
        int prev = (_currentTabIndex - 1 + _tabContainers.Count) % _tabContainers.Count;
        OpenTab(prev);
    }

    public int GetCurrentTabIndex()
    {
        return _currentTabIndex;
    }

    private System.Collections.IEnumerator AnimateButtonsInGrid(Transform tabContainer)
    {
        var gridPanel = tabContainer.Find("Panel/Panel");
        if (gridPanel == null) yield break;

        // Every button is scaled to zero before any pop starts, so none shows at full size while
        // waiting its turn.
        foreach (Transform child in gridPanel)
            child.localScale = Vector3.zero;

        float staggerDelay = 0.035f;
        float popDuration = 0.25f;

        // Each button starts its pop 0.035 s after the previous one, so with 10 buttons the last
        // starts about 0.315 s after the first.
        foreach (Transform child in gridPanel)
        {
            StartCoroutine(ScaleUpPop(child, popDuration));
            yield return new WaitForSeconds(staggerDelay);
        }
    }

    private System.Collections.IEnumerator ScaleUpPop(Transform target, float duration)
    {
        float t = 0f;
        while (t < duration)
        {
            // Stops if the button is destroyed during the animation.
            if (target == null) yield break;

            t += Time.deltaTime;
            float pct = t / duration;

            // Overshoot easing
            float s = 1.70158f;
            float postFix = pct - 1f;
            // Back-out easing gives 0 at pct 0 and 1 at pct 1, and rises above 1 in between (about
            // 1.046 at pct 0.8), so the button overshoots before settling.
            float easedPct = postFix * postFix * ((s + 1) * postFix + s) + 1;

            // LerpUnclamped lets the scale go past one during the overshoot.
            target.localScale = Vector3.LerpUnclamped(Vector3.zero, Vector3.one, easedPct);
            yield return null;
        }

        // Ends exactly at full scale, since t on the last frame can pass the duration.
        if (target != null)
            target.localScale = Vector3.one;
    }
}
