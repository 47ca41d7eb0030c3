/*
 * Sends an actor toward the nearest resource drop within detectionRange with a CutTree intent at
 * priority 15, and once within pickupRange moves one of the drop's items into the actor's
 * inventory and removes the drop. The pickup happens inside ProposeIntent, which then proposes
 * nothing for that call.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceGatherBehavior : AIBehavior
{
    public float detectionRange = 5f;
    public float pickupRange = 0.5f;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        dt *= Calenda.TimeScale;

        ResourceDropView drop = FindNearestDrop(actor);

        if (drop == null)
            return null;

        Vector3 toDrop = actor.position - drop.transform.position;
        float sqrDist = toDrop.sqrMagnitude;

        // Pickup uses squared 3D distance; with a range of 0.5 the threshold is 0.25.
        if (sqrDist <= pickupRange * pickupRange)
        {
            PickUp(actor, drop);
        }
        else
        {
            AIActivity.Set(actor, "heading to " + drop.name);

            return new AIIntent
            {
                type = AIIntentType.CutTree,
                target = drop.transform.position,
                priority = 15f
            };
        }

        return null;
    }

    ResourceDropView FindNearestDrop(Actor actor)
    {
        IReadOnlyList<ResourceDropView> drops = ResourceDropManager.Instance.GetAllDrops();
        // Only drops strictly nearer than detectionRange are considered, and the closest of them
        // wins.
        float bestSqrDist = detectionRange * detectionRange;
        ResourceDropView nearest = null;

        for (int i = 0; i < drops.Count; i++)
        {
            ResourceDropView drop = drops[i];
            float sqrDist = (actor.position - drop.transform.position).sqrMagnitude;
            if (sqrDist < bestSqrDist)
            {
                bestSqrDist = sqrDist;
                nearest = drop;
            }
        }
        return nearest;
    }

    void PickUp(Actor actor, ResourceDropView drop)
    {
        if (drop == null) return;
        // Adds one unit of the drop's item.
        actor.AddItem(drop.GetItem(), 1);
        // Unregistered at once, so no other actor picks it up before it is destroyed.
        ResourceDropManager.Instance.Unregister(drop);
        Object.Destroy(drop.gameObject);
        // Object.Destroy takes effect at the end of the frame, so drop.name can still be read
        // here.
        AIActivity.Set(actor, "picked up " + drop.name);
    }
}
