using System.Linq;
using EngineHost;
using MapGen;
using UnityEngine;
using Xunit;

/// <summary>
/// Actor hover, quick menu, actor window and centring; building hover and window; windows; UI
/// tooltips; and the debug menu's actor overlay, through the start's World scene and the host's
/// input.
/// </summary>
public class ViewTests
{
    /// <summary>
    /// Loads the World scene, runs its first frame (the map is generated) and returns a walkable
    /// point near the given offset from the camera, inside the view.
    /// </summary>
    static Vector3 StartWorld(float offsetX = 0f, float offsetY = 0f)
    {
        Host.Reset();
        Random.InitState(7);
        DebugMenu.ShowActorOverlay = false;
        Scenes.Register();
        Host.LoadScene("World");
        Host.Frame();

        var map = MapBox.instance;
        Vector3Int origin = map.tilemap.WorldToCell(Camera.main.transform.position + new Vector3(offsetX, offsetY, 0f));
        for (int r = 0; r < 40; r++)
            for (int dx = -r; dx <= r; dx++)
                for (int dy = -r; dy <= r; dy++)
                {
                    Vector3 p = map.tilemap.GetCellCenterWorld(origin + new Vector3Int(dx, dy, 0));
                    if (map.IsWalkable(p)) return new Vector3(p.x, p.y, 0f);
                }
        throw new System.InvalidOperationException("no land near the camera");
    }

    /// <summary>A human that stands still, with its view made.</summary>
    static Actor StillHuman(Vector3 at)
    {
        Actor actor = ActorManager.Instance.Spawn("human", at);
        actor.currentSpeed = 0f;
        Host.Frames(2);
        return actor;
    }

    static void PointAt(Vector3 world) => Host.MousePosition = Camera.main.WorldToScreenPoint(world);

    static bool Shows(string text) => Host.ScreenTexts().Contains(text);

    [Fact]
    public void ActorHoveredClicked_QuickMenuCentringActorWindowAndTraitToggle()
    {
        Actor actor = StillHuman(StartWorld(10f, 6f));
        Actor other = StillHuman(actor.position + new Vector3(3f, 0f, 0f));
        string stats = $"Name: {actor.actorName}\nGender: {actor.gender}\nHP: ";

        // Hovered: highlighted, and the tooltip shows name, gender and HP.
        PointAt(actor.position);
        Host.Frames(2);
        var renderer = Host.Find(actor.actorName).GetComponent<SpriteRenderer>();
        var block = new MaterialPropertyBlock();
        renderer.GetPropertyBlock(block);
        Assert.True(Shows(actor.actorName) && Shows(stats + "50/50"));
        Assert.Equal(Color.yellow, block.GetColor("_Color"));

        // The HP line is live: after a hit, hovering again shows the new value.
        actor.currentHealth -= 5;
        Host.MousePosition = Vector3.zero;
        Host.Frame();
        PointAt(actor.position);
        Host.Frames(2);
        Assert.True(Shows(stats + "45/50"));

        // The hit's recoil over, the sprite is back to its width.
        Host.Wait(0.5f);
        Assert.Equal(actor.sizy.adultSize, Mathf.Abs(renderer.transform.localScale.x));

        // Clicked: the quick menu shows name, activity, health and emotion; its camera follows.
        Host.Click();
        Host.Frame();
        Assert.True(Shows(actor.actorName) && Shows(AIActivity.Get(actor)) && Shows("45 / 50") && Shows(actor.emotion.CurrentEmotion ?? "Neutral"));
        Vector3 follow = Host.Find("QuickMenuCamera_" + actor.actorName).transform.position;
        Assert.Equal(new Vector2(actor.position.x, actor.position.y), new Vector2(follow.x, follow.y));

        // Selected, it keeps its view when zoomed out to far mode, where the others lose theirs.
        Host.Scroll(-50f);
        Host.Wait(2f);
        Assert.Equal(GameRenderMode.FarMode, RenderModeSystem.Instance.CurrentMode);
        Assert.NotNull(Host.Find(actor.actorName));
        Assert.Null(Host.Find(other.actorName));

        // Centring eases the main camera onto the actor.
        Assert.True(Host.ClickButton("quickMenuCenterButton"));
        Host.Wait(2f);
        Vector3 cam = Camera.main.transform.position;
        Assert.True(Vector2.Distance(new Vector2(cam.x, cam.y), new Vector2(actor.position.x, actor.position.y)) < 0.1f);

        // The full window: details, and a trait button that toggles the trait and its stats.
        Assert.True(Host.ClickButton("quickMenuOpenWindowButton"));
        Assert.True(Windows.Instance.IsOpen("actor"));
        Assert.Contains(Host.ScreenTexts(), t => t.StartsWith("health: 50\n"));
        Assert.Contains(Host.ScreenTexts(), t => t.Contains("Health: 45/50"));

        Host.Hover("megahealth");
        Assert.True(Shows("Mega Health") && Shows("Category: Body\nDescription: These guys are big bois."));

        Assert.True(Host.ClickButton("megahealth"));
        Assert.Contains(actor.traits, t => t.id == "megahealth");
        Assert.Equal(10050, actor.stats.GetInt("health"));
        Assert.Contains(Host.ScreenTexts(), t => t.StartsWith("health: 10050\n"));

        Host.ClickButton("megahealth");
        Assert.DoesNotContain(actor.traits, t => t.id == "megahealth");
        Assert.Equal(50, actor.stats.GetInt("health"));
    }

    [Fact]
    public void BuildingHoveredAndClicked_TooltipAndBuildingWindow()
    {
        Vector3 land = StartWorld();
        var map = MapBox.instance;
        var hut = BuildingManager.Instance.SpawnBuilding(ArtifactManager.Instance.Get<BuildingArtifact>("hut"), map.tilemap.WorldToCell(land), map.tilemap);

        PointAt(hut.gameObject.transform.position);
        Host.Frame();
        Assert.True(Shows("Hut") && Shows("Building: Click to view details"));

        Host.Click();
        Host.Frame();
        Assert.True(Windows.Instance.IsOpen("building"));
        Assert.True(Shows("A small shelter for people to sleep in.\nCategory: Home\nEra: Stone") && Shows("health: 20\ndefense: 0"));

        // A building whose art is missing, as a mod may bring, still spawns, and on screen it
        // raises no error.
        var shed = new BuildingBuilder("shed").SetName("Shed").Build();
        ArtifactManager.Instance.Register(shed);
        var errors = new System.Collections.Generic.List<string>();
        Application.LogCallback onLog = (text, trace, type) => { if (type == LogType.Exception) errors.Add(text); };
        Application.logMessageReceivedThreaded += onLog;
        Assert.NotNull(BuildingManager.Instance.SpawnBuilding(shed, map.tilemap.WorldToCell(land) + new Vector3Int(2, 0, 0), map.tilemap));
        Host.Frames(2);
        Application.logMessageReceivedThreaded -= onLog;
        Assert.Empty(errors);
    }

    [Fact]
    public void WindowsPauseAndShelveThePower_CloseAndCloseAllUndoIt_EscapeOpensExit()
    {
        StartWorld();
        Host.ClickButton("spawningButton");
        Host.ClickButton("humanspawn");
        Assert.True(GodpowersManager.Instance.IsActive("godpower_human"));

        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(Windows.Instance.IsOpen("exit") && Host.Find("exit") != null);
        Assert.False(Globals.IsActive);
        Assert.False(GodpowersManager.Instance.IsActive("godpower_human"));

        // The window's own close button.
        Assert.True(Host.ClickButton("exitCloseButton"));
        Assert.Null(Host.Find("exit"));
        Assert.True(Globals.IsActive);
        Assert.True(GodpowersManager.Instance.IsActive("godpower_human"));

        // With two windows open, the power stays shelved until the last one closes; closing one
        // that is not open changes nothing.
        Windows.Instance.Show("brushes");
        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Assert.True(Host.ClickButton("exitCloseButton"));
        Windows.Instance.Close("exit");
        Assert.False(Globals.IsActive);
        Assert.False(GodpowersManager.Instance.IsActive("godpower_human"));
        Assert.True(Host.ClickButton("brushesCloseButton"));
        Assert.True(Globals.IsActive);
        Assert.True(GodpowersManager.Instance.IsActive("godpower_human"));

        Host.PressKey(KeyCode.Escape);
        Host.Frame();
        Windows.Instance.CloseAll();
        Assert.Null(Host.Find("exit"));
        Assert.True(Globals.IsActive);
        Assert.True(GodpowersManager.Instance.IsActive("godpower_human"));
    }

    [Fact]
    public void TabButtonsAndButtonsShowTheirTooltipsWhileHovered()
    {
        StartWorld();
        Host.Hover("spawningButton");
        Assert.True(Shows("Mobs") && Shows("Spawn a bunch of goofy little things"));

        Host.ClickButton("spawningButton");
        Host.Hover("humanspawn");
        Assert.True(Shows("Spawn Human") && !Shows("Mobs"));

        Host.Hover("nothing");
        Assert.False(Shows("Spawn Human"));
    }

    [Fact]
    public void ActorOverlayDrawsActivityAndNeedsWhileToggledOn()
    {
        Actor actor = StillHuman(StartWorld());
        Assert.DoesNotContain(Host.DrawnTexts, t => t.Contains("hunger"));

        Host.PressKey(KeyCode.F12);
        Host.Wait(1f);
        Host.ClickGui("STATS");
        Host.Frame();
        Host.ClickGui("Actor Debug Overlay");
        Host.Frames(2);
        Assert.True(DebugMenu.ShowActorOverlay);
        Assert.Contains(Host.DrawnTexts, t => t.StartsWith(AIActivity.Get(actor) + "\nhunger "));
    }
}
