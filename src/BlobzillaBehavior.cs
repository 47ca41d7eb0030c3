/*
 * Drives a single giant actor whose artifact id is "blobzilla". Each tick it scales time and
 * advances a stomp cooldown. It then chooses, in fixed order, between attacking the nearest living
 * actor in reach, a ground stomp, walking to or devouring the nearest tree, and wandering. The
 * roam target and stomp timer are fields, so actors sharing one instance share them. A null return
 * means the tick went on a direct action or the actor is not Blobzilla.
 */
using UnityEngine;
using System.Linq;


public class BlobzillaBehavior : AIBehavior
{
    [Header("Detection & Combat")]
    public float detectionRange = 10f; // Wider range for a giant
    public float attackRange = 2.5f;

    [Header("Stomp Ability")]
    public float stompCooldown = 4f;
    /// <summary>
    /// Seconds of scaled time since the last stomp; it keeps growing on ticks spent attacking.
    /// </summary>
    private float stompTimer;

    [Header("Roaming (when no enemies or trees near)")]
    public float roamRadius = 6f;
    private Vector3 roamTarget;
    private bool initialized = false;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        // Only apply this behavior to the Blobzilla artifact
        if (actor.Artifact == null || actor.Artifact.id != "blobzilla")
            return null;
        dt = dt * Calenda.TimeScale;
        stompTimer += dt;
        Vector3 pos = actor.position;

        // A roam point is picked on the first call and again within 1 unit (squared distance below
        // 1); each axis is offset by up to roamRadius, so 6 gives a 12 by 12 square around the
        // actor.
        if (!initialized || (pos - roamTarget).sqrMagnitude < 1f)
        {
            roamTarget = pos + new Vector3(Random.Range(-roamRadius, roamRadius), Random.Range(-roamRadius, roamRadius), 0);
            initialized = true;
        }

        // 1. Find nearest enemy
        Actor nearestEnemy = null;
        // Starting from the squared detection range (100 for 10) limits the search to nearer
        // actors; any living actor but itself counts, with no species check.
        float nearestDistSq = detectionRange * detectionRange;
        var allActors = ActorManager.Instance.GetAllActors();
        for (int i = 0; i < allActors.Count; i++)
        {
            var other = allActors[i];
            if (other == actor || other.IsDead) continue;
            float distSq = (other.position - pos).sqrMagnitude;
            if (distSq < nearestDistSq)
            {
                nearestDistSq = distSq;
                nearestEnemy = other;
            }
        }

        // 2. Attack enemy if in range
        if (nearestEnemy != null && nearestDistSq <= attackRange * attackRange)
        {
            AIActivity.Set(actor, "crushing life");
            return new AIIntent
            {
                type = AIIntentType.Attack,
                target = nearestEnemy.position,
                targetActor = nearestEnemy,
                priority = 500 // higher than tree eating
            };
        }

        // 3. Ground stomp if cooldown ready (even without target)
        if (stompTimer >= stompCooldown)
        {
            // The stomp is reached only when no actor is in attack range, so a close enemy delays
            // it however long the timer has run.
            Stomp(actor);
            stompTimer = 0f;
            // No intent, but we still might continue wandering after stomp.
            return null;
        }

        // 4. Destroy forest if nearby
        TreeInstance tree = TreeManager.Instance.FindNearestTree(actor, detectionRange);
        if (tree != null)
        {
            // If tree far, path to it
            if (AIUtils.Distance2DSqr(pos, tree.Position) > attackRange * attackRange)
            {
                AIActivity.Set(actor, "oozing toward forest");
                return new AIIntent
                {
                    type = AIIntentType.CutTree,
                    target = tree.Position,
                    priority = 50
                };
            }
            else
            {
                // Damage of 999999 removes the tree in one bite; the heal adds 50 clamped to the
                // health stat, e.g. max 1000 and current 980 gives 1000.
                TreeManager.Instance.DamageTree(tree.CellPosition, 999999, tree, actor);
                // Heal from eating forest
                actor.currentHealth = Mathf.Min(actor.Artifact.stats.GetInt("health"),
                    actor.currentHealth + 50);
                AIActivity.Set(actor, "devouring forest");
                return null; // This tick is busy
            }
        }

        // 5. No targets, wander
        AIActivity.Set(actor, "reshaping the world");
        return new AIIntent
        {
            type = AIIntentType.Wander,
            target = roamTarget,
            priority = 10
        };
    }

    private void Stomp(Actor actor)
    {
        Vector3 center = actor.position;
        // Every living actor but Blobzilla within 3 units (squared 9) loses a flat 40 health, with
        // no lower clamp.
        float stompRadius = 3f;
        // Damage all actors in radius (excluding self)
        var all = ActorManager.Instance.GetAllActors();
        for (int i = 0; i < all.Count; i++)
        {
            var a = all[i];
            if (a == actor || a.IsDead) continue;
            if ((a.position - center).sqrMagnitude <= stompRadius * stompRadius)
            {
                a.currentHealth -= 40;
            }
        }
        Debug.Log("[Blobzilla] Ground stomp.");
    }
}
