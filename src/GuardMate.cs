/*
 * Keeps an actor close to the actor stored under "mate" on its blackboard. It attacks the nearest
 * actor of another kind near the mate, walks back when beyond guardRadius, steps out when inside
 * innerComfortRadius, and otherwise follows a point circling the mate. Priorities fall from 9 for
 * defence to 2 for circling. No state is kept between calls, so the circling point depends only on
 * the clock and the guard.
 */
using UnityEngine;

public class GuardMate : AIBehavior
{
    [Header("Guard Settings")]
    public float guardRadius = 3f;
    public float innerComfortRadius = 1.2f;
    public float threatDetectionRadius = 4.5f;
    public float circleSpeed = 0.6f;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        // ------------------------------------------------------------
        // 1. Validate mate
        // ------------------------------------------------------------
        if (!actor.blackboard.TryGet("mate", out Actor mate) || mate == null || mate.IsDead)
            return null;

        // Measured in two dimensions and reused for both radius checks below.
        float distToMate = AIUtils.Distance2D(actor.position, mate.position);

        // ------------------------------------------------------------
        // 2. Scan for threats (civ vs civ interactions)
        // ------------------------------------------------------------
        Actor threat = FindThreat(actor, mate);

        // ------------------------------------------------------------
        // 3. If threat detected → attack it
        // ------------------------------------------------------------
        if (threat != null)
        {
            // A threat outranks distance keeping, so the guard may chase past guardRadius.
            AIActivity.Set(actor, $"guarding {mate.actorName} from {threat.actorName}");
            return new AIIntent
            {
                type = AIIntentType.Attack,
                target = threat.position,
                targetActor = threat,
                priority = 9f
            };
        }

        // ------------------------------------------------------------
        // 4. If too far → return to mate
        // ------------------------------------------------------------
        if (distToMate > guardRadius)
        {
            AIActivity.Set(actor, $"returning to guard {mate.actorName}");
            return new AIIntent
            {
                type = AIIntentType.Wander,
                target = mate.position,
                priority = 6f
            };
        }

        // ------------------------------------------------------------
        // 5. Inner comfort radius → step away
        // ------------------------------------------------------------
        if (distToMate < innerComfortRadius)
        {
            // When the positions coincide, normalized is zero, so the guard steps away to the right.
            Vector3 awayDir = (actor.position - mate.position).normalized * innerComfortRadius;
            if (awayDir == Vector3.zero)
                awayDir = Vector3.right * innerComfortRadius;
            // The away point lies exactly innerComfortRadius from the mate, on the guard's side.
            Vector3 awayTarget = mate.position + awayDir;

            AIActivity.Set(actor, "giving mate some space");
            return new AIIntent
            {
                type = AIIntentType.Wander,
                target = awayTarget,
                priority = 4f
            };
        }

        // ------------------------------------------------------------
        // 6. Default guard behavior → circle mate
        // ------------------------------------------------------------
        Vector3 circlePos = GetCirclePosition(actor, mate);

        AIActivity.Set(actor, $"standing guard near {mate.actorName}");
        return new AIIntent
        {
            type = AIIntentType.Wander,
            target = circlePos,
            priority = 2f
        };
    }

    // ------------------------------------------------------------
    // Threat detection
    // ------------------------------------------------------------
    private Actor FindThreat(Actor guard, Actor mate)
    {
        // Threats are measured from the mate, not the guard, within threatDetectionRadius (4.5,
        // squared 20.25); actors sharing the guard's artifact id are skipped.
        float bestDistSq = threatDetectionRadius * threatDetectionRadius;
        Actor best = null;

        var all = ActorManager.Instance.GetAllActors();
        for (int i = 0; i < all.Count; i++)
        {
            Actor other = all[i];

            // Skip self, mate, dead
            if (other == guard || other == mate || other.IsDead)
                continue;

            // Skip actors of the guard's own kind
            if (other.Artifact.id == guard.Artifact.id)
                continue;

            float distSq = AIUtils.Distance2DSqr(other.position, mate.position);
            // The comparison is inclusive, so among equally distant actors the later one in the
            // list wins.
            if (distSq <= bestDistSq)
            {
                bestDistSq = distSq;
                best = other;
            }
        }

        return best;
    }

    // ------------------------------------------------------------
    // Smooth circling motion
    // ------------------------------------------------------------
    private Vector3 GetCirclePosition(Actor guard, Actor mate)
    {
        // The angle grows by circleSpeed radians per second, 0.6 giving a lap in about 10.5
        // seconds; the hash term gives each guard its own phase.
        float angle = (Time.time * circleSpeed) + (guard.GetHashCode() * 0.01f);
        Vector3 offset = new Vector3(
            Mathf.Cos(angle),
            Mathf.Sin(angle),
            0
        ) * guardRadius;

        // The circle radius equals guardRadius, so the point lies on the edge of the
        // return-to-mate check.
        return mate.position + offset;
    }
}
