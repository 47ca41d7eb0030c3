/*
 * Keeps one persistent global object that holds the current game state and opens the exit window
 * when Escape is pressed.
 */
using UnityEngine;

public class Globals : MonoBehaviour
{
    public GameState gameState;
    public static Globals Instance { get; private set; }

    private void Awake()
    {
        // A second copy destroys its own object, so the first instance stays and keeps living
        // across scene loads.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Windows.Instance.Show("exit");
    }

    /// <summary>
    /// Returns false when no instance exists yet.
    /// </summary>
    public static bool IsActive => Instance != null && Instance.gameState == GameState.Active;
}
