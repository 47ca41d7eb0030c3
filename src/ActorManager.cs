/*
 * Owns the live actor list, advancing each actor every frame while the simulation is active and
 * once per day change, and keeping a view GameObject for each actor that should be drawn. Spawns
 * and deaths are queued in side lists and applied between ticking and view updates, so the main
 * list changes at that point except for direct RemoveActor calls such as those made by blob
 * fusion. The fusion methods merge nearby blobs into one larger actor, and the query helpers
 * return actors by tile or by distance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ActorManager : MonoBehaviour
{
    /// <summary>
    /// Set by ChooseBlobMass and reset to Vector3.zero after a Mega Blob forms.
    /// </summary>
    public static Vector3 BlobMassPosition;
    /// <summary>
    /// Reset to Vector3.zero after a blobzilla forms.
    /// </summary>
    public static Vector3 BlobmegaMassPosition = Vector3.zero;
    bool blobmegaFusionInProgress;
    public enum BlobMassType
    {
        Mega,
        Zilla
    }

    public static ActorManager Instance { get; private set; }
    public bool viewCulling = false;
    public float viewPadding = 2f;
    bool blobFusionInProgress;
    [SerializeField] private int actorCount;
    /// <summary>
    /// Actors that are ticked, drawn and queried; new spawns wait in _actorsToAdd until
    /// ApplyActorAddsAndRemoves.
    /// </summary>
    private List<Actor> _actors = new List<Actor>();
    private readonly List<Actor> _actorsToAdd = new List<Actor>();
    private readonly List<Actor> _actorsToRemove = new List<Actor>();
    /// <summary>
    /// Holds an entry only for actors that currently have a view.
    /// </summary>
    private readonly Dictionary<Actor, ActorView> _views
        = new Dictionary<Actor, ActorView>();
    private int tickIndex = 0;
    /// <summary>
    /// With one batch, every actor is ticked each frame; a larger count splits the list into that
    /// many slices ticked in turn.
    /// </summary>
    private const int TICK_BATCHES = 1;
    private Camera mainCam;
    private void Awake()
    {
        // A second manager destroys itself and returns before subscribing, so the day event is
        // handled once.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);

        mainCam = Camera.main;

        Calenda.OnDayChanged += AdvanceAllActorsOneDay;
    }


    private void Update()
    {
        if (!Globals.IsActive)
            return;

        float dt = Time.deltaTime;

        // Ticking first lets this frame's deaths and spawns be applied before views refresh, so
        // removed actors lose their views and new actors get one in the same frame.
        TickAllActors(dt);

        ApplyActorAddsAndRemoves();

        UpdateViews();
    }

    private void TickAllActors(float dt)
    {
        int actorCountLocal = _actors.Count;
        if (actorCountLocal == 0)
            return;

        // Example with TICK_BATCHES 3 and 10 actors: batchSize is 4, so tickIndex 0, 1 and 2 cover
        // indices 0-3, 4-7 and 8-9.
        int batchSize = Mathf.CeilToInt(actorCountLocal / (float)TICK_BATCHES);
        int startIndex = tickIndex * batchSize;
        int endIndex = Mathf.Min(startIndex + batchSize, actorCountLocal);

        // Blob fusion removes actors during this loop, so it also stops at the list's end.
        for (int i = startIndex; i < endIndex && i < _actors.Count; i++)
        {
            Actor a = _actors[i];
            // Each actor runs once every TICK_BATCHES frames, so dt is scaled up to cover the
            // frames in between.
            a.Tick(dt * TICK_BATCHES);

            // A dead actor stays in _actors until the apply step, so code running later in this
            // tick still sees it.
            if (a.IsDead)
                _actorsToRemove.Add(a);
        }

        tickIndex = (tickIndex + 1) % TICK_BATCHES;
    }

    private void ApplyActorAddsAndRemoves()
    {
        if (_actorsToAdd.Count > 0)
        {
            _actors.AddRange(_actorsToAdd);
            _actorsToAdd.Clear();
        }

        if (_actorsToRemove.Count > 0)
        {
            for (int i = 0; i < _actorsToRemove.Count; i++)
            {
                // RemoveActor also destroys the actor's view.
                RemoveActor(_actorsToRemove[i]);
            }
            _actorsToRemove.Clear();
        }

        actorCount = _actors.Count;
    }

    /// <summary>
    /// Handler for Calenda.OnDayChanged; actors still waiting in _actorsToAdd are not advanced.
    /// </summary>
    private void AdvanceAllActorsOneDay()
    {
        for (int i = 0; i < _actors.Count; i++)
        {
            _actors[i].AdvanceOneDay();
        }
    }

    private void UpdateViews()
    {
        bool isFarMode = RenderModeSystem.Instance.CurrentMode == GameRenderMode.FarMode;

        for (int i = 0; i < _actors.Count; i++)
        {
            Actor actor = _actors[i];
            bool isSelected = (ActorQuickMenu.SelectedActor == actor);

            // With viewCulling off, every actor counts as visible, and the selected actor always
            // does.
            bool isVisibleNow =
                (!viewCulling || IsVisible(actor.position)) || isSelected;

            // In far mode or off screen, the view is destroyed unless the actor is selected; a
            // selected actor falls through and keeps its view even in far mode.
            if (isFarMode || !isVisibleNow)
            {
                if (!isSelected)
                {
                    if (_views.TryGetValue(actor, out var v))
                        DestroyView(actor, v);

                    continue;
                }
            }

            // Views are created the first frame an actor needs one.
            if (!_views.TryGetValue(actor, out var view))
                view = CreateView(actor);

            view.UpdateView();
        }
    }

    private bool IsVisible(Vector3 worldPos)
    {
        Vector3 v = mainCam.WorldToViewportPoint(worldPos);

        // Viewport x and y run from 0 to 1 across the screen, and z > 0 means the point is in
        // front of the camera; the default padding of 2 accepts x from -2 to 3, two screen widths
        // past each edge.
        return v.z > 0f &&
               v.x > -viewPadding && v.x < 1f + viewPadding &&
               v.y > -viewPadding && v.y < 1f + viewPadding;
    }

    private ActorView CreateView(Actor actor)
    {
        if (actor == null)
            return null;

        var go = new GameObject(actor.actorName);
        ActorView view;
        // Blob actors get the BlobActorView subclass, and all others get the base ActorView.
        if (actor.isBlob)
            view = go.AddComponent<BlobActorView>();
        else
            view = go.AddComponent<ActorView>();

        view.Init(actor);
        _views[actor] = view;

        return view;
    }

    private void DestroyView(Actor actor, ActorView view)
    {
        // The entry is dropped first, so a view whose GameObject is already gone still leaves the
        // dictionary.
        _views.Remove(actor);

        if (view != null)
            Destroy(view.gameObject);
    }

    /// <summary>
    /// Returns null when the id has no ActorArtifact; otherwise the actor is only queued, so it
    /// joins _actors, day advances, queries and views at the next apply step.
    /// </summary>
    public Actor Spawn(string id, Vector3 pos, bool isBaby = false, Actor parent = null, bool isEgg = false)
    {
        ActorArtifact art = ArtifactManager.Instance.Get<ActorArtifact>(id);
        if (art == null)
            return null;

        SizeArtifact size = ArtifactManager.Instance.Get<SizeArtifact>(art.sizeid);
        // A Random.value above 0.5 gives gender 0 and anything else gives 1, which is close to an
        // even split.
        Gender gender = (Gender)(UnityEngine.Random.value > 0.5f ? 0 : 1);

        Actor actor = new Actor(art, pos, gender, isBaby, isEgg)
        {
            sizy = size
        };

        if (isBaby)
        {
            actor.blackboard.Set("isBaby", true);
            actor.blackboard.Set("parent", parent);
        }

        _actorsToAdd.Add(actor);
        return actor;
    }

    /// <summary>
    /// This removes the actor at once. Blob fusion calls it during the tick loop, where it shifts
    /// the indices, so a few actors skip that frame's tick.
    /// </summary>
    public void RemoveActor(Actor actor)
    {
        _actors.Remove(actor);
        if (_views.TryGetValue(actor, out var view))
            DestroyView(actor, view);
    }



    /// <summary>
    /// Counts only actors already in _actors, not queued spawns.
    /// </summary>
    public int GetBlobCount()
    {
        int count = 0;
        for (int i = 0; i < _actors.Count; i++)
        {
            if (_actors[i].isBlob) count++;
        }
        return count;
    }

    /// <summary>
    /// Matches on artifact id instead of isBlob and skips actors that have no artifact.
    /// </summary>
    public int GetMegaBlobCount()
    {
        int count = 0;
        for (int i = 0; i < _actors.Count; i++)
        {
            if (_actors[i].Artifact != null && _actors[i].Artifact.id == "blobmega")
                count++;
        }
        return count;
    }

    /// <summary>
    /// blobType reaches only the log; both types store the target in BlobMassPosition.
    /// </summary>
    public void ChooseBlobMass(Vector3 position, BlobMassType blobType)
    {
        BlobMassPosition = position;
        Debug.Log($"[Blob] Mass target set to {position} ({blobType})");
    }

    /// <summary>
    /// Fuses only when at least `required` living blobs lie within radius of massPos: the first
    /// `required` of them, in list order, are removed at once and one blobmega is queued at
    /// massPos, while any extra blobs stay. A `required` of zero or less passes the count check
    /// with no blobs removed.
    /// </summary>
    public void TryBlobFusion(Vector3 massPos, float radius, int required)
    {
        if (blobFusionInProgress) return;

        List<Actor> nearby = new List<Actor>();
        float rSq = radius * radius;

        for (int i = 0; i < _actors.Count; i++)
        {
            Actor a = _actors[i];
            if (!a.isBlob || a.IsDead) continue;

            // Compares squared lengths to avoid a square root: radius 3 gives rSq 9, so an offset
            // of (2, 2, 0), whose sqrMagnitude is 8, is inside.
            if ((a.position - massPos).sqrMagnitude <= rSq)
                nearby.Add(a);
        }

        if (nearby.Count < required)
            return;

        blobFusionInProgress = true;

        for (int i = 0; i < required; i++)
            RemoveActor(nearby[i]);
        
        Spawn("blobmega", massPos);

        // Clears the target set by ChooseBlobMass once the fusion is done.
        BlobMassPosition = Vector3.zero;
        blobFusionInProgress = false;

        Debug.Log("[Blob] Mega Blob formed.");
    }

    /// <summary>
    /// Same steps as TryBlobFusion one level up: living actors with artifact id blobmega are fused
    /// into one queued blobzilla, and BlobmegaMassPosition is then reset.
    /// </summary>
    public void TryBlobmegaFusion(Vector3 massPos, float radius, int required)
    {
        if (blobmegaFusionInProgress)
            return;

        List<Actor> nearby = new List<Actor>();
        float rSq = radius * radius;

        for (int i = 0; i < _actors.Count; i++)
        {
            Actor a = _actors[i];
            if (a.IsDead || a.Artifact == null) continue;
            if (a.Artifact.id != "blobmega") continue;

            if ((a.position - massPos).sqrMagnitude <= rSq)
                nearby.Add(a);
        }

        if (nearby.Count < required)
            return;

        blobmegaFusionInProgress = true;

        for (int i = 0; i < required; i++)
            RemoveActor(nearby[i]);

        Spawn("blobzilla", massPos);

        BlobmegaMassPosition = Vector3.zero;
        blobmegaFusionInProgress = false;

        Debug.Log("[Blob] BLOBZILLA HAS FORMED.");
    }
    /// <summary>
    /// Returns the manager's own list, so a caller that changes it changes the live set.
    /// </summary>
    public List<Actor> GetAllActors()
    {
        return _actors;
    }

    /// <summary>
    /// Includes dead actors, unlike GetActorsInRange.
    /// </summary>
    public List<Actor> GetActorsByTile(Vector3Int cellPosition)
    {
        MapGen.MapBox map = MapGen.MapBox.instance;

        return _actors.Where(a =>
        {
            var pos = a.position;
            // Replaces the actor's z with the tilemap's, so depth does not affect which cell
            // WorldToCell returns.
            pos.z = map.tilemap.transform.position.z;
            return map.tilemap.WorldToCell(pos) == cellPosition;
        }).ToList();
    }

    /// <summary>
    /// The boundary is inclusive and dead actors are skipped.
    /// </summary>
    public List<Actor> GetActorsInRange(Vector3 position, float range)
    {
        List<Actor> result = new List<Actor>();
        float rSq = range * range;

        for (int i = 0; i < _actors.Count; i++)
        {
            Actor a = _actors[i];
            if (a.IsDead) continue;

            if ((a.position - position).sqrMagnitude <= rSq)
                result.Add(a);
        }

        return result;
    }


    /// <summary>
    /// Does nothing without an actor, a main camera, or a Playa on that camera.
    /// </summary>
    public void CenterActor(Actor actor)
    {
        if (actor == null)
            return;

        var cam = Camera.main;
        if (cam == null)
            return;

        var playa = cam.GetComponent<Playa>();
        if (playa == null)
            return;

        Vector3 worldPos = actor.position;
        // Keeps the camera's own z, so only x and y move.
        worldPos.z = cam.transform.position.z;

        playa.SetTargetPosition(worldPos);

        // The target is min+10 unless max is lower; for example, min 5 and max 12 give 15, which
        // is clamped to 12.
        float targetZoom = Mathf.Clamp(playa.minOrthographicSize+10, playa.minOrthographicSize, playa.maxOrthographicSize);

        playa.SetZoomTarget(targetZoom);
    }

}
