/*
 * Renders one Actor as a bobbing, flipping, shadowed sprite and handles mouse hover, clicks, and
 * the damage, sleep and death animations. Init must run first: it creates the renderer, collider
 * and tooltip and subscribes to the actor's damage and death events, except for blob actors, which
 * get none of these. UpdateView is public and this class never calls it; each time it runs it
 * moves the sprite to the actor's position, while Update only polls hover. The flip, sleep, recoil
 * and death coroutines and UpdateView all write the same transform scale, rotation and position,
 * and the fields recoilOffset, dying and isHovering carry state between them.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class ActorView : MonoBehaviour
{
    /// <summary>
    /// Set by Init. HandleHover reads it every Update, so Init must run before the first frame.
    /// </summary>
    public Actor actor;

    /// <summary>
    /// Created in Init and left null for blobs; UpdateSleepAnimation checks for null for that
    /// reason.
    /// </summary>
    SpriteRenderer renderer;
    /// <summary>
    /// Set by HandleDeath. Once set, UpdateView and HandleDamaged return early, so the death
    /// coroutine alone drives the sprite.
    /// </summary>
    bool dying;
    /// <summary>
    /// Starts false. HandleFlip compares it to the sign of movement, and HandleDamaged uses it to
    /// recoil in the opposite direction.
    /// </summary>
    private bool facingRight = false;
    /// <summary>
    /// Kept so that a new flip can stop a flip that is still running.
    /// </summary>
    private Coroutine flipRoutine;

    private SpecialTooltipTarget tooltipData;
    /// <summary>
    /// Set only on pointer enter and leave in HandleHover. UpdateView reads it to keep the yellow
    /// tint while hovering.
    /// </summary>
    private bool isHovering;

    /// <summary>
    /// A single reused block. Colors go through it as per-renderer overrides, so the shared
    /// material from ActorMaterials is not changed.
    /// </summary>
    private MaterialPropertyBlock mpb;

    /// <summary>
    /// The bob is sin(Time.time * 20) * 0.08, which repeats about every 0.31 s and moves at most
    /// 0.08 units up or down.
    /// </summary>
    private float bounceSpeed = 20f;
    private float bounceAmount = 0.08f;

    /// <summary>
    /// The ground position from the previous UpdateView. Its x difference decides flips, so bounce
    /// and recoil never cause a flip.
    /// </summary>
    private Vector3 lastActorPos;
    private static readonly int ColorProp = Shader.PropertyToID("_Color");

    private Coroutine sleepRoutine;
    /// <summary>
    /// Set true whenever UpdateSleepAnimation sees the actor awake, and cleared only when a new
    /// sleep routine starts. It ends SleepAnimation's hold loop.
    /// </summary>
    private bool sleepInterrupted;

    /// <summary>
    /// Scales the light-based shadow stretch. With 0.5, stretch runs from 0.1 in full darkness to
    /// 0.6 at full intensity.
    /// </summary>
    public float shadowScaleMultiplier = 0.5f;

    /// <summary>
    /// The 0.35 alpha is multiplied by light intensity each update, e.g. intensity 0.5 gives alpha
    /// 0.175.
    /// </summary>
    public Color shadowColor = new Color(0f, 0f, 0f, 0.35f);
    public GameObject shadowObject;
    public SpriteRenderer shadowRenderer;

    private Coroutine recoilRoutine;
    private float recoilDistance = 0.12f;   // how far they lurch
    private float recoilDuration = 0.12f;   // total time
    /// <summary>
    /// Animated by DamageRecoil and added to the position by UpdateView each time it runs, so the
    /// recoil only shows through UpdateView.
    /// </summary>
    private Vector3 recoilOffset = Vector3.zero;

    /// <summary>
    /// Blob actors return at once, with no renderer, collider, tooltip or event subscriptions;
    /// UpdateView and HandleHover check isBlob for the same reason.
    /// </summary>
    public virtual void Init(Actor actor)
    {
        this.actor = actor;
        if(this.actor.isBlob == true)
        {
            return;
        }

        renderer = gameObject.AddComponent<SpriteRenderer>();
        // Eggs use a fixed resource sprite instead of the artifact's sprite.
        renderer.sprite = actor.IsEgg
            ? Resources.Load<Sprite>("actors/egg")
            : actor.Artifact.sprite;
        renderer.material = ActorMaterials.GetMaterial(actor.Artifact);

        Vector3 pos = actor.position;
        transform.position = pos;
        // Seeding lastActorPos makes the first UpdateView see zero movement, so it does not start
        // a flip.
        lastActorPos = pos;

        var col = gameObject.AddComponent<BoxCollider2D>();
        // The collider takes the sprite's unscaled bounds; the transform scale set below then
        // scales it with the sprite.
        col.size = renderer.sprite.bounds.size;

        mpb = new MaterialPropertyBlock();
        // mpb must exist before this call, since ResetHighlight writes through it.
        ResetHighlight();

        // Eggs and babies use babySize and adults use adultSize, e.g. adultSize 3 gives scale (3,
        // 3, 1).
        float size = actor.IsEgg ? actor.sizy.babySize :
             actor.IsBaby ? actor.sizy.babySize : actor.sizy.adultSize;
        transform.localScale = new Vector3(size, size, 1f);

        // Setup tooltip data
        tooltipData = gameObject.AddComponent<SpecialTooltipTarget>();
        tooltipData.title = actor.actorName;
        // The order matters: UpdateView overwrites index 2 with the live HP string.
        tooltipData.fieldNames = new string[] { "Name", "Gender", "HP"}.ToList();
        tooltipData.fieldValues = new string[] { 
            actor.actorName,
            actor.gender.ToString(),
            string.Format("{0}/{1}",actor.currentHealth,actor.Artifact.stats.GetInt("health")),
        }.ToList();

        // Both handlers are removed in OnDestroy.
        actor.OnDamaged += HandleDamaged;
        actor.OnDeath += HandleDeath;
    }

    /// <summary>
    /// Creates the shadow child only once. It copies the actor's sprite and sorts one step behind
    /// it, so it draws underneath.
    /// </summary>
    void EnsureActorShadow()
    {
        if (shadowObject != null) return;

        shadowObject = new GameObject("ActorShadow");
        shadowObject.transform.SetParent(transform);
        shadowRenderer = shadowObject.AddComponent<SpriteRenderer>();
        shadowRenderer.sprite = renderer.sprite; // same sprite
        shadowRenderer.sortingOrder = renderer.sortingOrder - 1;
        shadowRenderer.sortingLayerName = "EZ";
        shadowRenderer.color = shadowColor;
    }

    /// <summary>
    /// Lays the shadow out from LightEngine's light direction and intensity. It does nothing
    /// without a LightEngine or before EnsureActorShadow.
    /// </summary>
    void UpdateActorShadow(Vector3 groundPos, float currentBounce)
    {
        if (LightEngine.Instance == null || shadowObject == null) return;

        float intensity = LightEngine.Instance.Intensity;
        Vector3 sunDir = LightEngine.Instance.CurrentLightDir;

        // Shadow direction is opposite the light
        Vector2 shadowDir = new Vector2(-sunDir.x, -sunDir.y).normalized;
        // The flip mirrors this object's x, and so the shadow's local offset and turn.
        shadowDir.x *= Mathf.Sign(transform.localScale.x);

        // Intensity 0 gives 0.2 * 0.5 = 0.1, and intensity 1 gives 1.2 * 0.5 = 0.6 with the
        // default multiplier.
        float stretchScale = Mathf.Lerp(0.2f, 1.2f, intensity) * shadowScaleMultiplier;

        // Apply the sprite's bottom offset so the anchor is at the feet
        Bounds bounds = renderer.localBounds;
        float bottomY = bounds.min.y;

        // The bounce is subtracted and divided by the y scale, so the shadow stays on the ground
        // while the parent sprite bobs. E.g. bounce 0.08 at scale 2 lowers it by 0.04 local units.
        Vector3 anchorOffset = new Vector3(0f, bottomY-(currentBounce/transform.localScale.y), 0.01f);

        // Shift toward the shadow direction so shadow is visibly at the side
        float spriteHeight = bounds.size.y;
        Vector3 directionalOffset = shadowDir * (spriteHeight * stretchScale * 0.5f);

        shadowObject.transform.localPosition = anchorOffset + directionalOffset;

        // Rotate to face the shadow direction
        float angle = Mathf.Atan2(shadowDir.y, shadowDir.x) * Mathf.Rad2Deg;
        // The shadow sprite points up, so the angle is turned by -90 to lay its up axis along
        // shadowDir. E.g. light direction (0, -1) gives shadowDir (0, 1), angle 90 and no
        // rotation.
        shadowObject.transform.localRotation = Quaternion.Euler(0f, 0f, angle - 90f);

        // Squash/stretch
        float baseSquash = 1f - currentBounce * 0.5f;
        // Higher bounce shrinks the shadow, e.g. bounce 0.08 gives 0.96 on both axes before the
        // stretch on y.
        shadowObject.transform.localScale = new Vector3(baseSquash, stretchScale * baseSquash, 1f);

        // Match flip
        shadowRenderer.flipX = renderer.flipX;

        // Color tint
        Color finalColor = shadowColor;
        finalColor.a *= intensity;
        shadowRenderer.color = finalColor;
    }

    /// <summary>
    /// The checks run in order: eggs first, then blobs, then a dying actor, each stopping the
    /// update there. Only a living, non-blob, hatched actor gets bounce, tint, flip, sleep, shadow
    /// and tooltip updates.
    /// </summary>
    public virtual void UpdateView()
    {
        if (actor.IsEgg)
        {
            // Eggs are only placed at a fixed z. They get no bounce, shadow or tooltip update.
            transform.position = new Vector3(actor.position.x, actor.position.y, -398.9336f);
            return;
        }
        if(actor.isBlob == true)
        {
            return;
        }
        if(dying == true)
        {
            return;
        }
        Vector3 groundPos = actor.position;

        float bounce = Mathf.Sin(Time.time * bounceSpeed) * bounceAmount;

        transform.position = new Vector3(
            groundPos.x + recoilOffset.x,
            groundPos.y + bounce + recoilOffset.y,
            -398.9336f
        );

        Color speciesColor = GetSpeciesColor();

        renderer.GetPropertyBlock(mpb);
        // The hover highlight stays on until the pointer leaves.
        mpb.SetColor(ColorProp, isHovering ? Color.yellow : speciesColor);
        renderer.SetPropertyBlock(mpb);

        // Ground positions are compared, so bounce and recoil offsets do not count as movement.
        float moveX = groundPos.x - lastActorPos.x;
        HandleFlip(moveX);

        float size = actor.IsEgg ? actor.sizy.babySize : actor.IsBaby ? actor.sizy.babySize : actor.sizy.adultSize;
        // Only y is reset here. The sign of x encodes facing and is owned by the flip animation.
        transform.localScale = new Vector3(transform.localScale.x, size, 1f);

        // Updated after HandleFlip has used the old value.
        lastActorPos = groundPos;

        UpdateSleepAnimation();

        // The shadow is created lazily here, so eggs and blobs, which return earlier, never get
        // one.
        EnsureActorShadow();
        UpdateActorShadow(groundPos, bounce);

        // Update tooltip health field live
        if (tooltipData != null)
        {
            // Index 2 is the HP entry, by the field order set in Init.
            tooltipData.fieldValues[2] = string.Format("{0}/{1}", actor.currentHealth, actor.Artifact.stats.GetInt("health"));
        }
    }

    /// <summary>
    /// Movement under 0.001 in either direction is ignored, so standing still keeps the current
    /// facing. Only a change of facing starts an animation.
    /// </summary>
    private void HandleFlip(float movementX)
    {
        if (Mathf.Abs(movementX) < 0.001f)
        {
            return;
        }

        bool shouldFaceRight = movementX > 0f;

        if (facingRight != shouldFaceRight)
        {
            facingRight = shouldFaceRight;
            // FlipAnimation negates the direction, so facing right ends at a negative x scale,
            // e.g. baseSize 2 gives (-2, 2, 1).
            AnimateFlip(facingRight ? 1 : -1);
        }
    }

    /// <summary>
    /// Stops any running flip first so two flips do not fight over the scale.
    /// </summary>
    private void AnimateFlip(int direction)
    {
        if (flipRoutine != null)
            StopCoroutine(flipRoutine);

        flipRoutine = StartCoroutine(FlipAnimation(direction));
    }

    /// <summary>
    /// Two 0.15 s phases: from the current scale to a squash 1.1 times wider and 0.9 times as tall
    /// as the end, then to the end. The loops stop short of t = duration, so the end scale is set
    /// after them.
    /// </summary>
    private IEnumerator FlipAnimation(int dir)
    {
        float duration = 0.15f;
        float t = 0f;

        float baseSize = actor.IsBaby ? actor.sizy.babySize : actor.sizy.adultSize;

        Vector3 start = transform.localScale;
        Vector3 end   = new Vector3(baseSize * dir * -1, baseSize, 1f);

        // slight squash halfway
        Vector3 squash = new Vector3(end.x * 1.1f, end.y * 0.9f, 1f);

        t = 0f;
        while (t < duration)
        {
            transform.localScale = Vector3.Lerp(start, squash, t / duration);
            t += Time.deltaTime;
            yield return null;
        }

        t = 0f;
        while (t < duration)
        {
            transform.localScale = Vector3.Lerp(squash, end, t / duration);
            t += Time.deltaTime;
            yield return null;
        }

        transform.localScale = end;
    }

    /// <summary>
    /// Starts a sleep routine only when none is running. While awake it keeps setting
    /// sleepInterrupted, which ends the hold loop and lets the wake-up play. A sleep that begins
    /// during the wake-up starts a new routine once that one clears sleepRoutine.
    /// </summary>
    public void UpdateSleepAnimation()
    {
        if (actor == null || renderer == null) return;

        if (actor.sleeping)
        {
            if (sleepRoutine == null)
            {
                sleepInterrupted = false;
                sleepRoutine = StartCoroutine(SleepAnimation());
            }
        }
        else
        {
            // Signal interruption
            sleepInterrupted = true;
        }
    }

    /// <summary>
    /// Three phases, each keeping the actor's position: a 0.5 s tip to 90 degrees with scale 1.05
    /// wide and 0.9 tall, a hold with a 0.02 bob while asleep, and a 0.5 s return to upright at
    /// base size. The facing sign is kept; e.g. baseSize 2 facing right goes from (-2, 2, 1) to
    /// (-2.1, 1.8, 1).
    /// </summary>
    private IEnumerator SleepAnimation()
    {
        float baseSize = actor.IsBaby ? actor.sizy.babySize : actor.sizy.adultSize;
        Vector3 originalScale = new Vector3(Mathf.Sign(transform.localScale.x) * baseSize, baseSize, 1f);

        Quaternion originalRot = Quaternion.identity;

        Quaternion targetRot = Quaternion.Euler(0, 0, 90f);
        Vector3 targetScale = new Vector3(originalScale.x * 1.05f, originalScale.y * 0.9f, 1f);

        float animDuration = 0.5f;
        float t = 0f;
        while (t < animDuration)
        {
            float rotLerp = t / animDuration;
            transform.rotation = Quaternion.Slerp(originalRot, targetRot, rotLerp);
            transform.localScale = Vector3.Lerp(originalScale, targetScale, rotLerp);
            transform.position = new Vector3(actor.position.x, actor.position.y, transform.position.z);
            t += Time.deltaTime;
            yield return null;
        }

        transform.rotation = targetRot;
        transform.localScale = targetScale;

        // Ends when the actor wakes or when UpdateSleepAnimation has flagged an interruption.
        while (actor.sleeping && !sleepInterrupted)
        {
            float bounce = Mathf.Sin(Time.time * 2f) * 0.02f;
            transform.position = new Vector3(actor.position.x, actor.position.y + bounce, transform.position.z);
            yield return null;
        }

        t = 0f;
        Vector3 wakeStartScale = transform.localScale;
        Quaternion wakeStartRot = transform.rotation;
        Vector3 wakeStartPos = transform.position;

        while (t < animDuration)
        {
            float rotLerp = t / animDuration;
            transform.rotation = Quaternion.Slerp(wakeStartRot, originalRot, rotLerp);
            transform.localScale = Vector3.Lerp(wakeStartScale, originalScale, rotLerp);
            transform.position = Vector3.Lerp(wakeStartPos, new Vector3(actor.position.x, actor.position.y, transform.position.z), rotLerp);
            t += Time.deltaTime;
            yield return null;
        }

        transform.rotation = originalRot;
        transform.localScale = originalScale;
        transform.position = new Vector3(actor.position.x, actor.position.y, transform.position.z);

        // Clearing the handle lets UpdateSleepAnimation start the next sleep.
        sleepRoutine = null;
    }

    /// <summary>
    /// Setting dying first stops UpdateView and any new recoils before the fade starts.
    /// </summary>
    void HandleDeath()
    {
        dying = true;
        StartCoroutine(DeathAnimation());
    }

    /// <summary>
    /// Lays the sprite on its side and fades its color to black over 2 s. Only then does it remove
    /// the actor from ActorManager and destroy this object, which runs OnDestroy's unsubscribe.
    /// </summary>
    IEnumerator DeathAnimation()
    {
        float t = 0f;
        float duration = 2f;

        transform.rotation = Quaternion.Euler(0,0,90);

        Color start = renderer.color;
        Color end = Color.black;

        while(t < duration)
        {
            float lerp = t / duration;
            renderer.color = Color.Lerp(start, end, lerp);
            t += Time.deltaTime;
            yield return null;
        }
        renderer.color = Color.black;

        ActorManager.Instance.RemoveActor(actor);
        Destroy(gameObject);
    }

    /// <summary>
    /// Coroutines cannot start on an inactive object, hence the first check. A hit during a recoil
    /// stops the old one; the new one starts from the current scale but from zero offset.
    /// </summary>
    void HandleDamaged(int amount)
    {
        if (!isActiveAndEnabled) return;
        if(dying == true)
        {
            return;
        }
        Vector2 awayDir = facingRight ? Vector2.left : Vector2.right;
        if (recoilRoutine != null) StopCoroutine(recoilRoutine);
        recoilRoutine = StartCoroutine(DamageRecoil(awayDir));
    }

    /// <summary>
    /// recoilOffset and the scale are animated here; UpdateView adds the offset to the position each
    /// frame. Both are reset at the end so no drift remains.
    /// </summary>
    private IEnumerator DamageRecoil(Vector2 dir)
    {
        float t = 0f;
        Vector3 start = Vector3.zero;
        // The lurch goes away from the facing side, e.g. facing right gives a target of (-0.12, 0,
        // 0).
        Vector3 target = dir * recoilDistance;

        float baseScale = actor.IsBaby ? actor.sizy.babySize : actor.sizy.adultSize;
        // Width is 1.1 times the current x, keeping the facing sign; height is 0.85 of the base
        // size, e.g. 1.7 for base size 2.
        Vector3 squash = new Vector3(transform.localScale.x * 1.1f, baseScale * 0.85f, 1f);

        // lurch out
        while (t < recoilDuration)
        {
            float p = t / recoilDuration;
            recoilOffset = Vector3.Lerp(start, target, p);
            // This lerps from the current scale each frame rather than a fixed start, so the
            // approach to the squash speeds up.
            transform.localScale = Vector3.Lerp(transform.localScale, squash, p);
            t += Time.deltaTime;
            yield return null;
        }

        t = 0f;

        // snap back
        while (t < recoilDuration)
        {
            float p = t / recoilDuration;
            recoilOffset = Vector3.Lerp(target, Vector3.zero, p);
            // Back to the base size, keeping the facing sign as SleepAnimation does.
            transform.localScale = Vector3.Lerp(
                squash,
                new Vector3(Mathf.Sign(transform.localScale.x) * baseScale, baseScale, 1f),
                p
            );
            t += Time.deltaTime;
            yield return null;
        }

        recoilOffset = Vector3.zero;
        // The loop stops short of p = 1, so the base size is set at the end.
        transform.localScale = new Vector3(Mathf.Sign(transform.localScale.x) * baseScale, baseScale, 1f);
    }

    /// <summary>
    /// Only hover is polled here; all positioning comes from UpdateView.
    /// </summary>
    void Update()
    {
        HandleHover();
    }

    /// <summary>
    /// Debug overlay: the actor's activity and needs as a label at its screen position. GUI y runs
    /// down from the top, screen y up from the bottom.
    /// </summary>
    void OnGUI()
    {
        if (!DebugMenu.ShowActorOverlay || actor == null) return;
        Vector3 p = Camera.main.WorldToScreenPoint(actor.position);
        var n = actor.needs;
        GUI.Label(new Rect(p.x, Screen.height - p.y, 300f, 40f),
            $"{AIActivity.Get(actor)}\nhunger {n.hunger:0} fatigue {n.fatigue:0} boredom {n.boredom:0} stress {n.stress:0} lust {n.lust:0} fear {n.fear:0}", GUI.skin.label);
    }

    /// <summary>
    /// Unsubscribing keeps the actor's events from calling into a destroyed view.
    /// </summary>
    void OnDestroy()
    {
        if (actor != null)
        {
            actor.OnDamaged -= HandleDamaged;
            actor.OnDeath -= HandleDeath;
        }
    }

    /// <summary>
    /// Highlight and tooltip calls happen once on enter and once on leave, not every frame. A left
    /// click while the pointer is over the sprite opens the quick menu. The test uses world-space
    /// bounds, so a sleeping, rotated sprite is tested against its rotated box.
    /// </summary>
    public virtual void HandleHover()
    {
        if (actor.isBlob == true)
        {
            return;
        }
        Vector3 mouseScreenPos = Input.mousePosition;
        // The depth is set to the camera's distance from the sprite's center, so the converted
        // point lies on the sprite's plane.
        mouseScreenPos.z = Mathf.Abs(Camera.main.transform.position.z - renderer.bounds.center.z);
        Vector3 mouseWorldPos = Camera.main.ScreenToWorldPoint(mouseScreenPos);

        bool isMouseOver = renderer.bounds.Contains(mouseWorldPos);

        if (isMouseOver && !isHovering)
        {
            isHovering = true;
            Highlight();
            ShowTooltip();
        }
        else if (!isMouseOver && isHovering)
        {
            isHovering = false;
            ResetHighlight();
            HideTooltip();
        }

        if (isMouseOver && Input.GetMouseButtonDown(0))
        {
            OpenQuickMenu();
        }
    }

    /// <summary>
    /// Joins "name: value" lines over the shorter of the two lists, and TrimEnd drops the last
    /// newline, e.g. "Name: Ann\nGender: Female\nHP: 5/10".
    /// </summary>
    void ShowTooltip()
    {
        if (tooltipData != null)
        {
            string content = "";
            for (int i = 0; i < Mathf.Min(tooltipData.fieldNames.Count, tooltipData.fieldValues.Count); i++)
            {
                content += $"{tooltipData.fieldNames[i]}: {tooltipData.fieldValues[i]}\n";
            }
            Tooltips.Instance.ShowTooltip(tooltipData.title, content.TrimEnd(), true,gameObject);
        }
    }

    void HideTooltip()
    {
        Tooltips.Instance.HideTooltip(gameObject);
    }

    /// <summary>
    /// Reading the block first keeps any other overrides already on the renderer.
    /// </summary>
    void Highlight()
    {
        renderer.GetPropertyBlock(mpb);
        mpb.SetColor(ColorProp, Color.yellow);
        renderer.SetPropertyBlock(mpb);
    }

    void ResetHighlight()
    {
        renderer.GetPropertyBlock(mpb);
        mpb.SetColor(ColorProp, Color.white);
        renderer.SetPropertyBlock(mpb);
    }

    /// <summary>
    /// Passing true to FindObjectOfType also finds an inactive menu, which is then activated before
    /// it gets the actor.
    /// </summary>
    void OpenQuickMenu()
    {
        ActorQuickMenu quickMenu = FindObjectOfType<ActorQuickMenu>(true);
        if (quickMenu == null)
        {
            Debug.LogWarning("ActorQuickMenu not found in scene!");
            return;
        }

        if (!quickMenu.gameObject.activeSelf)
        {
            quickMenu.gameObject.SetActive(true);
        }

        quickMenu.SetActor(actor);
    }

    /// <summary>
    /// The first color trait in the species' trait order wins, and no match gives white. Iridescent
    /// cycles each channel at its own speed, e.g. at Time.time 1 it gives (0.8, 0.9, 0.6).
    /// </summary>
    private Color GetSpeciesColor()
    {
        if (actor?.species == null) return Color.white;

        foreach (SpeciesTraitArtifact trait in actor.species.traits)
        {
            switch (trait.id)
            {
                case "color_red":
                    return Color.red;
                case "color_blue":
                    return Color.blue;
                case "color_green":
                    return Color.green;
                case "color_black":
                    return Color.black;
                case "color_white":
                    return Color.white;
                case "color_iridescent":
                    return new Color(
                        Mathf.PingPong(Time.time * 0.8f, 1f),
                        Mathf.PingPong(Time.time * 1.1f, 1f),
                        Mathf.PingPong(Time.time * 1.4f, 1f)
                    );
                case "color_none":
                    return Color.white;
            }
        }

        return Color.white; // Default
    }
}
