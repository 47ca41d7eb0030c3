using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads every assembly in the Mods folder beside the game and, after the first scene load that
/// finds the ArtifactManager, registers the artifact libraries found in them, in Priority order as
/// the game's own.
/// </summary>
public class ModLoader : MonoBehaviour
{
    private readonly List<Assembly> mods = new List<Assembly>();

    void Awake()
    {
        // With no Mods folder nothing is loaded.
        string folder = Path.Combine(Application.dataPath, "Mods");
        if (!Directory.Exists(folder))
            return;

        foreach (string file in Directory.GetFiles(folder, "*.dll"))
        {
            mods.Add(Assembly.LoadFrom(file));
            Debug.Log("[ModLoader] Loaded mod " + Path.GetFileName(file));
        }
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Registers once, when a loaded scene has the ArtifactManager: the scene's objects have woken
    /// but none has started, so the tabs and the map are built with the mods' artifacts. The mods'
    /// libraries run after the game's, so a mod's artifact overwrites a game artifact with the same
    /// id.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (ArtifactManager.Instance == null)
            return;
        SceneManager.sceneLoaded -= OnSceneLoaded;

        // Higher Priority registers first, as in ArtifactManager.
        var libraries = mods.SelectMany(m => m.GetTypes())
            .Where(t => t.IsSubclassOf(typeof(ArtifactLibrary)) && !t.IsAbstract)
            .Select(t => (ArtifactLibrary)Activator.CreateInstance(t))
            .OrderByDescending(l => l.Priority);
        foreach (var library in libraries)
            library.Register();
    }
}
