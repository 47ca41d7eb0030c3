/*
 * An in-game debug overlay opened and closed with F12. It slides a toolbar of five tabs down from
 * the top of the screen and draws each enabled tab as a draggable IMGUI window: stats, AI-behavior
 * toggles, nation details, a placeholder and a log console. Log messages can arrive on any thread;
 * they are queued and turned into console entries in Update, and errors or exceptions can force
 * the menu and the console open. Update also drives the slide animation and the half-second FPS
 * average that OnGUI reads, while styles are built lazily on the first drawn OnGUI. A static set
 * of disabled behavior types backs both the Debug panel and the public IsBehaviorAllowed check.
 */
using UnityEngine;
using UnityEngine.Profiling;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Reflection;
using System.Collections.Concurrent;

public class DebugMenu : MonoBehaviour
{
    /// <summary>
    /// Current vertical offset of the toolbar. It starts at -90, which is -(TOOLBAR_H + 18), so the
    /// toolbar begins fully above the screen.
    /// </summary>
    private float _slideY        = -90f;
    /// <summary>
    /// Offset that _slideY moves toward at SLIDE_SPEED pixels per unscaled second; it is 0 when
    /// open and -90 when closed, so a full slide of 90 px takes about 0.11 s.
    /// </summary>
    private float _slideTarget   = -90f;
    private const float TOOLBAR_H   = 72f;
    private const float SLIDE_SPEED = 800f;

    /// <summary>
    /// Absolute Time.time until which a repeat of the same error message will not force the console
    /// open again.
    /// </summary>
    private float _errorOpenCooldown = 0f;
    private const float MIN_ERROR_INTERVAL = 5f;

    /// <summary>
    /// Message of the last error that forced the console open; a different message skips the
    /// cooldown.
    /// </summary>
    private string _lastErrorMessage = "";

    /// <summary>
    /// Enum values index _panels, PanelTitles, PanelSubtitles and DefaultRects in parallel, so all
    /// four must keep the same order; window IDs are 200 plus this index.
    /// </summary>
    private enum PanelID { Stats, Debug, Nations, Cheats, Console }
    private static readonly string[] PanelTitles    = { "STATS", "DEBUG", "NATIONS", "CHEATS", "CONSOLE" };
    private static readonly string[] PanelSubtitles = { "performance / world", "behaviors / tools", "empires & economy", "god mode", "fuck you" };

    /// <summary>
    /// Starting position and size of each window in PanelID order. Awake reads one entry per title,
    /// so this array needs at least as many entries as PanelTitles.
    /// </summary>
    private static readonly Rect[] DefaultRects = {
        new Rect( 40f, 110f, 460f, 560f),
        new Rect(120f, 140f, 460f, 440f),
        new Rect(200f, 120f, 520f, 620f),
        new Rect(280f, 150f, 400f, 300f),
        new Rect(100f, 180f, 600f, 480f),
    };

    /// <summary>
    /// These three flags are static and bound through ref to the toggles in the Stats panel, so
    /// they can be read without a reference to the menu instance.
    /// </summary>
    public static bool ShowActorOverlay = false;
    public static bool TimeActive = true;
    public static bool FarRenderEnabled = true;

    /// <summary>
    /// Per-window state. visible is flipped by the tab or the close button, rect is overwritten
    /// each frame with the result of GUILayout.Window so drags persist, and scroll holds that
    /// window's scroll view position.
    /// </summary>
    private class Panel
    {
        public bool   visible;
        public Rect   rect;
        public bool   dragging;
        public Vector2 scroll = Vector2.zero;
    }

    [Serializable]
    private class LogEntry
    {
        /// <summary>
        /// Entries are created only on the main thread in HandleLogMainThread; expanded starts true
        /// for errors and exceptions so their stack trace shows at once.
        /// </summary>
        public string message;
        public string stackTrace;
        public LogType type;
        /// <summary>
        /// Time.time when the entry was taken off the queue, which can be a frame later than when
        /// the message was logged.
        /// </summary>
        public float  time;
        public bool   expanded;
    }

    private Panel[] _panels;
    /// <summary>
    /// Nothing in this class caps the list; only the CLEAR button in the console empties it.
    /// </summary>
    [NonSerialized] private List<LogEntry> _logs = new List<LogEntry>();
    private string _consoleInput = "";
    private GUIStyle _selectableTextStyle;
    private bool _autoScroll = true;

    private bool _showInfo     = true;
    private bool _showWarnings = true;
    private bool _showErrors   = true;
    private string _consoleSearch = "";

    private float _avgFps = 0;
    private float _accumTime = 0;
    private int _frameCount = 0;

    /// <summary>
    /// Static so that IsBehaviorAllowed can read it; it holds exact runtime types, and a type is
    /// enabled exactly when it is absent from the set.
    /// </summary>
    private static HashSet<Type> _disabledBehaviors = new HashSet<Type>();
    /// <summary>
    /// Filled once in Awake, so the Debug panel lists only types from assemblies already loaded at
    /// that time.
    /// </summary>
    private List<Type> _allBehaviorTypes = new List<Type>();

    /// <summary>
    /// Hands log messages from whatever thread raised them to the main thread, where Update drains
    /// it before the entries are used by IMGUI code.
    /// </summary>
    private ConcurrentQueue<(string msg, string stack, LogType type)> _logQueue = new ConcurrentQueue<(string, string, LogType)>();
    /// <summary>
    /// Foldout state per nation id; an entry is added the first time a nation is drawn and is never
    /// removed.
    /// </summary>
    private Dictionary<int, bool> _nationFoldouts = new Dictionary<int, bool>();

    /// <summary>
    /// Sent commands with the newest last; a repeat of the last entry is not stored again.
    /// </summary>
    private List<string> _commandHistory = new List<string>();
    /// <summary>
    /// Offset back from the newest history entry while browsing, with -1 meaning not browsing. With
    /// history [a, b, c], Up gives index 0 and shows c, and a second Up gives 1 and shows b.
    /// </summary>
    private int _commandHistoryIndex = -1;

    /// <summary>
    /// Logical open state; the toolbar can still be on screen while it slides away after this turns
    /// false.
    /// </summary>
    private bool _isOpen;

    /// <summary>
    /// Tint colours applied through GUI.color, which multiplies the white textures and labels drawn
    /// after it.
    /// </summary>
    private static readonly Color Cyan       = Color.yellow;
    private static readonly Color Acid       = Color.yellow;
    private static readonly Color Dim        = Color.blue;

    /// <summary>
    /// Base colours that EnsureStyles bakes into small solid textures for the custom styles.
    /// </summary>
    private static readonly Color PanelBg    = new Color(0.04f, 0.05f, 0.07f, 0.97f);
    private static readonly Color TabBarBg   = new Color(0.03f, 0.04f, 0.06f, 0.99f);
    private static readonly Color BtnNorm    = new Color(0.09f, 0.12f, 0.16f, 1f);
    private static readonly Color BtnHover   = new Color(0f,   0.95f, 1f,    0.18f);
    private static readonly Color TabNorm    = new Color(0.06f, 0.08f, 0.11f, 1f);
    private static readonly Color TabAct     = new Color(0f,   0.8f,  0.9f,  0.22f);

    private bool _stylesReady = false;
    private GUIStyle _panelStyle, _headerStyle, _labelStyle, _dimLabelStyle;
    private GUIStyle _buttonStyle, _tabBtnStyle, _tabBtnActiveStyle, _toggleStyle;
    private GUIStyle _inputStyle, _descStyle, _badgeStyle, _foldoutStyle, _separatorStyle;
    private Texture2D _panelBg, _tabBarBg, _btnNorm, _btnHover, _tabNorm, _tabActive, _toggleBg;
    private GUIStyle _panelTitleStyle, _tabTitleStyle, _tabSubStyle, _closeStyle;

    // ─── Lifecycle ────────────────────────────────────────────────────────────

    void Awake()
    {
        // Keeps the menu, its log history and its window layout alive across scene loads.
        DontDestroyOnLoad(gameObject);
        _panels = new Panel[PanelTitles.Length];
        for (int i = 0; i < PanelTitles.Length; i++)
            _panels[i] = new Panel { rect = DefaultRects[i] };

        // Scans every loaded assembly by reflection for concrete types assignable to AIBehavior.
        // This runs once, so the list is fixed for the life of the object.
        _allBehaviorTypes = AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(s => s.GetTypes())
            .Where(p => typeof(AIBehavior).IsAssignableFrom(p) && !p.IsAbstract)
            .ToList();
    }

    void Update()
    {
        // F12 flips the menu; the closed target -(72 + 18) = -90 lies below the -88 threshold at
        // which OnGUI stops drawing.
        if (Input.GetKeyDown(KeyCode.F12))
        {
            _isOpen = !_isOpen;
            _slideTarget = _isOpen ? 0f : -(TOOLBAR_H + 18f);
        }
        // Drains the whole queue every frame so entries show up in the order they were logged.
        while (_logQueue.TryDequeue(out var log))
        {
            HandleLogMainThread(log.msg, log.stack, log.type);
        }

        // MoveTowards never overshoots, so the offset lands exactly on the target. Unscaled time
        // keeps the slide and the FPS counter running when timeScale is 0.
        _slideY = Mathf.MoveTowards(_slideY, _slideTarget, SLIDE_SPEED * Time.unscaledDeltaTime);
        _accumTime += Time.unscaledDeltaTime;
        _frameCount++;

        // FPS is averaged over windows of at least half a second; for example 31 frames in 0.52 s
        // gives about 59.6, after which both counters restart.
        if (_accumTime >= 0.5f)
        {
            _avgFps = _frameCount / _accumTime;
            _accumTime = 0;
            _frameCount = 0;
        }
    }

    /// <summary>
    /// The subscription only lasts while the component is enabled, so a disabled or destroyed menu
    /// receives no callbacks.
    /// </summary>
    void OnEnable()  => Application.logMessageReceivedThreaded += HandleLogThreaded;
    void OnDisable() => Application.logMessageReceivedThreaded -= HandleLogThreaded;

    private void HandleLogThreaded(string msg, string stack, LogType type)
    {
        // Can run off the main thread, so it does nothing but enqueue; all handling happens in
        // Update.
        _logQueue.Enqueue((msg, stack, type));
    }
    
    private void HandleLogMainThread(string msg, string stack, LogType type)
    {
        // Only Error and Exception count here; Assert and Warning never expand or open the
        // console.
        bool isError = type == LogType.Error || type == LogType.Exception;

        var entry = new LogEntry
        {
            message = msg, stackTrace = stack, type = type,
            time = Time.time, expanded = isError
        };

        _logs.Add(entry);
        // Scroll values past the end are clamped by the scroll view when it is drawn, so
        // float.MaxValue pins the console to its bottom.
        if (_autoScroll && _panels != null) _panels[(int)PanelID.Console].scroll.y = float.MaxValue;

        if (isError)
        {
            // The console is forced open for a message that differs from the last one that opened
            // it, or once the cooldown has passed. With one repeated error at t=1, 3 and 7, only
            // t=1 and t=7 open it; a different error at t=2 would open it and restart the 5 s
            // cooldown.
            bool isNew = msg != _lastErrorMessage;
            bool cooldownPassed = Time.time > _errorOpenCooldown;

            if (isNew || cooldownPassed)
            {
                _lastErrorMessage = msg;
                _errorOpenCooldown = Time.time + MIN_ERROR_INTERVAL;

                if (!_isOpen)
                {
                    _isOpen = true;
                    _slideTarget = 0f;
                }
                // Reopens the Console window even if the user closed it with its close button.
                _panels[(int)PanelID.Console].visible = true;
            }
        }
        
    }

    // ─── OnGUI ───────────────────────────────────────────────────────────────

    void OnGUI()
    {
        // Drawing stops only once the menu is closed and the toolbar has slid past -88, so the
        // closing slide stays visible.
        if (!_isOpen && _slideY <= -(TOOLBAR_H + 16f)) return;

        // GUI.skin can only be read inside OnGUI, which is why the styles are built here rather
        // than in Awake.
        EnsureStyles();

        float sw = Screen.width;
        Rect toolbarRect = new Rect(0, _slideY, sw, TOOLBAR_H);

        GUI.color = Color.white;
        GUI.DrawTexture(toolbarRect, _tabBarBg);

        // Scanlines every 4 px at 2.5% alpha; a 72 px toolbar gets 18 of them.
        GUI.color = new Color(1f, 1f, 1f, 0.025f);
        for (float sl = _slideY; sl < _slideY + TOOLBAR_H; sl += 4f)
            GUI.DrawTexture(new Rect(0, sl, sw, 1), Texture2D.whiteTexture);
        GUI.color = Color.white;

        // Multiplying by (1, 1, 1, 0.7) keeps the RGB and scales only alpha.
        GUI.color = Cyan * new Color(1, 1, 1, 0.7f);
        GUI.DrawTexture(new Rect(0, _slideY + TOOLBAR_H - 2f, sw, 2), Texture2D.whiteTexture);
        GUI.color = Color.white;

        // Centers the tab row: 5 × (150 + 6) − 6 = 774 px wide, so on a 1920 px screen it starts
        // at x = 573.
        float tabW = 150f, tabGap = 6f;
        float totalW = PanelTitles.Length * (tabW + tabGap) - tabGap;
        float tabStartX = (sw - totalW) * 0.5f;

        for (int i = 0; i < PanelTitles.Length; i++)
        {
            Rect tabR = new Rect(tabStartX + i * (tabW + tabGap), _slideY + 8f, tabW, 56f);
            // A tab shows as active exactly when its window is visible, so clicking the tab shows
            // or hides that window.
            bool active = _panels[i].visible;

            if (active)
            {
                GUI.color = Cyan * new Color(1, 1, 1, 0.12f);
                GUI.DrawTexture(new Rect(tabR.x - 3, tabR.y - 3, tabR.width + 6, tabR.height + 8), Texture2D.whiteTexture);
                GUI.color = Color.white;
            }

            GUIStyle tabStyle = active ? _tabBtnActiveStyle : _tabBtnStyle;
            // The button carries no text; the title and subtitle are drawn as labels on top so
            // each can get its own tint.
            if (GUI.Button(tabR, "", tabStyle))
                _panels[i].visible = !_panels[i].visible;

            GUI.color = active ? Cyan : new Color(0.7f, 0.75f, 0.80f);
            GUI.Label(new Rect(tabR.x, tabR.y + 4f, tabR.width, 26f), PanelTitles[i], _tabTitleStyle);

            GUI.color = active ? new Color(0.5f, 1f, 1f, 0.7f) : new Color(0.4f, 0.45f, 0.50f);
            GUI.Label(new Rect(tabR.x, tabR.y + 30f, tabR.width, 18f), PanelSubtitles[i], _tabSubStyle);
            GUI.color = Color.white;

            if (active)
            {
                GUI.color = Cyan;
                GUI.DrawTexture(new Rect(tabR.x + 8f, tabR.y + tabR.height - 3f, tabR.width - 16f, 2f), Texture2D.whiteTexture);
                GUI.color = Color.white;
            }
        }

        GUI.color = Acid;
        GUI.Label(new Rect(sw - 95f, _slideY + 10f, 90f, 20f), "Balls", _badgeStyle);
        GUI.color = Color.white;

        // Window IDs are 200 + index, which DrawPanel reverses; storing the returned rect keeps
        // the window where the user dragged it.
        for (int i = 0; i < PanelTitles.Length; i++)
            if (_panels[i].visible)
                _panels[i].rect = GUILayout.Window(200 + i, _panels[i].rect, DrawPanel, "", _panelStyle);
    }

    void DrawPanel(int windowID)
    {
        // Reverses the 200 + index window ID from OnGUI back to the panel index.
        int idx = windowID - 200;
        // Inside a window the origin is its top-left corner, so the title bar is drawn in local
        // coordinates.
        Rect r  = new Rect(0, 0, _panels[idx].rect.width, _panels[idx].rect.height);

        float titleH = 38f;

        GUI.color = Cyan * new Color(1, 1, 1, 0.85f);
        GUI.DrawTexture(new Rect(0, 0, r.width, 2), Texture2D.whiteTexture);
        GUI.color = Color.white;

        GUI.color = new Color(0.02f, 0.06f, 0.09f, 1f);
        GUI.DrawTexture(new Rect(0, 0, r.width, titleH), Texture2D.whiteTexture);
        GUI.color = Color.white;

        GUI.color = Cyan;
        GUI.Label(new Rect(14f, 7f, r.width - 60, titleH - 4), PanelTitles[idx], _panelTitleStyle);
        GUI.color = Color.white;

        GUI.color = new Color(1f, 0.3f, 0.3f, 0.85f);
        if (GUI.Button(new Rect(r.width - 34f, 6f, 26f, 26f), "×", _closeStyle))
            _panels[idx].visible = false;
        GUI.color = Color.white;

        GUI.color = new Color(0f, 0.95f, 1f, 0.15f);
        GUI.DrawTexture(new Rect(0, titleH, r.width, 1), Texture2D.whiteTexture);
        GUI.color = Color.white;

        // The title bar is drawn with absolute GUI calls that layout does not see, so its height
        // is reserved here before the panel body.
        GUILayout.Space(titleH + 4f);

        switch ((PanelID)idx)
        {
            case PanelID.Stats:   DrawStats(idx);   break;
            case PanelID.Debug:   DrawDebug(idx);   break;
            case PanelID.Nations: DrawNations(idx); break;
            case PanelID.Cheats:  DrawCheats();     break;
            case PanelID.Console: DrawConsole(idx); break;
        }

        // Called last so the close button gets its click first; the drag area covers only the
        // title strip, and a width of 10000 spans any window size.
        GUI.DragWindow(new Rect(0, 0, 10000, titleH));
    }

    void DrawStats(int idx)
    {
        _panels[idx].scroll = GUILayout.BeginScrollView(_panels[idx].scroll);

        SectionHeader("PERFORMANCE");
        // FPS colour: above 50 uses Acid, above 25 yellow, and anything else red, so 40 FPS shows
        // yellow.
        StatRow("Avg FPS", $"{_avgFps:0}", _avgFps > 50 ? Acid : (_avgFps > 25 ? Color.yellow : Color.red));
        StatRow("Frame Time ms", $"{Time.unscaledDeltaTime * 1000f:0.00}");

        SectionHeader("MEMORY");
        // Integer division by 1048576 (1024 × 1024) turns bytes into whole megabytes; passing
        // false does not force a collection first.
        long mono = GC.GetTotalMemory(false) / 1048576;
        StatRow("Mono Heap", $"{mono} MB");
        StatRow("Unity Allocated", $"{Profiler.GetTotalAllocatedMemoryLong() / 1048576} MB");
        StatRow("Unity Reserved",  $"{Profiler.GetTotalReservedMemoryLong() / 1048576} MB");

        SectionHeader("WORLD");
        // When ActorManager.Instance is null the counts fall back to 0; otherwise the actor list
        // is walked three times every frame.
        var actors = ActorManager.Instance?.GetAllActors();
        int total  = actors?.Count ?? 0;
        int alive  = actors?.Count(a => !a.IsDead) ?? 0;
        int sleep  = actors?.Count(a => a.sleeping) ?? 0;
        int babies = actors?.Count(a => a.IsBaby) ?? 0;

        StatRow("Total Actors", total.ToString());
        StatRow("Alive", alive.ToString(), Acid);
        StatRow("Sleeping", sleep.ToString(), Dim);
        StatRow("Babies", babies.ToString());
        StatRow("Trees", TreeManager.Instance?._trees.Count.ToString() ?? "0");
        StatRow("Nations", NationManager.Instance?.nations.Count.ToString() ?? "0");
        StatRow("Provinces", NationManager.Instance != null ? NationManager.Instance.nations.Sum(n => n.provinces.Count).ToString() : "0");

        SectionHeader("RENDER");
        StatRow("Resolution", $"{Screen.width} × {Screen.height}");
        StatRow("Fullscreen", Screen.fullScreen.ToString());
        StatRow("Quality", QualitySettings.names[QualitySettings.GetQualityLevel()]);

        SectionHeader("TOGGLES");
        // Each toggle writes straight into the static flag through ref.
        FancyToggle("Actor Debug Overlay", "Shows per-actor need/AI overlays. Heavy on many actors.", ref ShowActorOverlay);
        FancyToggle("Tile Check", "Whether actors validate tile destinations.", ref TimeActive);
        FancyToggle("Far Render System", "Low-LOD map at distance. ⚠ Disable may crash.", ref FarRenderEnabled);

        GUILayout.EndScrollView();
    }

    void DrawDebug(int idx)
    {
        GUILayout.BeginHorizontal();
        // Both buttons iterate a copy made with ToList, so removals do not run over the manager's
        // live collection while it is being enumerated.
        DangerButton("CLEAR ACTORS", () => ActorManager.Instance?.GetAllActors().ToList().ForEach(a => ActorManager.Instance.RemoveActor(a)));
        DangerButton("CLEAR TREES",  () => TreeManager.Instance?._trees.Values.ToList().ForEach(t => TreeManager.Instance.RemoveTree(t)));
        GUILayout.EndHorizontal();

        GUILayout.Space(10);
        SectionHeader("AI BEHAVIORS");
        // Only the behavior list scrolls; the two buttons above it stay fixed.
        _panels[idx].scroll = GUILayout.BeginScrollView(_panels[idx].scroll);
        foreach (var type in _allBehaviorTypes)
        {
            // The set changes only when the toggle's state actually differs from the current one,
            // so redraws do not touch it.
            bool isEnabled = !_disabledBehaviors.Contains(type);
            bool nextEnabled = FancyToggleReturn(type.Name, isEnabled);
            if (nextEnabled != isEnabled)
            {
                if (nextEnabled) _disabledBehaviors.Remove(type);
                else _disabledBehaviors.Add(type);
            }
        }
        GUILayout.EndScrollView();
    }

    void DrawNations(int idx)
    {
        _panels[idx].scroll = GUILayout.BeginScrollView(_panels[idx].scroll);
        // The early return still ends the scroll view so the Begin and End layout calls stay
        // balanced.
        if (NationManager.Instance == null || NationManager.Instance.nations.Count == 0)
        {
            GUILayout.Label("No nations formed yet.", _dimLabelStyle);
            GUILayout.EndScrollView();
            return;
        }

        foreach (var n in NationManager.Instance.nations)
        {
            if (!_nationFoldouts.ContainsKey(n.id))
                _nationFoldouts[n.id] = false;

            bool expanded = _nationFoldouts[n.id];
            string leaderName = n.leader != null ? n.leader.actorName : "—";

            GUI.color = expanded ? Cyan : new Color(0.7f, 0.75f, 0.80f);
            // The arrow marker reflects the stored state; a click flips it, and the change shows
            // on the next redraw.
            if (GUILayout.Button($"  {(expanded ? "▼" : "▶")}  {n.name}   ·   {leaderName}", _foldoutStyle))
                _nationFoldouts[n.id] = !expanded;
            GUI.color = Color.white;

            if (expanded)
            {
                GUILayout.BeginVertical("box");
                int pop = n.provinces.Sum(p => p.population.Count);
                int cities = n.provinces.Count;
                StatRow("Population", pop.ToString(), Acid);
                StatRow("Provinces", cities.ToString());

                SectionHeader("BUILDINGS");
                // Buildings are counted by artifact display name, so three buildings that share a
                // name make one row with 3; rows are sorted by count, highest first.
                var bcnt = new Dictionary<string, int>();
                foreach (var p in n.provinces)
                    if (p.cityPlanner?.buildings != null)
                        foreach (var b in p.cityPlanner.buildings)
                            if (b?.Artifact != null) { string k = b.Artifact.displayName; bcnt[k] = bcnt.TryGetValue(k, out int v) ? v+1 : 1; }

                if (bcnt.Count > 0)
                    foreach (var kv in bcnt.OrderByDescending(x => x.Value)) StatRow(kv.Key, kv.Value.ToString());
                else GUILayout.Label("  none", _dimLabelStyle);

                SectionHeader("INVENTORY");
                // Item quantities with the same display name are summed across provinces, so 5 in
                // one and 7 in another show as 12.
                var icnt = new Dictionary<string, int>();
                foreach (var p in n.provinces)
                    if (p.inventory != null)
                        foreach (var kv in p.inventory.Items)
                        { string k = kv.Key.displayName; icnt[k] = icnt.TryGetValue(k, out int v) ? v+kv.Value : kv.Value; }

                if (icnt.Count > 0)
                    foreach (var kv in icnt.OrderByDescending(x => x.Value)) StatRow(kv.Key, kv.Value.ToString());
                else GUILayout.Label("  empty", _dimLabelStyle);

                SectionHeader("PRODUCTION ORDERS");
                int totalOrders = 0;
                var ocnt = new Dictionary<string, int>();

                // totalOrders counts every order, including those with no item, while the
                // breakdown keys only orders that have an item, as "item @ building" or "item @
                // ?".
                foreach (var p in n.provinces)
                {
                    if (p.itemPlanner?.Orders != null)
                    {
                        totalOrders += p.itemPlanner.Orders.Count;
                        foreach (var o in p.itemPlanner.Orders)
                        {
                            if (o.item != null)
                            {
                                string bName = o.building?.Artifact != null ? o.building.Artifact.displayName : "?";
                                string k = o.item.displayName + " @ " + bName;
                                ocnt[k] = ocnt.TryGetValue(k, out int v) ? v + 1 : 1;
                            }
                        }
                        // These rows are drawn once per province that has item orders, inside the
                        // province loop, so several provinces produce several groups.
                        StatRow("Avail. Artifacts", string.Join(", ", p.cityPlanner.availableBuildings.Select(a => a.id)));
                        StatRow("Const. Queue", p.cityPlanner.Orders.Count.ToString());
                        foreach (var o in p.cityPlanner.Orders)
                        {
                            StatRow("  ↳", o.building.id);
                        }
                    }
                }
                StatRow("Total Orders", totalOrders.ToString(), totalOrders > 0 ? Acid : Dim);

                if (ocnt.Count > 0)
                    foreach (var kv in ocnt.OrderByDescending(x => x.Value)) StatRow(kv.Key, kv.Value.ToString());
                else GUILayout.Label("  no active orders", _dimLabelStyle);

                GUILayout.EndVertical();
                GUILayout.Space(4);
            }
        }
        GUILayout.EndScrollView();
    }

    /// <summary>
    /// Placeholder panel; flexible space above and below centers the label vertically.
    /// </summary>
    void DrawCheats()
    {
        GUILayout.FlexibleSpace();
        GUI.color = new Color(0.4f, 0.5f, 0.6f, 0.6f);
        GUILayout.Label("COMING SOON :3", _panelTitleStyle);
        GUI.color = Color.white;
        GUILayout.FlexibleSpace();
    }

    void DrawConsole(int idx)
    {
        GUILayout.BeginHorizontal();
        if (GUILayout.Button("CLEAR", _buttonStyle, GUILayout.Width(65))) _logs.Clear();
        _autoScroll = GUILayout.Toggle(_autoScroll, " Auto-Scroll", _toggleStyle, GUILayout.Width(90));
        GUILayout.Space(10);

        _showInfo     = GUILayout.Toggle(_showInfo,     " Info", _toggleStyle, GUILayout.Width(50));
        _showWarnings = GUILayout.Toggle(_showWarnings, " Warn", _toggleStyle, GUILayout.Width(60));
        _showErrors   = GUILayout.Toggle(_showErrors,   " Err",  _toggleStyle, GUILayout.Width(50));

        GUILayout.FlexibleSpace();
        GUI.color = Dim;
        GUILayout.Label("Find:", _dimLabelStyle);
        GUI.color = Color.white;
        _consoleSearch = GUILayout.TextField(_consoleSearch, _inputStyle, GUILayout.Width(120));
        GUILayout.EndHorizontal();

        GUILayout.Space(6);
        // The log list gets the window height minus 130 px for the filter and input rows, so the
        // default 480 px console gives 350 px.
        _panels[idx].scroll = GUILayout.BeginScrollView(_panels[idx].scroll, "box", GUILayout.Height(_panels[idx].rect.height - 130));

        for (int i = 0; i < _logs.Count; i++)
        {
            var log = _logs[i];
            // Entries whose type is not a defined LogType value are skipped.
            if (!Enum.IsDefined(typeof(LogType), log.type)) continue;

            // Assert has no filter toggle, so assert entries pass all three checks and always show
            // unless the search hides them.
            if (log.type == LogType.Log && !_showInfo) continue;
            if (log.type == LogType.Warning && !_showWarnings) continue;
            if ((log.type == LogType.Error || log.type == LogType.Exception) && !_showErrors) continue;

            // The search is case-insensitive and looks only at the message, not the stack trace.
            if (!string.IsNullOrEmpty(_consoleSearch) && log.message.IndexOf(_consoleSearch, StringComparison.OrdinalIgnoreCase) < 0) continue;

            switch (log.type)
            {
                case LogType.Error: case LogType.Exception: GUI.color = new Color(1f, 0.35f, 0.35f, 1); break;
                case LogType.Warning:                       GUI.color = new Color(1f, 0.85f, 0.2f, 1);  break;
                default:                                    GUI.color = new Color(0.75f, 0.85f, 0.9f, 1); break;
            }

            GUILayout.BeginHorizontal();
            if (GUILayout.Button(log.expanded ? "▼" : "▶", _labelStyle, GUILayout.Width(20)))
                log.expanded = !log.expanded;

            if (log.expanded)
                GUILayout.TextArea($"[{log.type}] {log.message}\n{log.stackTrace}", _selectableTextStyle);
            else
            {
                // Collapsed entries flatten line breaks into spaces and keep only the first 100
                // characters, followed by "...".
                string preview = log.message.Replace("\n", " ");
                if (preview.Length > 100) preview = preview.Substring(0, 100) + "...";
                GUILayout.Label($"[{log.type}] {preview}", _labelStyle);
            }
            GUILayout.EndHorizontal();
        }
        GUI.color = Color.white;
        GUILayout.EndScrollView();

        GUILayout.Space(6);
        // Arrow keys are checked before the input field is drawn so that e.Use() consumes them
        // first. The focus name comes from the SetNextControlName call below, set on an earlier
        // pass.
        Event e = Event.current;
        if (e.isKey && e.type == EventType.KeyDown && GUI.GetNameOfFocusedControl() == "ConsoleInput")
        {
            if (e.keyCode == KeyCode.UpArrow && _commandHistory.Count > 0)
            {
                // Up steps back toward older entries and is clamped at the oldest one.
                _commandHistoryIndex = Mathf.Clamp(_commandHistoryIndex + 1, 0, _commandHistory.Count - 1);
                _consoleInput = _commandHistory[_commandHistory.Count - 1 - _commandHistoryIndex];
                e.Use();
            }
            else if (e.keyCode == KeyCode.DownArrow && _commandHistory.Count > 0)
            {
                // Down steps toward newer entries; going below 0 leaves browsing and clears the
                // input.
                _commandHistoryIndex--;
                if (_commandHistoryIndex < 0)
                {
                    _commandHistoryIndex = -1;
                    _consoleInput = "";
                }
                else
                {
                    _consoleInput = _commandHistory[_commandHistory.Count - 1 - _commandHistoryIndex];
                }
                e.Use();
            }
        }

        GUILayout.BeginHorizontal();
        GUI.SetNextControlName("ConsoleInput");
        _consoleInput = GUILayout.TextField(_consoleInput, _inputStyle);
        
        GUI.color = Cyan;
        // Any Return key-down reaching this point counts as a send, whether or not the input field
        // has focus.
        bool sendViaKey = (e.isKey && e.keyCode == KeyCode.Return && e.type == EventType.KeyDown);
        if (GUILayout.Button("SEND", _buttonStyle, GUILayout.Width(100)) || sendViaKey)
        {
            if (!string.IsNullOrEmpty(_consoleInput))
            {
                // The command is only echoed to the Unity log with a "> " prefix, and that log
                // comes back through the log queue into this console; nothing here runs it.
                Debug.Log("> " + _consoleInput);
                // Only a repeat of the most recent history entry is skipped; earlier duplicates
                // are still added.
                if (_commandHistory.Count == 0 || _commandHistory[_commandHistory.Count - 1] != _consoleInput)
                {
                    _commandHistory.Add(_consoleInput);
                }
                _commandHistoryIndex = -1;
                _consoleInput = "";
            }
        }
        GUI.color = Color.white;
        GUILayout.EndHorizontal();
    }

    /// <summary>
    /// Draws a 1 px tinted rule with the label under it, 8 px below the previous content.
    /// </summary>
    private void SectionHeader(string text)
    {
        GUILayout.Space(8);
        GUI.color = new Color(0f, 0.95f, 1f, 0.25f);
        GUILayout.Box("", GUILayout.Height(1), GUILayout.ExpandWidth(true));
        GUI.color = Color.white;
        GUILayout.Label(text, _headerStyle);
    }

    /// <summary>
    /// The value column is a fixed 160 px and defaults to white when no colour is given.
    /// </summary>
    private void StatRow(string label, string value, Color? valColor = null)
    {
        GUILayout.BeginHorizontal();
        GUI.color = Dim;
        GUILayout.Label(label, _dimLabelStyle);
        GUILayout.FlexibleSpace();
        GUI.color = valColor ?? Color.white;
        GUILayout.Label(value, _labelStyle, GUILayout.Width(160));
        GUI.color = Color.white;
        GUILayout.EndHorizontal();
    }

    private void FancyToggle(string title, string desc, ref bool value)
    {
        GUILayout.BeginVertical("box");
        value = GUILayout.Toggle(value, "  " + title, _toggleStyle);
        GUI.color = Dim;
        GUILayout.Label("  " + desc, _descStyle);
        GUI.color = Color.white;
        GUILayout.EndVertical();
        GUILayout.Space(3);
    }

    /// <summary>
    /// Returns the new state instead of taking a ref, so callers can map it onto set membership as
    /// DrawDebug does.
    /// </summary>
    private bool FancyToggleReturn(string title, bool value)
    {
        GUILayout.BeginVertical("box");
        bool newVal = GUILayout.Toggle(value, "  " + title, _toggleStyle);
        GUILayout.EndVertical();
        GUILayout.Space(2);
        return newVal;
    }

    /// <summary>
    /// The action runs immediately inside OnGUI during the click event.
    /// </summary>
    private void DangerButton(string label, Action action)
    {
        GUI.color = new Color(1f, 0.3f, 0.3f, 0.85f);
        if (GUILayout.Button(label, _buttonStyle)) action();
        GUI.color = Color.white;
    }

    private void EnsureStyles()
    {
        // Setting the flag first means the styles are built exactly once, on the first OnGUI that
        // gets past the early return.
        if (_stylesReady) return;
        _stylesReady = true;

        _panelBg  = MakeTex(4, 4, PanelBg);
        _tabBarBg = MakeTex(4, 4, TabBarBg);
        _btnNorm  = MakeTex(2, 2, BtnNorm);
        _btnHover = MakeTex(2, 2, BtnHover);
        _tabNorm  = MakeTex(2, 2, TabNorm);
        _tabActive= MakeTex(2, 2, TabAct);
        _toggleBg = MakeTex(2, 2, new Color(0.08f, 0.11f, 0.14f));

        // Copies the skin's window style; the clear text colour hides any window title, since
        // titles are drawn by DrawPanel instead.
        _panelStyle = new GUIStyle(GUI.skin.window);
        _panelStyle.normal.background = _panelBg;
        _panelStyle.onNormal.background = _panelBg;
        _panelStyle.normal.textColor = Color.clear;
        _panelStyle.border = new RectOffset(4, 4, 4, 4);
        _panelStyle.padding = new RectOffset(6, 6, 2, 6);

        _panelTitleStyle = new GUIStyle(GUI.skin.label) { fontSize = 14, fontStyle = FontStyle.Bold, alignment = TextAnchor.MiddleLeft };
        _panelTitleStyle.normal.textColor = Acid;

        _tabTitleStyle = new GUIStyle(GUI.skin.label) { fontSize = 13, fontStyle = FontStyle.Bold, alignment = TextAnchor.MiddleCenter };
        _tabSubStyle   = new GUIStyle(GUI.skin.label) { fontSize = 10, fontStyle = FontStyle.Normal, alignment = TextAnchor.UpperCenter };

        _tabBtnStyle = new GUIStyle(GUI.skin.button);
        _tabBtnStyle.normal.background = _tabNorm;
        _tabBtnStyle.hover.background  = _btnHover;
        _tabBtnStyle.active.background = _tabActive;
        _tabBtnStyle.border = new RectOffset(2, 2, 2, 2);
        _tabBtnStyle.normal.textColor = Color.clear;

        // The active tab style copies the normal tab style and differs only in its normal
        // background.
        _tabBtnActiveStyle = new GUIStyle(_tabBtnStyle);
        _tabBtnActiveStyle.normal.background = _tabActive;

        _closeStyle = new GUIStyle(GUI.skin.button) { fontSize = 17, fontStyle = FontStyle.Bold, alignment = TextAnchor.MiddleCenter };
        _closeStyle.normal.textColor = new Color(1f, 0.3f, 0.3f);
        _closeStyle.hover.textColor  = Color.red;
        _closeStyle.normal.background = _tabNorm;
        _closeStyle.hover.background  = _btnHover;

        _headerStyle = new GUIStyle(GUI.skin.label) { fontSize = 11, fontStyle = FontStyle.Bold };
        _headerStyle.normal.textColor = new Color(0.4f, 0.75f, 0.85f);

        _labelStyle = new GUIStyle(GUI.skin.label) { fontSize = 13, fontStyle = FontStyle.Normal };
        _labelStyle.normal.textColor = Color.white;

        _dimLabelStyle = new GUIStyle(GUI.skin.label) { fontSize = 12 };
        _dimLabelStyle.normal.textColor = Dim;

        _descStyle = new GUIStyle(GUI.skin.label) { fontSize = 11, fontStyle = FontStyle.Italic, wordWrap = true };
        _descStyle.normal.textColor = Dim;

        _toggleStyle = new GUIStyle(GUI.skin.toggle) { fontSize = 13 };
        _toggleStyle.normal.textColor = new Color(0.75f, 0.80f, 0.85f);
        _toggleStyle.onNormal.textColor = Cyan;

        _buttonStyle = new GUIStyle(GUI.skin.button) { fontSize = 13, fixedHeight = 36f };
        _buttonStyle.normal.background = _btnNorm;
        _buttonStyle.hover.background  = _btnHover;
        _buttonStyle.normal.textColor  = Color.white;

        _inputStyle = new GUIStyle(GUI.skin.textField) { fontSize = 13, fixedHeight = 36f };
        _inputStyle.normal.textColor = Color.white;
        _inputStyle.normal.background = _toggleBg;

        _badgeStyle = new GUIStyle(GUI.skin.label) { fontSize = 11, fontStyle = FontStyle.Bold, alignment = TextAnchor.MiddleRight };

        _foldoutStyle = new GUIStyle(GUI.skin.button) { fontSize = 13, fixedHeight = 38, alignment = TextAnchor.MiddleLeft };
        _foldoutStyle.normal.background = _tabNorm;
        _foldoutStyle.hover.background = _btnHover;
        
        _selectableTextStyle = new GUIStyle(GUI.skin.textArea) { wordWrap = true, fontSize = 12 };
        // A null background makes the TextArea look like plain text while keeping it selectable.
        _selectableTextStyle.normal.background = null;
        _selectableTextStyle.normal.textColor = new Color(0.8f, 0.85f, 0.9f);
    }

    /// <summary>
    /// Builds a w × h texture filled with one colour; Apply uploads the pixels so the texture can
    /// be drawn.
    /// </summary>
    private Texture2D MakeTex(int w, int h, Color col)
    {
        Color[] pix = new Color[w * h];
        for (int i = 0; i < pix.Length; i++) pix[i] = col;
        Texture2D tex = new Texture2D(w, h);
        tex.SetPixels(pix); tex.Apply();
        return tex;
    }

    /// <summary>
    /// Compares the exact runtime type, so disabling one type does not affect its subclasses;
    /// behavior must not be null because GetType is called on it.
    /// </summary>
    public static bool IsBehaviorAllowed(AIBehavior behavior)
    {
        return !_disabledBehaviors.Contains(behavior.GetType());
    }
}
