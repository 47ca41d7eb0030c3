/*
 * Creates one Species object per species artifact id on demand, caches it and links actors to it.
 * Registering an actor looks up or creates its species from the actor's artifact, sets the actor's
 * species, and adds the actor to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpeciesManager : MonoBehaviour
{
    public static SpeciesManager Instance { get; private set; }

    private Dictionary<string, Species> species = new();

    private void Awake()
    {
        Instance = this;
    }

    public Species GetOrCreate(string speciesArtifactId)
    {
        if (species.TryGetValue(speciesArtifactId, out var s))
            return s;

        var artifact = ArtifactManager.Instance
            .Get<SpeciesArtifact>(speciesArtifactId);

        // A missing artifact is not cached, so every later request for that id looks it up again
        // and logs the warning again.
        if (artifact == null)
        {
            Debug.LogWarning($"[SpeciesManager] SpeciesArtifact '{speciesArtifactId}' not found");
            return null;
        }

        s = new Species(artifact);
        species[speciesArtifactId] = s;
        return s;
    }

    public void RegisterActor(Actor actor)
    {
        var speciesId = actor.Artifact.speciesArtifactId;
        // Actors with no species id are left without a species.
        if (string.IsNullOrEmpty(speciesId))
            return;

        var s = GetOrCreate(speciesId);
        // Assigned even when the lookup failed, so actor.species can end up null.
        actor.species = s;
        s?.AddActor(actor);
    }

    public void UnregisterActor(Actor actor)
    {
        // Removes the actor from every species, not only the one it belongs to.
        foreach (var s in species.Values)
            s.RemoveActor(actor);
    }
}
