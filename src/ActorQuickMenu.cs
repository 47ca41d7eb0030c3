/*
 * Shows a small panel for one selected actor with its name, activity, emotion and a smoothed
 * health bar. It also shows a live picture from an orthographic camera that is created for each
 * selection and renders into a render texture displayed in a RawImage. SetActor builds the camera
 * and publishes the actor through the static SelectedActor, then LateUpdate moves the camera over
 * the actor and refreshes the stats every frame. HideMenu and the disable and destroy callbacks
 * all go through CleanupCamera, which destroys the camera and texture and clears SelectedActor, so
 * the camera exists only while an actor is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Rendering.Universal;

public class ActorQuickMenu : MonoBehaviour
{

    [Header("UI Panels")]
    public GameObject mainVisualPanel;

    [Header("Actor Info")]
    public TMP_Text actorNameText;
    public TMP_Text activityText;
    public TMP_Text ass;

    [Header("Dynamic Actor Screen")]
    public RawImage cameraPanel;
    public Image healthFill;
    public TMP_Text healthText;
    /// <summary>
    /// Displayed health fraction from 0 to 1 that trails the real one. It is not reset when a new
    /// actor is set, so the bar slides over from the previous actor's value.
    /// </summary>
    private float _healthSmooth;

    private Actor currentActor;
    /// <summary>
    /// Lets other code see which actor is currently shown. It is set last in SetActor and cleared
    /// by every CleanupCamera call.
    /// </summary>
    public static Actor SelectedActor = null;

    [Header("Camera Settings")]
    public float cameraZoom = 2f;

    private Camera followCamera;
    private RenderTexture renderTexture;
    public int renderTextureResolution = 256;

    public void SetActor(Actor actor)
    {
        // A null actor closes the menu instead of showing it.
        if (actor == null)
        {
            HideMenu();
            return;
        }

        currentActor = actor;

        if (mainVisualPanel != null)
            mainVisualPanel.SetActive(true);
        else
            gameObject.SetActive(true);

        actorNameText.text = actor.actorName;

        // SetupFollowCamera runs CleanupCamera, which nulls SelectedActor, so SelectedActor has to
        // be assigned after it as done here.
        SetupFollowCamera();
        UpdateStats();
        SelectedActor = actor;
    }

    void UpdateStats()
    {
        // Exits quietly when nothing is shown, while a dead actor closes the menu.
        if (currentActor == null) return;

        if (currentActor.IsDead)
        {
            HideMenu();
            return;
        }

        if (activityText != null)
        {
            activityText.text = AIActivity.Get(currentActor);
        }

        float maxHealth = currentActor.stats.GetFloat("health");
        float current = currentActor.currentHealth;
        // Fraction of max health, e.g. 40 of 100 gives 0.4; a max of zero or less gives 0 instead
        // of dividing by zero.
        float pct = maxHealth > 0 ? current / maxHealth : 0f;

        // With a factor of deltaTime times 10 (about 0.167 at 60 fps), each frame covers about a
        // sixth of the remaining gap, so the fill eases toward the target instead of jumping.
        _healthSmooth = Mathf.Lerp(_healthSmooth, pct, Time.deltaTime * 10f);

        if (healthFill != null)
            healthFill.fillAmount = _healthSmooth;

        if (healthText != null)
            healthText.text = $"{currentActor.currentHealth} / {currentActor.stats.GetFloat("health")}";

        // Falls back to "Neutral" when the actor has no emotion object or its current emotion is
        // null.
        ass.text = currentActor?.emotion?.CurrentEmotion ?? "Neutral";
    }

    void SetupFollowCamera()
    {
        // Any camera and texture from an earlier selection are destroyed first, so each menu holds
        // at most one.
        CleanupCamera();

        renderTexture = new RenderTexture(
            renderTextureResolution,
            renderTextureResolution,
            16
        );
        // Point filtering keeps pixels sharp when the small texture is stretched across the panel.
        renderTexture.filterMode = FilterMode.Point;

        var cameraObj = new GameObject($"QuickMenuCamera_{currentActor.actorName}");
        followCamera = cameraObj.AddComponent<Camera>();
        // The URP camera data is set so this preview camera skips shadows, colour and depth
        // textures, and post-processing.
        var cameraData = followCamera.GetUniversalAdditionalCameraData();

        cameraData.renderShadows = false;
        cameraData.requiresColorOption = CameraOverrideOption.Off;
        cameraData.requiresDepthOption = CameraOverrideOption.Off;
        cameraData.renderPostProcessing = false;

        followCamera.orthographic = true;
        followCamera.orthographicSize = cameraZoom;
        followCamera.nearClipPlane = 0.1f;
        followCamera.farClipPlane = 100f;
        followCamera.cullingMask = -1;
        followCamera.clearFlags = CameraClearFlags.SolidColor;
        // Clearing to fully transparent black means the panel shows only what the camera draws.
        followCamera.backgroundColor = new Color(0, 0, 0, 0);

        followCamera.targetTexture = renderTexture;

        // A white tint shows the texture with its colours unchanged.
        if (cameraPanel != null)
        {
            cameraPanel.texture = renderTexture;
            cameraPanel.color = Color.white;
        }
    }

    void LateUpdate()
    {
        // With no actor the menu hides on every frame. CleanupCamera checks for null, so repeated
        // calls do nothing further.
        if (currentActor == null)
        {
            HideMenu();
            return;
        }

        if (followCamera != null)
        {
            // Only x and y follow the actor, while z stays fixed and rotation is reset so the
            // orthographic view stays straight on.
            Vector3 cameraPos = new Vector3(currentActor.position.x, currentActor.position.y, -400.9336f);
            followCamera.transform.position = cameraPos;
            followCamera.transform.rotation = Quaternion.identity;
        }

        UpdateStats();
    }

    public void HideMenu()
    {
        CleanupCamera();
        currentActor = null;

        if (mainVisualPanel != null)
            mainVisualPanel.SetActive(false);
        else
            gameObject.SetActive(false);
    }

    /// <summary>
    /// Hands the current actor to the first ActorWindow found, including inactive ones, shows the
    /// "actor" window and then closes this menu. Nothing happens if no ActorWindow exists.
    /// </summary>
    public void OpenFullActorWindow()
    {
        var actorWindow = FindObjectOfType<ActorWindow>(true);
        if (actorWindow == null) return;

        actorWindow.SetActor(currentActor);
        Windows.Instance.Show("actor");

        HideMenu();
    }

    public void centa()
    {
        ActorManager.Instance.CenterActor(currentActor);
    }

    void CleanupCamera()
    {
        // SelectedActor is cleared even when there is no camera to remove.
        SelectedActor = null;
        if (followCamera != null)
        {
            // The target texture is detached before the camera is destroyed and the texture
            // released.
            followCamera.targetTexture = null;
            Destroy(followCamera.gameObject);
        }

        if (renderTexture != null)
        {
            renderTexture.Release();
            Destroy(renderTexture);
            renderTexture = null;
        }
    }

    /// <summary>
    /// Deactivating the object, which HideMenu does when mainVisualPanel is unset, also frees the
    /// camera and texture.
    /// </summary>
    void OnDisable()
    {
        CleanupCamera();
    }

    void OnDestroy()
    {
        CleanupCamera();
    }
}
