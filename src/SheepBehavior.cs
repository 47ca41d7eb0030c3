/*
 * Chooses one sheep intent per call from a fixed ladder: flee a nearby predator, sleep when tired,
 * graze when hungry, follow a flockmate, or roam. Only the first matching rung returns, with
 * priorities 10, 8, 7, 4 and 1. Sleeping and grazing target the sheep's own position, while
 * fleeing and flocking reuse the Wander intent type. The roam target is kept on the behavior
 * instance, not in the actor's blackboard.
 */
using System.Linq;
using UnityEngine;

public class SheepBehavior : AIBehavior
{
    const float HUNGRY = 45f;
    const float TIRED = 85f;
    const float STRESSED = 40f;

    public float flockRadius = 4f;
    public float fleeRadius = 6f;
    public float roamRadius = 3f;

    Vector3 roamTarget;
    bool initialized;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        var needs = actor.needs;

        Actor predator = FindPredatorNearby(actor, fleeRadius);

        if (predator != null)
        {
            // The flee target lies 4 units directly away from the predator; if both stand on the
            // same point the direction is zero and the target is the sheep's own position.
            Vector3 fleeDir = (actor.position - predator.position).normalized;
            Vector3 fleeTarget = actor.position + fleeDir * 4f;

            AIActivity.Set(actor, "panicking and fleeing!");

            // Stress grows by 5 per second of dt, capped at 100.
            needs.stress = Mathf.Min(100f, needs.stress + dt * 5f);

            return new AIIntent
            {
                type = AIIntentType.Wander,
                target = fleeTarget,
                priority = 10f
            };
        }

        if (needs.fatigue >= TIRED)
        {
            AIActivity.Set(actor, "sleeping in the grass");

            return new AIIntent
            {
                type = AIIntentType.Sleep,
                target = actor.position,
                priority = 8f
            };
        }

        if (needs.hunger >= HUNGRY)
        {
            AIActivity.Set(actor, "grazing");

            return new AIIntent
            {
                type = AIIntentType.Eat,
                target = actor.position,
                priority = 7f
            };
        }

        Actor sheepNearby = FindNearbySheep(actor, flockRadius);

        if (sheepNearby != null)
        {
            AIActivity.Set(actor, "sticking with the flock");

            return new AIIntent
            {
                type = AIIntentType.Wander,
                target = sheepNearby.position,
                priority = 4f
            };
        }

        // A new roam target is drawn on first use, or once the sheep is within 0.5 units of the
        // old one (squared 0.25), up to roamRadius away on x and y.
        if (!initialized || (actor.position - roamTarget).sqrMagnitude < 0.25f)
        {
            roamTarget = actor.position + new Vector3(
                Random.Range(-roamRadius, roamRadius),
                Random.Range(-roamRadius, roamRadius),
                0f
            );

            initialized = true;
        }

        AIActivity.Set(actor, "wandering aimlessly");

        return new AIIntent
        {
            type = AIIntentType.Wander,
            target = roamTarget,
            priority = 1f
        };
    }

    Actor FindNearbySheep(Actor actor, float radius)
    {
        // Returns the first living actor with the same artifact id within radius, in manager
        // order, not the nearest.
        return ActorManager.Instance
            .GetAllActors()
            .FirstOrDefault(a =>
                a != actor &&
                !a.IsDead &&
                a.Artifact.id == actor.Artifact.id &&
                (a.position - actor.position).sqrMagnitude <= radius * radius);
    }

    Actor FindPredatorNearby(Actor actor, float radius)
    {
        // A predator is any living actor whose artifact id contains a fixed substring and that
        // lies within radius in 3D.
        return ActorManager.Instance
            .GetAllActors()
            .FirstOrDefault(a =>
                !a.IsDead &&
                a.Artifact.id.Contains("bigdickrandy") &&
                (a.position - actor.position).sqrMagnitude <= radius * radius);
    }
}
