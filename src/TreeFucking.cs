/*
 * Makes lumberjacks, and actors with neither profession nor province, claim and chop nearby trees.
 * Freethinker species stop when afraid or very tired, and any actor that stops releases its
 * claimed tree. A province member without an axe first fetches one from the campfire when the
 * province holds more than ten. The claimed cell and chop timer live on the actor's blackboard, so
 * progress stays per actor. Chopping accumulates scaled time to a cooldown, then damages the tree
 * and adjusts needs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TreeFucking : AIBehavior
{
    [Header("Detection & Chop Settings")]
    public float detectionRange = 4f;
    public float chopRange = 0.5f;
    public int chopDamage = 5;
    public float chopCooldown = 0.4f;

    private const float TOO_AFRAID = 50f;
    private const float VERY_TIRED = 70f;
    private const float HUNGRY = 55f;
    private const float STRESSED = 60f;
    private const float CAMPFIRE_RANGE = 1.5f;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        dt = dt * Calenda.TimeScale;
        var needs = actor.needs;

        // Province members without the lumberjack profession, and actors with a profession but no
        // province, never chop.
        bool workTime = (actor.profession == null && actor.province == null) || (actor.province != null && actor.profession?.id == "lumberjack");

        // Fear and fatigue stop only species with the "freethinker" trait; others keep working.
        bool isTooAfraid = needs.fear >= TOO_AFRAID && actor.species.HasTrait("freethinker");
        bool isVeryTired = needs.fatigue >= VERY_TIRED && actor.species.HasTrait("freethinker");

        if (!workTime || isTooAfraid || isVeryTired)
        {
            ReleaseReservedTree(actor);
            return null;
        }
        
        // Fetch an axe from the province stockpile if needed
        var axeArtifact = ArtifactManager.Instance.Get<ItemArtifact>("axe");
        if (actor.province != null &&
            actor.province.campfire != null &&
            axeArtifact != null)
        {

            bool hasAxe = actor.inventory.HasItem(axeArtifact);
            int provCount = actor.province.inventory.GetCount(axeArtifact);

            // If we don't have an axe and the province has spares → get one
            if (!hasAxe && provCount > 10)
            {
                Vector3 campfirePos = actor.province.campfire.gameObject.transform.position;
                float campfireDistSq = (actor.position - campfirePos).sqrMagnitude;

                // Within 1.5 units (squared 2.25) the axe is taken this tick instead of walking.
                if (campfireDistSq > CAMPFIRE_RANGE * CAMPFIRE_RANGE)
                {
                    AIActivity.Set(actor, "going to get an axe");
                    return new AIIntent
                    {
                        type = AIIntentType.Wander,
                        target = campfirePos,
                        priority = 15
                    };
                }
                else
                {
                    // Pick up the axe
                    actor.province.inventory.Remove(axeArtifact, 1);
                    actor.inventory.Add(axeArtifact, 1);
                    AIActivity.Set(actor, "picked up an axe");

                    return null;
                }
            }
        }
        // --- Try to reclaim previously reserved tree ---
        TreeInstance tree = null;
        // A stored claim is reused only while the tree is still in the manager's table and
        // unclaimed or claimed by this actor.
        if (actor.blackboard.TryGet<Vector3Int>("reservedTreePos", out Vector3Int reserved))
        {
            TreeManager.Instance._trees.TryGetValue(reserved, out tree);
        }

        // --- If tree invalid or being chopped, find a new one ---
        if (tree == null || (tree.currentChopper != null && tree.currentChopper != actor))
        {
            tree = TreeManager.Instance.FindNearestTree(actor, detectionRange);
            if (tree != null)
            {
                // A newly found tree is claimed at once, replacing any chopper recorded on it.
                tree.currentChopper = actor;
                actor.blackboard.Set("reservedTreePos", tree.CellPosition);
            }
        }

        if (tree == null)
            return null;

        // Chop reach is 0.5 units (0.25 squared) in two dimensions.
        float distSq = AIUtils.Distance2DSqr(actor.position, tree.Position);

        if (distSq > chopRange * chopRange)
        {
            AIActivity.Set(actor, "heading to chop a tree");
            return new AIIntent
            {
                type = AIIntentType.CutTree,
                target = tree.Position,
                priority = GetPriority(needs)
            };
        }

        AIActivity.Set(actor, "chopping a tree");

        // The chop timer is stored on the actor's blackboard.
        actor.blackboard.TryGet("lastChopTimer", out float timer);

        // Slightly faster when holding an axe
        float chopTime = actor.inventory.HasItem(axeArtifact) ? chopCooldown * 0.5f : chopCooldown;

        // Job efficiency
        float efficiency = Mathf.Lerp(1f, 0.4f, needs.fatigue / 100f);
        // Mathf.Lerp clamps its factor, so efficiency falls from 1 at no fatigue to 0.4 at 100; at
        // fatigue 50 it is 0.7, so a scaled tick of 0.1 adds 0.07 and an axe holder (0.2 cooldown)
        // chops on the third tick.
        timer += dt * efficiency;

        if (timer >= chopTime)
        {
            ChopTree(tree, actor);
            // Hunger is lowered by 1.5 per chop.
            needs.hunger = Mathf.Max(0f, needs.hunger - 1.5f);
            needs.stress = Mathf.Max(0f, needs.stress - 0.5f);
            // Fatigue rises by 1 per chop up to 100, which slows later chops.
            needs.fatigue = Mathf.Min(100f, needs.fatigue + 1f);
            timer = 0f;
        }

        actor.blackboard.Set("lastChopTimer", timer);

        return null;
    }

    private void ReleaseReservedTree(Actor actor)
    {
        if (actor.blackboard.TryGet<Vector3Int>("reservedTreePos", out var pos))
        {
            if (TreeManager.Instance._trees.TryGetValue(pos, out var tree) &&
                tree.currentChopper == actor)
            {
                // The claim is cleared only if this actor still holds it; the blackboard key is
                // dropped either way.
                tree.currentChopper = null;
            }

            actor.blackboard.Remove("reservedTreePos");
        }
    }

    private float GetPriority(Needs needs)
    {
        // Base 4, plus 3 at hunger 55 or more and 2 at stress 60 or more, so the priority ranges
        // from 4 to 9.
        float priority = 4f;
        if (needs.hunger >= HUNGRY) priority += 3f;
        if (needs.stress >= STRESSED) priority += 2f;
        return priority;
    }

    private void ChopTree(TreeInstance tree, Actor actor)
    {
        if (tree == null) return;

        TreeManager.Instance.DamageTree(
            tree.CellPosition,
            chopDamage,
            tree,
            actor
        );
    }
}
