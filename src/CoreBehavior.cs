/*
 * Proposes everyday intents for actors of non-hivemind species, checking needs in fixed order:
 * sleep when fatigued, food when hungry, relaxing when stressed, talking when bored, otherwise
 * idle wandering. Sleep heads for the province campfire when one exists, and being there also
 * moves resource items into the province inventory. Food and social searches are throttled with a
 * small random spread, and a search that finds nothing lets the tick fall through to lower needs.
 * Priorities fall from 10 for sleep to 1 for wandering.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using JetBrains.Annotations;

public class CoreBehavior : AIBehavior
{
    /// <summary>
    /// Thresholds each need must reach; the boredom check uses SOCIAL (40), not BORED.
    /// </summary>
    private const float HUNGRY = 70f;
    private const float TIRED = 80f;
    private const float BORED = 50f;
    private const float STRESSED = 60f;
    private const float SOCIAL = 40f;

    [Header("Throttling")]
    private float nextFoodSearchTime;
    private float nextSocialSearchTime;
    private const float SEARCH_INTERVAL = 1f;

    [Header("Roaming")]
    public float roamRadius = 5f;
    private Vector3 roamTarget;
    private bool initialized;

    [Header("Resources")]
    public float campfireRange = 1.5f;
    /// <summary>
    /// Squared campfireRange, compared against squared distance to avoid a square root.
    /// </summary>
    private float cachedCampfireRangeSqr;

    /// <summary>
    /// The squared range is computed once when the behavior is made, so later edits to
    /// campfireRange are ignored.
    /// </summary>
    public CoreBehavior()
    {
        cachedCampfireRangeSqr = campfireRange * campfireRange;
    }

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        if (actor.species.HasTrait("hivemind"))
            return null;

        Needs needs = actor.needs;
        Vector3 pos = actor.position;

        // --------------------------------------------------------
        // 1. When exhausted
        // --------------------------------------------------------
        if (needs.fatigue >= TIRED)
        {
            // Without a campfire the actor sleeps where it stands.
            Vector3 restSpot = pos;

            Province province = actor.province;
            if (province != null && province.campfire != null)
            {
                restSpot = province.campfire.gameObject.transform.position;

                // Offload resources when close to the campfire
                float sq = (pos - restSpot).sqrMagnitude;
                if (sq <= cachedCampfireRangeSqr)
                {
                    // Offloading needs the actor within campfireRange of the campfire and holding
                    // at least one item.
                    if (actor.inventory.Items.Count > 0)
                        OffloadResources(actor, province);
                }
            }

            AIActivity.Set(actor, "exhausted – going to sleep");
            return new AIIntent
            {
                type = AIIntentType.Sleep,
                target = restSpot,
                priority = 10
            };
        }

        // --------------------------------------------------------
        // 2. Hunger (throttled)
        // --------------------------------------------------------
        if (needs.hunger >= HUNGRY && Time.time >= nextFoodSearchTime)
        {
            // The next search is 1 to 1.2 seconds later; the random part staggers searches across
            // actors.
            nextFoodSearchTime = Time.time + SEARCH_INTERVAL
                + UnityEngine.Random.Range(0f, 0.2f);

            Vector3? foodTarget = FindNearbyFood(actor, pos);
            // When no drop is found, the hunger branch is skipped until the next search time and
            // lower needs get the tick.
            if (foodTarget.HasValue)
            {
                AIActivity.Set(actor, "hungry – moving to food");
                return new AIIntent
                {
                    type = AIIntentType.Eat,
                    target = foodTarget.Value,
                    priority = 9
                };
            }
        }

        // --------------------------------------------------------
        // 3. Stress → relax in place
        // --------------------------------------------------------
        if (needs.stress >= STRESSED)
        {
            AIActivity.Set(actor, "stressed – relaxing");
            return new AIIntent
            {
                type = AIIntentType.Relax,
                target = pos,
                priority = 8
            };
        }

        // --------------------------------------------------------
        // 4. Boredom → social behavior (throttled)
        // --------------------------------------------------------
        if (needs.boredom >= SOCIAL && Time.time >= nextSocialSearchTime)
        {
            nextSocialSearchTime = Time.time + SEARCH_INTERVAL
                + UnityEngine.Random.Range(0f, 0.2f);

            // Any living actor within 4 units (squared 16) qualifies, whatever its species.
            Actor other = FindNearbyActor(actor, pos, 4f);
            if (other != null)
            {
                AIActivity.Set(actor, "seeking social interaction");
                return new AIIntent
                {
                    type = AIIntentType.Talk,
                    targetActor = other,
                    priority = 7
                };
            }
        }

        // --------------------------------------------------------
        // 5. Default idle wandering
        // --------------------------------------------------------
        if (!initialized || (pos - roamTarget).sqrMagnitude < 0.1f)
            PickNewRoamTarget(pos);

        AIActivity.Set(actor, "wandering idly");
        return new AIIntent
        {
            type = AIIntentType.Wander,
            target = roamTarget,
            priority = 1
        };
    }

    /// <summary>
    /// Offsets of up to roamRadius on each axis from the current position; the target is refreshed
    /// on the first call or within about 0.32 units (squared 0.1).
    /// </summary>
    private void PickNewRoamTarget(Vector3 currentPos)
    {
        float dx = UnityEngine.Random.Range(-roamRadius, roamRadius);
        float dy = UnityEngine.Random.Range(-roamRadius, roamRadius);
        roamTarget = currentPos + new Vector3(dx, dy, 0f);
        initialized = true;
    }

    private Vector3? FindNearbyFood(Actor actor, Vector3 origin)
    {
        var drops = ResourceDropManager.Instance.GetAllDrops();
        // 25 is a squared distance, so drops farther than 5 units are ignored; null entries are
        // skipped.
        float bestDist = 25f;
        Vector3? best = null;

        int dropCount = drops.Count;

        for (int i = 0; i < dropCount; i++)
        {
            var d = drops[i];
            if (d == null) continue;

            float dist = (origin - d.transform.position).sqrMagnitude;

            if (dist < bestDist)
            {
                bestDist = dist;
                best = d.transform.position;
            }
        }

        return best;
    }

    private Actor FindNearbyActor(Actor actor, Vector3 origin, float radius)
    {
        var all = ActorManager.Instance.GetAllActors();
        float bestDist = radius * radius;
        Actor best = null;

        int count = all.Count;

        for (int i = 0; i < count; i++)
        {
            Actor other = all[i];
            if (other == actor || other.IsDead)
                continue;

            float dist = (origin - other.position).sqrMagnitude;

            if (dist < bestDist)
            {
                bestDist = dist;
                best = other;
            }
        }

        return best;
    }

    private void OffloadResources(Actor actor, Province province)
    {
        if (province.inventory == null)
            return;

        Inventory provInv = province.inventory;
        Inventory actorInv = actor.inventory;

        // Only Resource stacks move, each in its full amount, added to the province before being
        // removed from the actor.
        List<ItemStack> items = actorInv.GetAllItems();
        int count = items.Count;

        for (int i = 0; i < count; i++)
        {
            var stack = items[i];

            if (stack.Artifact.type == ItemType.Resource)
            {
                provInv.Add(stack.Artifact, stack.amount);
                actorInv.Remove(stack.Artifact, stack.amount);
            }
        }

        // The label is set even when no stack was a Resource.
        AIActivity.Set(actor, "offloaded resources at campfire");
    }
}
