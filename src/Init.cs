/*
 * Checks the command-line arguments on startup. Without -launcher it quits. With -modded as well,
 * it creates a persistent ModLoader object; otherwise it creates a plain object with a different
 * component.
 */
using UnityEngine;

public class Init : MonoBehaviour
{
    void Awake()
    {
        var args = System.Environment.GetCommandLineArgs();
        var hasLauncher = false;
        var hasModded = false;
        foreach (var arg in args)
        {
            if (arg == "-launcher") hasLauncher = true;
            if (arg == "-modded") hasModded = true;
        }

        // Application.Quit has no effect in the editor, so the return is what stops the rest of
        // Awake from running.
        if (!hasLauncher){Debug.LogWarning("Missing -launcher argument. Exiting game...");Application.Quit(); return;}

        if (hasModded && hasLauncher)
        {
            var modLoaderObj = new GameObject("ModLoader");
            modLoaderObj.AddComponent<ModLoader>();
            DontDestroyOnLoad(modLoaderObj);
        }else{
            var hiddenOBJ = new GameObject("HiddenObject");
            hiddenOBJ.AddComponent<DankIsGay>();
        }
    }
}
