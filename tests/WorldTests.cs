/*
 * Loads the World scene and checks its parts. Map tiles and the far picture must come from the
 * planet's biome group, with trees on land. The calendar rolls days, months and years and fires
 * its events, and the date UI follows it. Sun, tint and shadows follow the date. The camera pans,
 * zooms and switches render modes, and nation cells are claimed and released. Date-driven checks
 * freeze time with HoldDate so the lighting is read at a known point of the year.
 */
using System;
using System.Linq;
using EngineHost;
using MapGen;
using TMPro;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The world scene as the start builds it — map generation, calendar and date UI, lighting
/// and shadows, camera and render modes — plus the rules they rest on.
/// </summary>
public class WorldTests
{
    static MapBox LoadWorld()
    {
        Host.Reset();
        // These flags and the time scale are static and survive Host.Reset. Tests change them, so
        // every load sets them back first.
        DebugMenu.TimeActive = true;
        DebugMenu.FarRenderEnabled = true;
        Calenda.SetTimeScale(1f);
        Scenes.Register();
        Host.LoadScene("World");
        Host.Frame();
        return MapBox.instance;
    }

    static void Near(float expected, float actual, float tolerance = 0.01f)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    /// <summary>
    /// Sets the date and holds it there, so the lighting reads that point of the year. Two frames:
    /// actor views update before the light does in a frame.
    /// </summary>
    static void HoldDate(int monthIndex, int day)
    {
        Calenda.SetDate(1, monthIndex, day);
        Calenda.SetTimeScale(0f);
        Host.Frames(2);
    }

    // ─── world generation ───────────────────────────────────────────────────

    [Fact]
    public void MapHoldsOnlyThePlanetsBiomesTreesOnLandAndAFarPicture()
    {
        MapBox map = LoadWorld();
        var catalogue = ArtifactManager.Instance;
        string groupId = catalogue.Get<PlanetArtifact>(map.planetType).biomeGroupId;
        // The allowed biomes are those of the planet's biome group. Every tile's sprite must come
        // from one of them.
        var biomes = catalogue.Get<BiomeGroupArtifact>(groupId).biomeIds.Select(catalogue.Get<BiomeArtifact>).ToList();
        var sprites = biomes.SelectMany(b => b.tileSprites).ToHashSet();
        foreach (string id in new[] { "sand", "rock" })
            Assert.Same(Resources.Load<Sprite>($"tiles/{id}/tile_0"), catalogue.Get<BiomeArtifact>(id).tileSprites[0]);
        Texture2D far = map.farPlanetSprite.sprite.texture;
        // The far picture has one pixel per map column, and each pixel is one of its biome's two
        // far colours.
        Assert.Equal(map.width, far.width);

        int ocean = 0;
        for (int x = 0; x < map.width; x++)
        {
            for (int y = 0; y < map.height; y++)
            {
                var cell = new Vector3Int(x, y, 0);
                BiomeArtifact biome = map.GetBiomeAtCell(cell);
                Assert.Contains(biome, biomes);
                Assert.Contains(((Tile)map.GetTileAtCell(cell)).sprite, sprites);
                Color pixel = far.GetPixel(x, y);
                Assert.True(pixel == biome.FarColor || pixel == biome.FarColor2);
                // A cell is walkable exactly when its biome is not ocean.
                Assert.Equal(!biome.isOceanBiome, map.IsWalkable(map.tilemap.GetCellCenterWorld(cell)));
                if (biome.isOceanBiome) ocean++;
            }
        }
        // The map has at least one ocean cell and at least one land cell.
        Assert.InRange(ocean, 1, map.width * map.height - 1);

        var trees = TreeManager.Instance._trees.Values.ToList();
        Assert.NotEmpty(trees);
        foreach (TreeInstance tree in trees)
        {
            BiomeArtifact biome = map.GetBiomeAtCell(tree.CellPosition);
            Assert.False(biome.isOceanBiome);
            Assert.Contains(tree.Artifact.id, biome.treeIds);
            Assert.NotEqual("wisp", tree.Artifact.id);
        }
        // Lookups outside the map return null rather than throwing.
        Assert.Null(map.GetBiomeAtCell(new Vector3Int(-1, 0, 0)));
        Assert.Null(map.GetTileAtWorldPosition(new Vector3(map.width + 0.5f, 0.5f, 0f), out _));
    }

    [Fact]
    public void WalkabilityFollowsTheDebugMenusTileCheck()
    {
        MapBox map = LoadWorld();
        var offMap = new Vector3(-5f, -5f, 0f);
        // Off the map is unwalkable while TimeActive is set. With it cleared, IsWalkable returns
        // true even there, so the flag is restored afterwards.
        Assert.False(map.IsWalkable(offMap));

        DebugMenu.TimeActive = false;
        Assert.True(map.IsWalkable(offMap));
        DebugMenu.TimeActive = true;
    }

    // ─── calendar and date UI ───────────────────────────────────────────────

    [Fact]
    public void DaysRollIntoMonthsAndYearsWithTheirEventsAndTheDateUIFollows()
    {
        LoadWorld();
        int days = 0, months = 0, years = 0;
        Action onDay = () => days++, onMonth = () => months++, onYear = () => years++;
        Calenda.OnDayChanged += onDay;
        Calenda.OnMonthChanged += onMonth;
        Calenda.OnYearChanged += onYear;
        try
        {
            // 0.05 s frames at 120x add 6 s, more than a 5 s day, so each frame turns one day.
            Calenda.SetDate(1, 7, 14);
            Calenda.SetTimeScale(120f);
            Host.Frame();
            Assert.Equal((15, 7, 1, 0, 0), (Calenda.Day, Calenda.MonthIndex, days, months, years));
            Host.Frame();
            // Day 15 of month index 7 rolls to day 1 of month 0 in year 2. So a month has 15 days,
            // month 7 is the last, and a year is 8 × 15 = 120 days. Month and year events fire
            // once each.
            Assert.Equal((1, 0, 2, 2, 1, 1), (Calenda.Day, Calenda.MonthIndex, Calenda.Year, days, months, years));
            // The text shows day/month/year, with the month index shown plus one.
            Assert.Equal("01/01/0002", Host.Find("DateText").GetComponent<TextMeshProUGUI>().text);
            Near(Calenda.DayProgress, Host.Find("DayBarFill").GetComponent<Image>().fillAmount);

            // At 500x a 0.05 s frame holds five days, and all five turn in it.
            Calenda.SetTimeScale(500f);
            Host.Frame();
            // 0.05 s × 500 = 25 s, which is five 5 s days: day 1 becomes 6 and the day count goes
            // from 2 to 7.
            Assert.Equal((6, 7), (Calenda.Day, days));
            Assert.True(Calenda.DayProgress < 1f);

            Calenda.SetTimeScale(0f);
            float timer = Calenda.Instance.dayTimer;
            Host.Wait(1f);
            // A time scale of 0 freezes the day timer completely, even over a full second.
            Assert.Equal(timer, Calenda.Instance.dayTimer);
        }
        finally
        {
            Calenda.OnDayChanged -= onDay;
            Calenda.OnMonthChanged -= onMonth;
            Calenda.OnYearChanged -= onYear;
            Calenda.SetTimeScale(1f);
        }
    }

    [Fact]
    public void CycleProgressIsTheFractionOfTheWholeYear()
    {
        LoadWorld();
        HoldDate(4, 1);
        // Month index 4, day 1 is day 4 × 15 + 1 = 61 of 120. Month 7, day 15 is day 120, which
        // wraps to 0.
        Near(61f / 120f, Calenda.GetGlobalCycleProgress(), 0.001f);
        HoldDate(7, 15);
        Near(0f, Calenda.GetGlobalCycleProgress(), 0.001f);
        // HoldDate left time frozen, so the scale is put back here.
        Calenda.SetTimeScale(1f);
    }

    // ─── lighting and shadows ───────────────────────────────────────────────

    [Fact]
    public void SunFollowsTheCalendarAndDrivesTintAndShadows()
    {
        MapBox map = LoadWorld();
        Vector3 centre = Camera.main.transform.position;
        centre.z = 0f;
        Vector3Int cell = map.tilemap.WorldToCell(centre);
        BuildingManager.Instance.SpawnBuilding(ArtifactManager.Instance.Get<BuildingArtifact>("campfire"), cell, map.tilemap, map.transform);
        ActorManager.Instance.Spawn("human", centre + Vector3.right);

        // Noon: a quarter of the year, 30 of 120 days.
        HoldDate(1, 15);
        Near(1f, LightEngine.Instance.Intensity);
        Vector3 dir = LightEngine.Instance.CurrentLightDir;
        Near(0f, dir.x);
        Assert.True(dir.y > 0.8f);
        Near(0f, Host.Find("Post_ScreenTint").GetComponent<SpriteRenderer>().color.a);
        // At noon the tilemap's red goes above 1, and the ambient light is plain white.
        Assert.True(map.tilemap.color.r > 1f);
        Assert.Equal(Color.white, RenderSettings.ambientLight);

        // Tree, campfire and actor shadows are all visible at noon, and the tree shadow takes the
        // manager's full shadow alpha.
        TreeInstance tree = TreeManager.Instance._trees.Values.First(t => t.shadowRenderer != null);
        Near(TreeManager.Instance.shadowColor.a, tree.shadowRenderer.color.a);
        Assert.True(Host.Find("building_campfire_Shadow").activeSelf);
        Assert.True(Host.Find("ActorShadow").GetComponent<SpriteRenderer>().color.a > 0f);

        // Three quarters of the year: night, no sun, full night tint, shadows faded.
        HoldDate(5, 15);
        Near(0f, LightEngine.Instance.Intensity);
        Assert.True(RenderSettings.ambientLight.b < 0.1f);
        LightOverlay overlay = Camera.main.GetComponent<LightOverlay>();
        Near(overlay.nightColor.a, Host.Find("Post_ScreenTint").GetComponent<SpriteRenderer>().color.a);
        Near(0f, tree.shadowRenderer.color.a);
        Near(0f, Host.Find("ActorShadow").GetComponent<SpriteRenderer>().color.a);
        Calenda.SetTimeScale(1f);
    }

    // ─── camera and render modes ────────────────────────────────────────────

    [Fact]
    public void KeysPanScrollZoomsOutToFarModeTheDebugToggleAndCenterActorReturn()
    {
        MapBox map = LoadWorld();
        Camera cam = Camera.main;
        Playa playa = cam.GetComponent<Playa>();
        Vector3 start = cam.transform.position;

        Host.HoldKey(KeyCode.D);
        Host.Wait(1f);
        Host.ReleaseKey(KeyCode.D);
        Host.Frame();
        // Holding D for a second moves the camera more than 5 units right, with y unchanged.
        Assert.True(cam.transform.position.x > start.x + 5f);
        Near(start.y, cam.transform.position.y);

        Host.Scroll(-50f);
        Host.Wait(2f);
        // Scrolling out far enough reaches the maximum orthographic size. That switches to far
        // mode, which shows the far picture and hides the tilemap.
        Near(playa.maxOrthographicSize, cam.orthographicSize, 0.5f);
        Assert.Equal(GameRenderMode.FarMode, RenderModeSystem.Instance.CurrentMode);
        Assert.True(map.farPlanetSprite.enabled);
        Assert.False(map.tilemap.gameObject.activeSelf);

        // The debug menu's Far Render System toggle, in its STATS panel, turns the far mode off.
        Host.PressKey(KeyCode.F12);
        Host.Wait(0.5f);
        Host.ClickGui("STATS");
        Host.Frame();
        Host.ClickGui("Far Render System");
        // Two frames after the toggle, the mode is back to short, with the tilemap shown and the
        // far picture off. The static flag is set again afterwards.
        Host.Frames(2);
        Assert.False(DebugMenu.FarRenderEnabled);
        Assert.Equal(GameRenderMode.ShortMode, RenderModeSystem.Instance.CurrentMode);
        Assert.False(map.farPlanetSprite.enabled);
        Assert.True(map.tilemap.gameObject.activeSelf);
        DebugMenu.FarRenderEnabled = true;

        Actor actor = ActorManager.Instance.Spawn("human", new Vector3(20f, 30f, 0f));
        ActorManager.Instance.CenterActor(actor);
        Host.Wait(2f);
        // CenterActor moves the camera to the actor's x and y, keeps its z, and zooms to 10 above
        // the minimum size, which is back in short mode.
        Near(20f, cam.transform.position.x, 0.1f);
        Near(30f, cam.transform.position.y, 0.1f);
        Near(start.z, cam.transform.position.z);
        Near(playa.minOrthographicSize + 10f, cam.orthographicSize, 0.1f);
        Assert.Equal(GameRenderMode.ShortMode, RenderModeSystem.Instance.CurrentMode);
    }

    // ─── Nation grid ────────────────────────────────────────────────────────

    [Fact]
    public void FoundingClaimsTheCapitalCellAndAbandoningReleasesIt()
    {
        LoadWorld();
        Actor founder = ActorManager.Instance.Spawn("human", new Vector3(64.5f, 64.5f, 0f));
        Nation nation = NationManager.Instance.FoundNation(founder, "Testland");
        Province province = nation.provinces[0];
        NationGrid grid = NationGrid.Instance;
        Vector3Int cell = grid.WorldToNationCell(founder.position);

        // A founder at 64.5, 64.5 falls in nation cell (4, 4), so one nation cell spans many map
        // tiles.
        Assert.Equal(new Vector3Int(4, 4, 0), cell);
        Assert.True(grid.IsClaimed(cell));
        Assert.Equal(cell, province.GetCenterTile());
        Assert.NotNull(province.campfire);
        Color shown = grid.nationTilemap.GetColor(cell);
        Near(nation.color.r, shown.r);
        // The same founder cannot found a second nation; the call returns null.
        Assert.Null(NationManager.Instance.FoundNation(founder, "Again"));

        NationManager.Instance.AbandonNation(nation);
        Assert.False(grid.IsClaimed(cell));
        Assert.False(grid.nationTilemap.HasTile(cell));
        // Abandoning unclaims the cell and clears its tile, yet the province's own claimedTiles
        // still lists the cell.
        Assert.Contains(cell, province.claimedTiles);
    }
}
