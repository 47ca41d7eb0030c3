/*
 * Checks that adding an ArtifactManager to a fresh GameObject fills its shared catalogue, so
 * lookups by type and id find registered artifacts and return null otherwise.
 */
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

/// <summary>
/// The artifact catalogue, as an ArtifactManager woken in a scene builds it.
/// </summary>
public class CatalogueTests
{
    [Fact]
    public void ManagerRegistersEveryLibraryOnWake()
    {
        Host.Reset();
        // No frame runs before the lookups, so the catalogue must be filled as the component is
        // added.
        new GameObject("ArtifactManager").AddComponent<ArtifactManager>();

        var catalogue = ArtifactManager.Instance;
        Assert.Equal("Human", catalogue.Get<ActorArtifact>("human").displayName);
        Assert.Equal(6, catalogue.GetAll<TabArtifact>().Count());
        Assert.NotNull(catalogue.Get<ProfessionArtifact>("factory_worker"));
        Assert.Null(catalogue.Get<ActorArtifact>("no_such_actor"));
        // The id "human" exists as an actor, but asking for it as a tree gives null.
        Assert.Null(catalogue.Get<TreeArtifact>("human"));
    }
}
