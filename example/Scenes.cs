using System.Collections.Generic;
using System.Reflection;
using EngineHost;
using MapGen;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// The scenes the scripts load, built as the engine would load them: every object of the scene is
/// created and its fields wired first, then the root objects wake in order (Awake, OnEnable), and
/// Start runs before the first frame's Update.
/// </summary>
public static class Scenes
{
    static readonly List<GameObject> roots = new List<GameObject>();

    public static void Register()
    {
        Host.RegisterScene("Intro", Intro);
        Host.RegisterScene("fuckice", Menu);
        Host.RegisterScene("World", World);
    }

    /// <summary>
    /// Init, and the intro canvas: the typed text over a background that fades and draws its vortex.
    /// </summary>
    public static void Intro()
    {
        Root("Init").AddComponent<Init>();

        GameObject canvas = Canvas("IntroCanvas");
        var background = Add<IntroSequenceBackground>("Background", canvas.transform);
        GameObject blackout = Add<Image>("Blackout", canvas.transform).gameObject;
        blackout.GetComponent<Image>().color = Color.black;
        GameObject glow = Add<Image>("Glow", canvas.transform).gameObject;
        glow.SetActive(false);
        Set(background, "shitToDisable", new[] { blackout });
        Set(background, "shitToEnable", new[] { glow });

        canvas.AddComponent<IntroSequence>().textDisplay = Add<TextMeshProUGUI>("IntroText", canvas.transform);
        WakeRoots();
    }

    /// <summary>
    /// The main menu: Play and Quit, a splash line, and the starfield camera.
    /// </summary>
    public static void Menu()
    {
        GameObject cam = Root("Main Camera");
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>().orthographic = true;
        cam.AddComponent<Spacey>();

        GameObject canvas = Canvas("MenuCanvas");
        var menu = canvas.AddComponent<Menu>();
        var splash = Add<SplashText>("Splash", canvas.transform);
        splash.textElement = splash.gameObject.AddComponent<TextMeshProUGUI>();
        splash.splashTexts = new[]
        {
            "Now with sheep!",
            "Peanuts are sex demons.",
            "Beware of Blobzilla.",
            "Press F12 for the debug menu."
        };
        Button("Play", canvas.transform, menu.Play, "Play");
        Button("Quit", canvas.transform, menu.Quit, "Quit");
        WakeRoots();
    }

    /// <summary>
    /// The world: managers, map, nation grid, main camera, and the game's UI.
    /// </summary>
    public static void World()
    {
        Root("Globals").AddComponent<Globals>().gameState = GameState.Active;
        Root("ArtifactManager").AddComponent<ArtifactManager>();
        Root("Calenda").AddComponent<Calenda>();

        // The camera wakes before the managers that keep Camera.main from their Awake.
        GameObject cam = Root("Main Camera");
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(64f, 64f, -400.9336f);
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 20f;
        cam.AddComponent<Playa>();
        cam.AddComponent<LightEngine>();
        cam.AddComponent<LightOverlay>().cam = camera;
        cam.AddComponent<RenderModeSystem>();

        Root("SpeciesManager").AddComponent<SpeciesManager>();
        Root("ActorManager").AddComponent<ActorManager>();
        Root("TreeManager").AddComponent<TreeManager>();
        GameObject buildings = Root("BuildingManager");
        buildings.AddComponent<BuildingManager>().balls = Child("Buildings", buildings.transform).transform;
        Root("ResourceDropManager").AddComponent<ResourceDropManager>();
        Root("NationManager").AddComponent<NationManager>();

        GameObject map = Root("MapBox");
        map.AddComponent<Grid>();
        var box = map.AddComponent<MapBox>();
        box.tilemap = Add<Tilemap>("Tilemap", map.transform);
        box.farPlanetSprite = Add<SpriteRenderer>("FarPlanet", map.transform);

        // One nation cell covers 16 x 16 map cells.
        GameObject nationGrid = Root("NationGrid");
        nationGrid.AddComponent<Grid>().cellSize = new Vector3(16f, 16f, 0f);
        nationGrid.AddComponent<NationGrid>().nationTilemap = Add<Tilemap>("NationTilemap", nationGrid.transform);

        var godpowers = Root("GodpowersManager").AddComponent<GodpowersManager>();
        Root("EventSystem").AddComponent<EventSystem>();

        GameObject canvas = Canvas("Canvas");
        Tabs tabs = BuildTabs(canvas.transform);
        BuildGodPowerUI(canvas.transform);
        BuildTooltips(canvas.transform);
        BuildCalendaUI(canvas.transform);
        BuildQuickMenu(canvas.transform);
        var nationUI = Add<NationUI>("NationUI", canvas.transform);
        nationUI.canvas = canvas.GetComponent<Canvas>();
        GameObject plate = Prefab("NationNameplate");
        nationUI.nameplatePrefab = plate.AddComponent<NationNameplate>();
        nationUI.nameplatePrefab.nameText = Add<TextMeshProUGUI>("NameplateText", plate.transform);

        BuildWindows(tabs, godpowers);
        Root("DebugMenu").AddComponent<DebugMenu>();
        Root("Discord").AddComponent<Discord>();
        WakeRoots();
    }

    /// <summary>
    /// Tabs and its three prefabs: a container with its Panel/Panel grid, a tab button, a button.
    /// The tabs stand at the screen's right edge: the content panel waits off-screen and slides in
    /// by openX, under the row of tab buttons.
    /// </summary>
    static Tabs BuildTabs(Transform canvas)
    {
        var tabs = Add<Tabs>("Tabs", canvas);
        tabs.transform.localPosition = new Vector3(1210f, 0f, 0f);
        tabs.tabButtonPanel = Child("TabButtons", tabs.transform).transform;
        tabs.tabButtonPanel.localPosition = new Vector3(-500f, 380f, 0f);
        tabs.tabContentPanel = Add<Image>("TabContent", tabs.transform).rectTransform;
        tabs.tabContentPanel.sizeDelta = new Vector2(500f, 600f);
        tabs.tabContentRoot = Add<RectTransform>("TabContentRoot", tabs.tabContentPanel);
        Button("previousTabButton", tabs.transform, tabs.PreviousTab).transform.localPosition = new Vector3(-650f, 380f, 0f);
        Button("nextTabButton", tabs.transform, tabs.NextTab).transform.localPosition = new Vector3(-350f, 380f, 0f);

        GameObject container = Prefab("TabContainer");
        container.AddComponent<RectTransform>();
        Add<Image>("Panel", Add<Image>("Panel", container.transform).transform);
        tabs.tabContainerPrefab = container;

        GameObject tabButton = Prefab("TabButton");
        tabButton.AddComponent<Image>();
        tabButton.AddComponent<Button>();
        tabButton.AddComponent<TooltipTarget>();
        tabs.tabButtonPrefab = tabButton;

        GameObject button = Prefab("Button");
        tabs.buttonPrefab = button.AddComponent<Button>();
        button.AddComponent<CoolButton>();
        button.AddComponent<TooltipTarget>();
        Add<Image>("Icon", Add<Image>("Image", button.transform).transform);
        return tabs;
    }

    /// <summary>
    /// The god power panel at the bottom of the screen.
    /// </summary>
    static void BuildGodPowerUI(Transform canvas)
    {
        var ui = Add<GodPowerUI>("GodPowerUI", canvas);
        ui.transform.localPosition = new Vector3(0f, -480f, 0f);
        ui.panel = Add<Image>("GodPowerPanel", ui.transform).rectTransform;
        ui.nameText = Add<TextMeshProUGUI>("GodPowerName", ui.panel);
        ui.closeButton = Button("godPowerCloseButton", ui.panel, null);
        ui.brushButton = Button("godPowerBrushButton", ui.panel, null);
    }

    static void BuildTooltips(Transform canvas)
    {
        var tooltips = Add<Tooltips>("Tooltips", canvas);
        tooltips.tooltipCanvas = Add<Canvas>("TooltipCanvas", tooltips.transform);
        tooltips.tooltipPanel = Add<Image>("TooltipPanel", tooltips.tooltipCanvas.transform).rectTransform;
        tooltips.titleText = Add<TextMeshProUGUI>("TooltipTitle", tooltips.tooltipPanel);
        tooltips.descriptionText = Add<TextMeshProUGUI>("TooltipDescription", tooltips.tooltipPanel);
        // The texts fill the panel, which Tooltips keeps beside the pointer, not under it.
        foreach (TMP_Text text in new[] { tooltips.titleText, tooltips.descriptionText })
        {
            text.rectTransform.anchorMin = Vector2.zero;
            text.rectTransform.anchorMax = Vector2.one;
            text.rectTransform.sizeDelta = Vector2.zero;
        }
    }

    /// <summary>
    /// The day bar and the date at the top of the screen.
    /// </summary>
    static void BuildCalendaUI(Transform canvas)
    {
        var ui = Add<CalendaUI>("CalendaUI", canvas);
        ui.transform.localPosition = new Vector3(0f, 480f, 0f);
        Image fill = Add<Image>("DayBarFill", Add<Image>("DayBar", ui.transform).transform);
        fill.rectTransform.sizeDelta = new Vector2(200f, 20f);
        Set(ui, "dayBarFill", fill);
        Set(ui, "dateText", Add<TextMeshProUGUI>("DateText", ui.transform));
    }

    /// <summary>
    /// The quick menu in the lower left corner, shown while an actor is selected.
    /// </summary>
    static void BuildQuickMenu(Transform canvas)
    {
        var menu = Add<ActorQuickMenu>("ActorQuickMenu", canvas);
        menu.transform.localPosition = new Vector3(-760f, -340f, 0f);
        menu.mainVisualPanel = Add<Image>("QuickMenuPanel", menu.transform).gameObject;
        Transform panel = menu.mainVisualPanel.transform;
        menu.mainVisualPanel.SetActive(false);
        menu.actorNameText = Add<TextMeshProUGUI>("QuickMenuName", panel);
        menu.activityText = Add<TextMeshProUGUI>("QuickMenuActivity", panel);
        menu.ass = Add<TextMeshProUGUI>("QuickMenuEmotion", panel);
        menu.cameraPanel = Add<RawImage>("QuickMenuCamera", panel);
        menu.healthFill = Add<Image>("QuickMenuHealthFill", panel);
        menu.healthText = Add<TextMeshProUGUI>("QuickMenuHealth", panel);
        Button("quickMenuOpenWindowButton", panel, menu.OpenFullActorWindow);
        Button("quickMenuCenterButton", panel, menu.centa);
    }

    /// <summary>
    /// Windows on a canvas of its own (it is kept across scenes), each window hidden until shown.
    /// </summary>
    static void BuildWindows(Tabs tabs, GodpowersManager godpowers)
    {
        var windows = Canvas("Windows").AddComponent<Windows>();
        windows.tabs = tabs;

        var exit = Window<Window>("exit", windows);
        Button("exitQuitButton", exit.transform, ActionLibrary.QuitGame, "Quit");

        var brushes = Window<Window>("brushes", windows);
        var slider = Add<Slider>("brushSizeSlider", brushes.transform);
        slider.minValue = 1f;
        slider.maxValue = 10f;
        slider.wholeNumbers = true;
        slider.value = godpowers.currentBrushSize;
        slider.onValueChanged.AddListener(v => GodpowersManager.Instance.SetBrushSize((int)v));

        var actor = Window<ActorWindow>("actor", windows);
        actor.nameText = Add<TextMeshProUGUI>("actorNameText", actor.transform);
        actor.infoText = Add<TextMeshProUGUI>("actorInfoText", actor.transform);
        actor.statsText = Add<TextMeshProUGUI>("actorStatsText", actor.transform);
        actor.inventoryText = Add<TextMeshProUGUI>("actorInventoryText", actor.transform);
        actor.traitContainer = Child("actorTraits", actor.transform).transform;
        GameObject trait = Prefab("TraitButton");
        trait.AddComponent<Image>();
        actor.traitButtonPrefab = trait.AddComponent<ActorTraitButton>();
        actor.traitButtonPrefab.icon = Add<Image>("Icon", trait.transform);

        var building = Window<BuildingWindow>("building", windows);
        building.nameText = Add<TextMeshProUGUI>("buildingNameText", building.transform);
        building.infoText = Add<TextMeshProUGUI>("buildingInfoText", building.transform);
        building.statsText = Add<TextMeshProUGUI>("buildingStatsText", building.transform);
    }

    /// <summary>
    /// A hidden window with its id and its close button, named "&lt;id&gt;CloseButton".
    /// </summary>
    static T Window<T>(string id, Windows windows) where T : Window
    {
        var window = Add<T>(id, windows.transform);
        window.gameObject.SetActive(false);
        window.id = id;
        window.closeButton = Button(id + "CloseButton", window.transform, null, "Close");
        windows.windows.Add(window);
        return window;
    }

    // ─── Building blocks ──────────────────────────────────────────────────────

    /// <summary>
    /// A root object, inactive until the whole scene is built, so that every field is wired
    /// before its scripts wake.
    /// </summary>
    static GameObject Root(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        roots.Add(go);
        return go;
    }

    static void WakeRoots()
    {
        GameObject[] built = roots.ToArray();
        roots.Clear();
        foreach (GameObject go in built) go.SetActive(true);
    }

    /// <summary>
    /// A prefab asset: Instantiate copies it, and it takes no part in the frame loop.
    /// </summary>
    static GameObject Prefab(string name) => Host.MakePrefab(new GameObject(name));

    static GameObject Child(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component => Child(name, parent).AddComponent<T>();

    /// <summary>
    /// A screen-space root canvas that takes pointer events.
    /// </summary>
    static GameObject Canvas(string name)
    {
        GameObject go = Root(name);
        go.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        go.AddComponent<CanvasScaler>();
        go.AddComponent<GraphicRaycaster>();
        return go;
    }

    /// <summary>
    /// A UI button with an image, the action as its click listener (if any) and a label (if any).
    /// </summary>
    static Button Button(string name, Transform parent, UnityAction onClick, string label = null)
    {
        var button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        if (onClick != null) button.onClick.AddListener(onClick);
        if (label != null) Add<TextMeshProUGUI>(name + "Label", button.transform).text = label;
        return button;
    }

    /// <summary>
    /// Sets a private [SerializeField] field, as the scene file would.
    /// </summary>
    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
