using UnityEngine;

/// <summary>
/// The mega blob's own drive, at a smaller scale than the blobzilla's: it attacks the nearest
/// living actor in reach, else eats the nearest tree, else roams. Other blobs are kin and are
/// never attacked, so megas can gather and fuse.
/// </summary>
public class BlobmegaPrime : AIBehavior
{
    [Header("Detection & Combat")]
    public float detectionRange = 6f;
    public float attackRange = 1.5f;

    [Header("Tree Eating")]
    public int treeDamage = 20;
    public int healPerBite = 10;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        Vector3 pos = actor.position;

        // 1. Find nearest prey, strictly inside detectionRange
        Actor nearestPrey = null;
        float nearestDistSq = detectionRange * detectionRange;
        var allActors = ActorManager.Instance.GetAllActors();
        for (int i = 0; i < allActors.Count; i++)
        {
            var other = allActors[i];
            if (other == actor || other.IsDead || IsBlobKin(other)) continue;
            float distSq = AIUtils.Distance2DSqr(other.position, pos);
            if (distSq < nearestDistSq)
            {
                nearestDistSq = distSq;
                nearestPrey = other;
            }
        }

        // 2. Attack prey if in range
        if (nearestPrey != null && nearestDistSq <= attackRange * attackRange)
        {
            AIActivity.Set(actor, "engulfing prey");
            return new AIIntent
            {
                type = AIIntentType.Attack,
                target = nearestPrey.position,
                targetActor = nearestPrey,
                priority = 500
            };
        }

        // 3. Eat forest if nearby
        TreeInstance tree = TreeManager.Instance.FindNearestTree(actor, detectionRange);
        if (tree != null)
        {
            if (AIUtils.Distance2DSqr(pos, tree.Position) > attackRange * attackRange)
            {
                AIActivity.Set(actor, "oozing toward a tree");
                return new AIIntent
                {
                    type = AIIntentType.CutTree,
                    target = tree.Position,
                    priority = 50
                };
            }

            // One bite a tick; eating heals, capped at the artifact's "health" stat.
            TreeManager.Instance.DamageTree(tree.CellPosition, treeDamage, tree, actor);
            actor.currentHealth = Mathf.Min(actor.Artifact.stats.GetInt("health"),
                actor.currentHealth + healPerBite);
            AIActivity.Set(actor, "eating a tree");
            return null; // This tick is busy
        }

        // 4. No targets, roam
        AIActivity.Set(actor, "roaming");
        return new AIIntent
        {
            type = AIIntentType.Wander,
            target = pos,
            priority = 10
        };
    }

    /// <summary>
    /// Blobs, megas and the blobzilla all have ids starting with "blob".
    /// </summary>
    private static bool IsBlobKin(Actor other)
    {
        return other.Artifact != null && other.Artifact.id.StartsWith("blob");
    }
}
