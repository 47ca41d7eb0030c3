using UnityEngine;

// ------------------------------------------------------------
// CivBehavior – purchases a home when gold is available
// ------------------------------------------------------------
public class CivBehavior : AIBehavior
{
    /// <summary>
    /// Gold needed for a home; the gold moves from the actor to the province inventory.
    /// </summary>
    private const int HOME_COST = 5000;
    private const float CHECK_INTERVAL = 10f;
    private float timer;

    /// <summary>
    /// Checks for a home at most once per CHECK_INTERVAL seconds, and every tick while walking to
    /// the campfire to buy one. Dead, baby, or already-housed actors are skipped before the timer
    /// runs, so the timer does not tick down for them.
    /// </summary>
    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        if (actor.IsDead || actor.IsBaby)
            return null;

        // The "home" key, or "home_pending" set after paying, stops repeat purchases.
        if (actor.blackboard.TryGet<BuildingInstance>("home", out var home) && home != null)
            return null;
        if (actor.blackboard.TryGet<bool>("home_pending", out var pending) && pending)
            return null;

        timer -= dt;
        if (timer > 0f) return null;
        timer = CHECK_INTERVAL;

        var province = actor.province;
        if (province == null || province.campfire == null)
            return null;

        var gold = ArtifactManager.Instance.Get<ItemArtifact>("gold");
        if (gold == null) return null;

        int goldCount = actor.inventory.GetCount(gold);
        if (goldCount < HOME_COST) return null;

        Vector3 campfirePos = province.campfire.gameObject.transform.position;
        float distSq = (actor.position - campfirePos).sqrMagnitude;
        // 1.5 is compared against a squared distance, so the actor must be within about 1.22 units
        // of the campfire.
        if (distSq > 1.5f)
        {
            // Checked again next tick, so the walk goes on every tick.
            timer = 0f;
            AIActivity.Set(actor, "going to buy home");
            return new AIIntent
            {
                type = AIIntentType.Wander,
                target = campfirePos,
                priority = 8f
            };
        }

        // Pay for the home
        actor.inventory.Remove(gold, HOME_COST);
        province.inventory.Add(gold, HOME_COST);
        province.cityPlanner.RequestHome(actor);
        actor.blackboard.Set("home_pending", true);

        AIActivity.Set(actor, "purchased home");
        return null;
    }
}
