/*
 * Base type for all data definitions, plus the registry that holds them. Artifact carries an id
 * and a hash, and ArtifactBuilder wraps one instance for fluent setup. When the ArtifactManager
 * singleton wakes, it finds ArtifactLibrary subclasses by reflection, creates them, sorts them
 * highest Priority first and calls Register on each. Artifacts are stored by their compile-time
 * type, then by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

[System.Serializable]
public abstract class Artifact {
    public string id;
    public string hash;
    protected Artifact(string id) { this.id = id; }
}

/// <summary>
/// TBuilder is the concrete builder type, so Configure returns it and chained calls keep the
/// subclass setters.
/// </summary>
public abstract class ArtifactBuilder<TBuilder, TArtifact> 
    where TBuilder : ArtifactBuilder<TBuilder, TArtifact> 
    where TArtifact : Artifact {
    
    protected TArtifact instance;

    protected ArtifactBuilder(TArtifact artifact) { instance = artifact; }

    public TBuilder Configure(Action<TArtifact> action) {
        action(instance);
        return (TBuilder)this;
    }
    /// <summary>
    /// Returns the same instance, not a copy, so later builder calls still change the built
    /// artifact.
    /// </summary>
    public TArtifact Build() => instance;
}

public abstract class ArtifactLibrary {
    public abstract void Register(); // The "Self-Registration" Hook
    public virtual int Priority => 0;
}

public class ArtifactManager : MonoBehaviour {
    public static ArtifactManager Instance { get; private set; }

    private Dictionary<Type, Dictionary<string, Artifact>> _registry = new Dictionary<Type, Dictionary<string, Artifact>>();

    void Awake() {
        // A second manager destroys itself; the first one persists across scene loads.
        if (Instance != null) { Destroy(gameObject); return; }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        InitializeLibraries();
    }

    void InitializeLibraries() {
        // Only the executing assembly is scanned, and each library needs a parameterless
        // constructor for Activator.
        var libraryTypes = Assembly.GetExecutingAssembly().GetTypes()
            .Where(t => t.IsSubclassOf(typeof(ArtifactLibrary)) && !t.IsAbstract);

        foreach (var library in libraryTypes.Select(t => (ArtifactLibrary)Activator.CreateInstance(t)).OrderByDescending(l => l.Priority)) {
            library.Register();
        }
    }

    // --- Generic API ---
    public void Register<T>(T artifact) where T : Artifact {
        // The key is typeof(T) at the call site, so an artifact registered as ActorArtifact is not
        // found by Get<Artifact>. Registering the same id again replaces the earlier entry.
        var type = typeof(T);
        if (!_registry.ContainsKey(type)) _registry[type] = new Dictionary<string, Artifact>();
        _registry[type][artifact.id] = artifact;
    }

    public T Get<T>(string id) where T : Artifact {
        // An unknown type or id gives null rather than an exception.
        if (_registry.TryGetValue(typeof(T), out var dict) && dict.TryGetValue(id, out var artifact))
            return artifact as T;
        return null;
    }

    public IEnumerable<T> GetAll<T>() where T : Artifact {
        if (_registry.TryGetValue(typeof(T), out var dict))
            return dict.Values.Cast<T>();
        return Enumerable.Empty<T>();
    }
}
