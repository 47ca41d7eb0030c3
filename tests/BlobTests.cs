using System.Collections.Generic;
using System.IO;
using System.Linq;
using EngineHost;
using MapGen;
using UnityEngine;
using Xunit;

/// <summary>
/// Blobs (budding, massing, fusion up to the blobzilla, tree eating, stomp and devouring) and the
/// start flags (the mod loader, the hidden object), through the start's scenes.
/// </summary>
public class BlobTests
{
    /// <summary>
    /// The World scene on a wide patch of land, with the blob gathering points cleared.
    /// </summary>
    static Vector3 StartWorld()
    {
        ActorManager.BlobMassPosition = Vector3.zero;
        ActorManager.BlobmegaMassPosition = Vector3.zero;
        return TestWorld.Start(7, 10, 5);
    }

    static List<Actor> Spawn(string id, Vector3 centre, int count, float radius)
    {
        var actors = new List<Actor>();
        for (int i = 0; i < count; i++)
        {
            float a = i * Mathf.PI * 2f / count;
            actors.Add(ActorManager.Instance.Spawn(id, centre + new Vector3(Mathf.Cos(a), Mathf.Sin(a), 0f) * radius));
        }
        return actors;
    }

    /// <summary>
    /// Runs frames until done holds or the seconds pass; returns whether it holds.
    /// </summary>
    static bool WaitUntil(System.Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds && !done(); t += Host.FrameLength)
            Host.Frame();
        return done();
    }

    static int Count(string id) => ActorManager.Instance.GetAllActors().Count(a => a.Artifact.id == id && !a.IsDead);

    [Fact]
    public void BlobsBudThenMassIntoAMegaAndMegasIntoABlobzilla()
    {
        Vector3 land = StartWorld();
        Spawn("blob", land, 9, 1f);

        // Nine blobs are one short of a mass: they only wander.
        Host.Wait(19f);
        Assert.Equal(9, ActorManager.Instance.GetBlobCount());
        Assert.Equal(Vector3.zero, ActorManager.BlobMassPosition);

        // Budding at 20 s makes enough blobs; they gather and ten fuse into a blobmega.
        Assert.True(WaitUntil(() => ActorManager.Instance.GetMegaBlobCount() == 1, 30f));
        Actor mega = ActorManager.Instance.GetAllActors().First(a => a.Artifact.id == "blobmega");

        // Two more megas make three: they gather and fuse into the blobzilla.
        Spawn("blobmega", mega.position, 2, 1.5f);
        Assert.True(WaitUntil(() => Count("blobzilla") == 1, 5f));
        Assert.Equal(0, ActorManager.Instance.GetMegaBlobCount());
    }

    [Fact]
    public void BlobsAndMegasEatTrees()
    {
        Vector3 land = StartWorld();
        TreeInstance blobTree = TestWorld.PlantTree("cacti1", land + new Vector3(2f, 0f, 0f));
        ActorManager.Instance.Spawn("blob", land);
        Vector3 far = land + new Vector3(40f, 0f, 0f);
        TreeInstance megaTree = TestWorld.PlantTree("cacti1", far + new Vector3(1f, 0f, 0f));
        ActorManager.Instance.Spawn("blobmega", far);

        // A mega eats a tree in reach in big bites at once.
        Host.Frames(3);
        Assert.False(TreeManager.Instance._trees.ContainsValue(megaTree));
        Assert.True(TreeManager.Instance._trees.ContainsValue(blobTree));

        // A blob oozes over and nibbles the tree away, one bite a second.
        Assert.True(WaitUntil(() => !TreeManager.Instance._trees.ContainsValue(blobTree), 12f));
    }

    [Fact]
    public void BlobzillaCrushesDevoursAndStomps()
    {
        Vector3 land = StartWorld();
        var logs = new List<string>();
        Application.LogCallback record = (message, stack, type) => logs.Add(message);
        Application.logMessageReceivedThreaded += record;
        try
        {
            ActorManager.Instance.Spawn("blobzilla", land);
            Actor human = ActorManager.Instance.Spawn("human", land + new Vector3(-2f, 0f, 0f));
            TreeInstance tree = TestWorld.PlantTree("cacti1", land + new Vector3(2f, 0f, 0f));

            // Life in reach is crushed first, then the forest beside it is devoured.
            Host.Wait(1.5f);
            Assert.True(human.IsDead);
            Assert.False(TreeManager.Instance._trees.ContainsValue(tree));
            Assert.DoesNotContain("[Blobzilla] Ground stomp.", logs);

            // Every four seconds the ground is stomped.
            Host.Wait(3f);
            Assert.Contains("[Blobzilla] Ground stomp.", logs);
        }
        finally
        {
            Application.logMessageReceivedThreaded -= record;
        }
    }

    [Fact]
    public void MegasBelowThreeNeitherFuseNorFightEachOther()
    {
        Vector3 land = StartWorld();
        var megas = Spawn("blobmega", land, 2, 0.5f);

        Host.Wait(3f);
        Assert.Equal(2, ActorManager.Instance.GetMegaBlobCount());
        Assert.Equal(Vector3.zero, ActorManager.BlobmegaMassPosition);
        Assert.All(megas, m => Assert.Equal(300, m.currentHealth));
    }

    [Fact]
    public void ModdedStartLoadsModsAndRegistersTheirLibraries()
    {
        Host.Reset();
        string mods = Path.Combine(Application.dataPath, "Mods");
        Directory.CreateDirectory(mods);
        // The build copies the test mod beside the tests, in a subfolder unless built with -o.
        string built = Directory.GetFiles(System.AppContext.BaseDirectory, "TestMod.dll", SearchOption.AllDirectories).First(f => !f.StartsWith(mods));
        File.Copy(built, Path.Combine(mods, "TestMod.dll"), true);
        var logs = new List<string>();
        Application.LogCallback record = (message, stack, type) => logs.Add(message);
        Application.logMessageReceivedThreaded += record;
        try
        {
            StartTests.CommandLine("-launcher", "-modded");
            Scenes.Register();
            Host.LoadScene("Intro");
            Assert.Contains(logs, l => l.Contains("TestMod.dll"));

            // The World scene's catalogue gets the mod's library before Tabs builds its buttons.
            Scenes.Register();
            Host.LoadScene("World");
            Host.Frame();
            Assert.Equal("Mod Critter", ArtifactManager.Instance.Get<ActorArtifact>("mod_critter").displayName);
            Assert.NotNull(ArtifactManager.Instance.Get<ActorArtifact>("blob"));
            Assert.True(Host.ClickButton("spawningButton") && Host.ClickButton("modcritterspawn"));
            Assert.True(GodpowersManager.Instance.IsActive("godpower_mod_critter"));
        }
        finally
        {
            Application.logMessageReceivedThreaded -= record;
            Directory.Delete(mods, true);
        }
    }

    [Fact]
    public void WithoutTheLauncherFlagTheGameQuits_UnmoddedItMakesTheHiddenObjectAndNoLoader()
    {
        // Without -launcher, Init warns and quits before making either.
        StartTests.CommandLine("-modded");
        Host.Reset();
        Scenes.Register();
        Host.LoadScene("Intro");
        Assert.True(Host.QuitRequested);
        Assert.Null(Host.Find("HiddenObject"));
        Assert.Null(Object.FindObjectOfType<ModLoader>(true));

        StartTests.CommandLine("-launcher");
        Host.Reset();
        Scenes.Register();
        Host.LoadScene("Intro");
        Assert.False(Host.QuitRequested);
        Assert.NotNull(Host.Find("HiddenObject").GetComponent<DankIsGay>());
        Assert.Null(Object.FindObjectOfType<ModLoader>(true));
    }
}
