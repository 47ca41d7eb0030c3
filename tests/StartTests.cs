/*
 * Drives the game's scenes the way a player would. Load resets the host, registers the scenes and
 * runs one frame. Run feeds text commands through Commands.Execute, each followed by a frame. The
 * tests cover the intro sequence, the main menu, the tab and god-power UI, summon and brush
 * powers, the IMGUI debug menu and the Discord presence. Private fields are read or set by
 * reflection when the game exposes no other path.
 */
using System.Linq;
using System.Reflection;
using DiscordRPC;
using EngineHost;
using MapGen;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Jobs driven through the start: its scenes, loaded by the host, and its input commands.
/// </summary>
public class StartTests
{
    static void Load(string scene)
    {
        // Resetting the host before registering and loading gives each test a fresh scene. The
        // frame after loading lets its objects run their first update.
        Host.Reset();
        Scenes.Register();
        Host.LoadScene(scene);
        Host.Frame();
    }

    /// <summary>
    /// Each line is a start command followed by one frame, as the start runs them.
    /// </summary>
    static void Run(params string[] lines)
    {
        foreach (string line in lines)
        {
            Commands.Execute(line);
            // A wait or frames command advances time itself; the extra frame here comes on top of
            // it.
            Host.Frame();
        }
    }

    /// <summary>
    /// The process's command line as the start hands it to Init: the program, then these flags.
    /// </summary>
    internal static void CommandLine(params string[] flags) =>
        typeof(System.Environment).GetField("s_commandLineArgs", BindingFlags.Static | BindingFlags.NonPublic)
            .SetValue(null, new[] { "Example" }.Concat(flags).ToArray());

    static T Private<T>(object target, string field) =>
        (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    [Fact]
    public void IntroTypesALinePerKeyFadesToItsVortexAndFlashesIntoTheMenu()
    {
        // The flag is set before the intro loads, so the intro sees it on its command line.
        CommandLine("-launcher");
        Load("Intro");
        var background = Host.Find("Background").GetComponent<RawImage>();
        var text = Host.Find("IntroText").GetComponent<TextMeshProUGUI>();
        Run("wait 2");
        Assert.Equal("PRESS ANY BUTTON TO BEGIN", text.text);
        Assert.Equal(Color.black, background.color);

        Run("key Space", "wait 0.2");
        // 0.2 s after the key, the background's red channel sits strictly between black and full,
        // so it is mid-fade.
        Assert.InRange(background.color.r, 0.01f, 0.99f);
        Run("wait 3");
        Assert.Equal("RECORDS DELETED, CONTACT WITH BACKUP LOST", text.text);
        Assert.Equal(Color.red, text.color);
        Assert.Null(Host.Find("Blackout"));
        Assert.NotNull(Host.Find("Glow"));
        var vortex = (Texture2D)background.texture;
        // The vortex is read at fixed pixels. Its centre is near black (channel sum under 0.3),
        // while its edge is strongly coloured (channel spread over 0.3).
        Color centre = vortex.GetPixel(64, 64), edge = vortex.GetPixel(8, 100);
        Assert.True(centre.r + centre.g + centre.b < 0.3f);
        Assert.True(System.Math.Max(edge.r, System.Math.Max(edge.g, edge.b)) - System.Math.Min(edge.r, System.Math.Min(edge.g, edge.b)) > 0.3f);

        Run("key Space", "wait 3");
        Assert.Contains("EMERGENCY SIMULATION INITIALIZING...", Host.ScreenTexts());
        Run("key Space", "wait 0.4");
        // The flash is fully opaque 0.4 s after the third key press. Two seconds later the intro
        // canvas is gone and the menu's Play button exists.
        Assert.Equal(1f, Host.Find("FlashImage").GetComponent<Image>().color.a);
        Run("wait 2");
        Assert.Null(Host.Find("IntroCanvas"));
        Assert.NotNull(Host.Find("Play"));
    }

    [Fact]
    public void MenuPulsesASplashLineMakesTheStarfieldAndItsButtonsQuitAndPlay()
    {
        Load("fuckice");
        var splash = Host.Find("Splash").GetComponent<SplashText>();
        // The splash shows one of its listed lines, and its scale changes within 0.4 s, which
        // shows it pulsing.
        Assert.Contains(splash.textElement.text, splash.splashTexts);
        float scale = splash.textElement.transform.localScale.x;
        Run("wait 0.4");
        Assert.NotEqual(scale, splash.textElement.transform.localScale.x);

        Camera cam = Camera.main;
        var spacey = cam.GetComponent<Spacey>();
        Assert.Equal(CameraClearFlags.SolidColor, cam.clearFlags);
        Assert.Equal(spacey.spaceColor, cam.backgroundColor);
        // The star mesh holds exactly four vertices per star.
        Assert.Equal(spacey.starCount * 4, Private<Mesh>(spacey, "starMesh").vertices.Length);

        Run("button Quit");
        // Quit only raises the host's QuitRequested flag, so the test can go on and press Play,
        // which loads the world and removes the splash.
        Assert.True(Host.QuitRequested);
        Run("button Play");
        Assert.Null(Host.Find("Splash"));
        Assert.NotNull(MapBox.instance);
    }

    [Fact]
    public void TabsAndButtonsFromTheCatalogueDriveTheGodPowerPanelAndBrushSize()
    {
        Load("World");
        var tabs = Object.FindObjectOfType<Tabs>();
        var tabIds = ArtifactManager.Instance.GetAll<TabArtifact>().Select(t => t.id).ToList();
        // Every tab in the catalogue has a button named id + "Button" and a container named id +
        // "Container". The containers sit in catalogue order.
        Assert.All(tabIds, id => Assert.NotNull(Host.Find(id + "Button")));
        Assert.Equal(tabIds.Select(id => id + "Container"), tabs.tabContentRoot.Cast<Transform>().Select(t => t.name));
        // The spawning panel's children are the spawning ButtonArtifacts, in catalogue order and
        // named by their ids.
        Assert.Equal(
            ArtifactManager.Instance.GetAll<ButtonArtifact>().Where(b => b.tabId == "spawning").Select(b => b.id),
            tabs.tabContentRoot.Find("spawningContainer/Panel/Panel").Cast<Transform>().Select(t => t.name));

        Run("button spawningButton", "wait 1");
        // Clicking the spawning button opens tab index 1 and slides the panel to openX. A second
        // click slides it back to 0.
        Assert.Equal(1, tabs.GetCurrentTabIndex());
        Assert.Null(Host.Find("quit"));
        Assert.Equal(tabs.openX, tabs.tabContentPanel.localPosition.x, 0);
        Run("button spawningButton", "wait 1");
        Assert.Equal(0f, tabs.tabContentPanel.localPosition.x, 0);
        Run("button nextTabButton");
        // Next and previous step the tab index by one, from 1 to 2 and back.
        Assert.Equal(2, tabs.GetCurrentTabIndex());
        Run("button previousTabButton");
        Assert.Equal(1, tabs.GetCurrentTabIndex());

        Run("button humanspawn", "wait 0.5");
        // A summon power is toggled: the first click activates it and names it on screen, and the
        // second clears the active power. Summons offer no brush button.
        Assert.True(GodpowersManager.Instance.IsActive("godpower_human"));
        Assert.Contains("Summon Human", Host.ScreenTexts());
        Assert.Null(Host.Find("godPowerBrushButton"));
        Run("button humanspawn");
        Assert.Null(GodpowersManager.Instance._activeGodpower);

        Run("button disastersButton", "button actoreraser", "button godPowerBrushButton");
        Assert.True(Windows.Instance.IsOpen("brushes"));
        Run("slider brushSizeSlider 5.4");
        // With whole numbers set on the slider, 5.4 rounds to a brush size of 5.
        Assert.Equal(5, GodpowersManager.Instance.currentBrushSize);
    }

    [Fact]
    public void SummonPowersPutAHumanAPeanutAndASheepOnTheTileUnderTheMouse()
    {
        Load("World");
        Run("button spawningButton");
        // x starts at 60 and steps by 4, so each actor lands on its own tile. The .5 offsets aim
        // at the tile's centre.
        int x = 60;
        foreach (string kind in new[] { "human", "peanut", "sheep" })
        {
            var cell = new Vector3Int(x, 60, 0);
            Run($"button {kind}spawn", $"world {x}.5 60.5", "click", "frames 1");
            // Single also checks that the click put exactly one actor on the cell.
            Assert.Equal(kind, Assert.Single(ActorManager.Instance.GetActorsByTile(cell)).Artifact.id);
            x += 4;
        }
        // The open tab panel covers the map under it: the click stays on the UI.
        Run("mouse 1670 540", "click", "frames 1");
        // The count stays at the three earlier summons.
        Assert.Equal(3, ActorManager.Instance.GetAllActors().Count);
    }

    [Fact]
    public void BrushPowersHitEveryTileOfTheBrushCircle()
    {
        Load("World");
        var centre = new Vector3Int(64, 64, 0);
        // Offsets from the centre (64, 64) are (1, 1) for inside, squared distance 2, and (3, 0)
        // for outside, squared distance 9. The brush reaches the first but not the second.
        Actor inside = ActorManager.Instance.Spawn("human", new Vector3(65.5f, 65.5f, 0f));
        // One stands under the pointer, where hovering it shows its tooltip.
        Actor under = ActorManager.Instance.Spawn("human", new Vector3(64.5f, 64.5f, 0f));
        // With speed 0 this human cannot walk out from under the pointer before the click.
        under.currentSpeed = 0f;
        Actor outside = ActorManager.Instance.Spawn("human", new Vector3(67.5f, 64.5f, 0f));
        // A tree is placed at the centre when none is there, so the tree eraser always has one to
        // remove.
        if (!TreeManager.Instance._trees.ContainsKey(centre))
            TreeManager.Instance.SpawnTree(ArtifactManager.Instance.Get<TreeArtifact>("whip"), centre, MapBox.instance.tilemap, MapBox.instance.transform);

        Run("button disastersButton", "button necrosis", "world 64.5 64.5", "click");
        Assert.True(inside.HasIllness("necrotic_plague"));
        Assert.False(outside.HasIllness("necrotic_plague"));

        // Erasing the one under the pointer, whose view takes the same click, raises no error.
        var errors = new System.Collections.Generic.List<string>();
        // Exceptions logged during the erase are collected. The handler is removed right after, so
        // later tests are not affected.
        Application.LogCallback onLog = (text, trace, type) => { if (type == LogType.Exception) errors.Add(text); };
        Application.logMessageReceivedThreaded += onLog;
        Run("button actoreraser", "click");
        Application.logMessageReceivedThreaded -= onLog;
        Assert.Empty(errors);
        Assert.True(inside.IsDead && under.IsDead);
        Assert.False(outside.IsDead);

        Run("button treeeraser", "click", "frames 1");
        // No tree remains within squared distance 4, a radius of 2, of (64, 64), yet trees outside
        // that circle remain.
        Assert.DoesNotContain(TreeManager.Instance._trees.Keys, c => (c.x - 64) * (c.x - 64) + (c.y - 64) * (c.y - 64) <= 4);
        Assert.NotEmpty(TreeManager.Instance._trees);
    }

    [Fact]
    public void DebugMenuShowsItsPanelsTogglesBehavioursClearsTheWorldAndKeepsAConsole()
    {
        Load("World");
        Actor sheep = ActorManager.Instance.Spawn("sheep", new Vector3(64.5f, 64.5f, 0f));
        Run("key F12", "wait 0.5");
        // F12 opens the debug menu, and its five tab labels are among the drawn texts.
        Assert.Subset(Host.DrawnTexts.ToHashSet(), new[] { "STATS", "DEBUG", "NATIONS", "CHEATS", "CONSOLE" }.ToHashSet());

        Run("gui STATS", "gui NATIONS", "gui CHEATS");
        var texts = Host.DrawnTexts.ToList();
        // Each value is drawn right after its label. Total Actors is 1, for the sheep.
        Assert.Equal("1", texts[texts.IndexOf("Total Actors") + 1]);
        Assert.Equal(TreeManager.Instance._trees.Count.ToString(), texts[texts.IndexOf("Trees") + 1]);
        Assert.Contains("No nations formed yet.", texts);
        Assert.Contains("COMING SOON :3", texts);

        // The sheep's own behaviour names what it does; once switched off, nothing does.
        Assert.NotEqual("idle", AIActivity.Get(sheep));
        Run("gui DEBUG", "gui SheepBehavior");
        AIActivity.Set(sheep, "idle");
        Run("frames 5");
        // With the sheep behaviour switched off, an activity set to idle stays idle for five
        // frames. The next toggle switches it back on.
        Assert.Equal("idle", AIActivity.Get(sheep));
        Run("gui SheepBehavior");
        Run("gui CLEAR ACTORS", "gui CLEAR TREES", "frames 1");
        Assert.Empty(ActorManager.Instance.GetAllActors());
        Assert.Empty(TreeManager.Instance._trees);

        Debug.LogError("boom");
        Debug.LogWarning("careful");
        Debug.Log("plain info");
        Run("frames 1");
        // Console lines carry a [Error], [Warning] or [Log] prefix, and the error line continues
        // after a newline.
        Assert.Contains(Host.DrawnTexts, t => t.StartsWith("[Error] boom\n"));
        Assert.Subset(Host.DrawnTexts.ToHashSet(), new[] { "[Warning] careful", "[Log] plain info" }.ToHashSet());
        Run("gui Warn");
        // Warn hides warning lines from the console.
        Assert.DoesNotContain("[Warning] careful", Host.DrawnTexts);
        // The search field has no control name to type into; it is set as typing would set it.
        typeof(DebugMenu).GetField("_consoleSearch", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(Object.FindObjectOfType<DebugMenu>(), "BOO");
        Run("frames 1");
        // The search "BOO" still keeps "boom", so matching ignores case, and it hides the
        // non-matching log line.
        Assert.Contains(Host.DrawnTexts, t => t.StartsWith("[Error] boom\n"));
        Assert.DoesNotContain("[Log] plain info", Host.DrawnTexts);

        // Typing into ConsoleInput and pressing SEND puts "hello" on screen, where it still shows
        // after the up-arrow key.
        Run("type ConsoleInput hello", "gui SEND", "key UpArrow");
        Assert.Contains("hello", Host.DrawnTexts);
    }

    [Fact]
    public void DiscordPresenceNamesThePlanetTheCountsAndTheActivePower()
    {
        Load("World");
        ActorManager.Instance.Spawn("human", new Vector3(64.5f, 64.5f, 0f));
        // The test waits past a second before reading the presence, so the active power and actor
        // count are in place.
        Run("button disastersButton", "button necrosis", "wait 1.1");

        // Reads the client's current presence through the private client field of
        // Discord.Instance.
        RichPresence presence = Private<DiscordRpcClient>(Discord.Instance, "client").CurrentPresence;
        var planet = ArtifactManager.Instance.Get<PlanetArtifact>(MapBox.instance.planetType);
        // Details name the planet and the active power; State counts actors and nations; the large
        // image text is the planet type id.
        Assert.Equal($"On a {planet.planetName} planet • Using Give Necrosis", presence.Details);
        Assert.Equal("1 Actors | 0 Nations", presence.State);
        Assert.Equal(MapBox.instance.planetType, presence.Assets.LargeImageText);
        Host.Quit();
    }
}
