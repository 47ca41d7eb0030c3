using UnityEngine;

/// <summary>
/// A blob oozes to the nearest tree and eats at it, one bite per cooldown, once in reach.
/// </summary>
public class BlobTree : AIBehavior
{
    [Header("Tree Eating")]
    public float detectionRange = 8f;
    public float eatRange = 0.5f;
    public int biteDamage = 1;
    public float biteCooldown = 1f;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        dt = dt * Calenda.TimeScale;

        TreeInstance tree = TreeManager.Instance.FindNearestTree(actor, detectionRange);
        if (tree == null)
            return null;

        if (AIUtils.Distance2DSqr(actor.position, tree.Position) > eatRange * eatRange)
        {
            AIActivity.Set(actor, "oozing toward a tree");
        }
        else
        {
            // The bite timer is kept per actor, because one behaviour instance serves every blob.
            actor.blackboard.TryGet<float>("blobBiteTimer", out float timer);
            timer += dt;
            if (timer >= biteCooldown)
            {
                TreeManager.Instance.DamageTree(tree.CellPosition, biteDamage, tree, actor);
                timer = 0f;
            }
            actor.blackboard.Set("blobBiteTimer", timer);
            AIActivity.Set(actor, "eating a tree");
        }

        // Kept on the tree while eating, so the wander behaviour does not pull the blob away.
        return new AIIntent
        {
            type = AIIntentType.CutTree,
            target = tree.Position,
            priority = 5
        };
    }
}
