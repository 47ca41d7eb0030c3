/*
 * Opens and closes windows by string id and keeps the game state and the godpower in step with
 * whether any window is open. Show sets the state to Inactive, shelves the godpower when the first
 * window opens, and closes the tab panel. Close and BitchSHitCloseA remove a window from the open
 * set, and once the set is empty they unshelve the power and set the state back to Active. The
 * instance persists across scene loads, and a second one destroys itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Windows : MonoBehaviour
{
    public List<Window> windows = new List<Window>();
    public HashSet<Window> openWindows = new HashSet<Window>();
    public Tabs tabs;

    public static Windows Instance { get; private set; }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    // windows show and close methods

    public void Show(string id)
    {
        // An unknown id logs a warning and changes nothing.
        var window = windows.FirstOrDefault(x => x.id == id);

        if (window == null)
        {
            Debug.LogWarning($"[Windows] No window with id '{id}'");
            return;
        }

        if (!window.gameObject.activeSelf)
            window.gameObject.SetActive(true);

        Globals.Instance.gameState = GameState.Inactive;
        // The first window to open shelves the power and the last to close unshelves it, so the
        // two stay paired.
        if (openWindows.Count == 0)
            GodpowersManager.Instance.ShelvePower();

        if (tabs != null)
        {
            tabs.CloseTab();
        }

        window.Open();

        // The set holds each window once, so reopening a window that is already open does not
        // shelve the power again.
        if (!openWindows.Contains(window))
            openWindows.Add(window);
    }

    public void Close(string id)
    {
        var window = windows.FirstOrDefault(x => x.id == id);
        if (window == null) return;

        window.Close();
        // Unshelves only when this call actually removed the last open window, so closing a window
        // that was not open cannot unshelve.
        if (openWindows.Remove(window) && openWindows.Count == 0)
            GodpowersManager.Instance.UnshelvePower();

        if (openWindows.Count == 0)
            Globals.Instance.gameState = GameState.Active;
    }

    /// <summary>
    /// Does the same bookkeeping as Close but never calls the window's own Close.
    /// </summary>
    public void BitchSHitCloseA(string id)
    {
        var window = windows.FirstOrDefault(x => x.id == id);
        if (window == null) return;

        if (openWindows.Remove(window) && openWindows.Count == 0)
            GodpowersManager.Instance.UnshelvePower();

        if (openWindows.Count == 0)
            Globals.Instance.gameState = GameState.Active;
    }

    public void CloseAll()
    {
        // Loops over a snapshot, so the set can change during the loop without breaking the
        // enumeration.
        foreach (var window in openWindows.ToArray())
            window.Close();

        openWindows.Clear();
        // Unshelves and sets the state to Active unconditionally, even when no window was open.
        GodpowersManager.Instance.UnshelvePower();
        Globals.Instance.gameState = GameState.Active;
    }

    public bool IsOpen(string id)
    {
        return openWindows.Any(w => w.id == id);
    }
}
