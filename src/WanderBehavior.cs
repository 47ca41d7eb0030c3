/*
 * Proposes a priority-1 Wander intent toward a random point within roamRadius on x and y. That
 * point is kept in the shared wanderTarget blackboard key and is redrawn only when the key is
 * missing or the actor is within 0.5 units of it. Because the executor removes that key when a
 * step is blocked, a blocked actor gets a fresh target on its next proposal.
 */
using UnityEngine;

public class WanderBehavior : AIBehavior
{
    public float roamRadius = 5f;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        Vector3 wanderTarget;

        if (
            !actor.blackboard.TryGet<Vector3>("wanderTarget", out wanderTarget) ||
            Vector3.Distance(actor.position, wanderTarget) < 0.5f
        )
        {
            wanderTarget =
                actor.position +
                new Vector3(
                    Random.Range(-roamRadius, roamRadius),
                    Random.Range(-roamRadius, roamRadius),
                    0f
                );

            actor.blackboard.Set("wanderTarget", wanderTarget);
        }

        return new AIIntent
        {
            type = AIIntentType.Wander,
            target = wanderTarget,
            priority = 1f
        };
    }
}
