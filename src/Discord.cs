/*
 * Publishes a Discord rich presence through the DiscordRPC client that describes the current
 * world. The client is created in Start and pumped every frame with Invoke. Once per
 * updateInterval it is given a fresh presence built from whichever world managers exist. At
 * application quit it is cleared and disposed. Every manager lookup is guarded, so the presence
 * still builds, with zero counts and "Unknown" labels, before the world is loaded.
 */
using DiscordRPC;
using UnityEngine;

public class Discord : MonoBehaviour
{
    public static Discord Instance;

    [SerializeField] private string applicationId = "YOUR_DISCORD_APPLICATION_ID";
    [SerializeField] private float updateInterval = 1.0f;

    private DiscordRpcClient client;
    /// <summary>
    /// Captured once in Start, so the elapsed time Discord shows covers the whole session and does
    /// not restart on each presence update.
    /// </summary>
    private System.DateTime startTime;
    private float updateTimer;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void Start()
    {
        startTime = System.DateTime.UtcNow;

        client = new DiscordRpcClient(applicationId);
        client.Initialize();

        UpdatePresence();
    }

    private void Update()
    {
        // Covers frames that run before Start has created the client and frames after
        // OnApplicationQuit has set it to null.
        if (client == null) return;

        updateTimer += Time.deltaTime;
        if (updateTimer >= updateInterval)
        {
            // Resetting to zero instead of subtracting the interval drops any overshoot, so
            // updates come at least one interval apart.
            updateTimer = 0;
            UpdatePresence();
        }

        // Invoke runs every frame, not only on update frames, so the client's queued messages keep
        // being processed.
        client.Invoke();
    }

    private void UpdatePresence()
    {
        int actorCount = ActorManager.Instance != null ? ActorManager.Instance.GetAllActors().Count : 0;
        int nationCount = NationManager.Instance != null ? NationManager.Instance.nations.Count : 0;

        int provinceCount = 0;
        if (NationManager.Instance != null)
        {
            foreach (var nation in NationManager.Instance.nations)
            {
                provinceCount += nation.provinces.Count;
            }
        }

        // The raw planetType string becomes the image hover text, while the Details line uses the
        // artifact's planetName looked up with that same id.
        string planetLabel = MapGen.MapBox.instance != null
            ? MapGen.MapBox.instance.planetType
            : "Unknown World";

        PlanetArtifact planet = ArtifactManager.Instance != null && MapGen.MapBox.instance != null
            ? ArtifactManager.Instance.Get<PlanetArtifact>(MapGen.MapBox.instance.planetType)
            : null;

        string displayPlanetName = planet != null ? $"On a {planet.planetName} planet" : "On Unknown planet";

        if (GodpowersManager.Instance != null)
        {
            GodpowerArtifact activeGodpower = GodpowersManager.Instance._activeGodpower;
            if (activeGodpower != null)
            {
                // Falls back to the id when the display name is blank; if both are blank, no
                // godpower suffix is added. An example result is "On a X planet • Using Y".
                string godName = !string.IsNullOrWhiteSpace(activeGodpower.name) ? activeGodpower.name : activeGodpower.id;
                if (!string.IsNullOrWhiteSpace(godName))
                {
                    displayPlanetName += $" • Using {godName}";
                }
            }
        }

        var presence = new RichPresence
        {
            Details = displayPlanetName,
            State = $"{actorCount} Actors | {nationCount} Nations",
            Timestamps = new Timestamps(startTime),
            Assets = new Assets
            {
                LargeImageKey = "w",
                LargeImageText = planetLabel
            }
        };

        client.SetPresence(presence);
    }

    private void OnApplicationQuit()
    {
        if (client != null)
        {
            client.ClearPresence();
            client.Dispose();
            client = null;
        }
    }
}
