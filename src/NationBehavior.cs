/*
 * Moves actors into or out of nations. It runs at most once per five seconds, except that an actor
 * walking to a stored missionary site is re-checked every tick. An arriving missionary leaves its
 * province and founds a nation there. An actor with no province and at least two wood joins the
 * nearest province within 150 units if it shares that nation's species, or otherwise spends the
 * wood to found a nation. The cooldown is a field, so actors sharing an instance share it.
 */
using UnityEngine;
using System.Collections.Generic;
using MapGen;


public class NationBehavior : AIBehavior
{
    private const int REQUIRED_WOOD_TO_FOUND = 2;
    private const int REQUIRED_WOOD_FOR_MISSIONARY = 2000;
    private const float CHECK_COOLDOWN = 5f;
    private float timer;

    private const float JOIN_RADIUS = 150f;
    private const float MISSIONARY_CHANCE = 0.05f;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        // The timer runs before the dead and baby check, so those actors still use up the
        // cooldown.
        timer -= dt;
        if (timer > 0f) return null;
        timer = CHECK_COOLDOWN;

        if (actor.IsDead || actor.IsBaby)
            return null;

        // ----------------------------------------------------
        // 1. Missionary movement priority
        // ----------------------------------------------------
        if (actor.blackboard.TryGet("missionary_target", out Vector3 missionaryTarget))
        {
            // At the site, the missionary leaves its province and founds there.
            if (AIUtils.Distance2D(actor.position, missionaryTarget) < 1f)
            {
                actor.blackboard.Remove("missionary_target");
                actor.province?.removeActor(actor);
                actor.province = null;
                actor.TryFoundNation();
                return null;
            }

            // Checked again next tick, so the walk goes on every tick.
            timer = 0f;
            AIActivity.Set(actor, "missionary – moving to new province site");
            return new AIIntent
            {
                type = AIIntentType.CutTree,
                target = missionaryTarget,
                priority = 90f
            };
        }

        // ----------------------------------------------------
        // 2. Nation founding logic
        // ----------------------------------------------------
        if (actor.province == null && HasEnoughWood(actor, REQUIRED_WOOD_TO_FOUND))
        {
            // First: look for nearby provinces of MY species
            Province nearby = FindNearbyProvince(actor, JOIN_RADIUS);
            // Only the single nearest province of any nation is checked, so if its species differs
            // the actor founds a new nation even when a same-species province lies farther inside
            // the radius.
            if (nearby != null && actor.species == nearby.nation.species)
            {
                actor.province = nearby;
                nearby.addActor(actor);
                actor.AssignProfession();

                AIActivity.Set(actor, "joining nearby nation " + nearby.nation.name);

                // The same two wood are spent whether the actor joins or founds.
                ConsumeWood(actor, REQUIRED_WOOD_TO_FOUND);
                return null;
            }

            // Otherwise → found a NEW nation
            ConsumeWood(actor, REQUIRED_WOOD_TO_FOUND);
            actor.TryFoundNation();

            AIActivity.Set(actor, "founding a new nation");
            return null;
        }

        return null;
    }

    // ----------------------------------------------------
    // Utility
    // ----------------------------------------------------
    private bool HasEnoughWood(Actor actor, int amount)
    {
        var wood = ArtifactManager.Instance.Get<ItemArtifact>("wood");
        if (wood == null) return false;

        int count = actor.inventory.GetCount(wood);
        return count >= amount;
    }

    private void ConsumeWood(Actor actor, int amount)
    {
        var wood = ArtifactManager.Instance.Get<ItemArtifact>("wood");
        if (wood == null) return;

        actor.inventory.Remove(wood, amount);
    }

    // ----------------------------------------------------
    // Find nearby province using manager tilemap
    // ----------------------------------------------------
    private Province FindNearbyProvince(Actor actor, float radius)
    {
        Province best = null;
        // Distances are compared squared, so a 150 radius becomes 22500; each province is measured
        // at the world center of its center tile on the nation tilemap.
        float bestSqrDist = radius * radius;

        foreach (var nation in NationManager.Instance.nations)
        {
            foreach (var prov in nation.provinces)
            {
                // Get world position of the province's center tile
                Vector3Int tile = prov.GetCenterTile();
                Vector3 pos = NationGrid.Instance.nationTilemap.GetCellCenterWorld(tile);

                float sqrDist = (actor.position - pos).sqrMagnitude;
                if (sqrDist < bestSqrDist)
                {
                    bestSqrDist = sqrDist;
                    best = prov;
                }
            }
        }

        return best;
    }

    private Vector3Int FindFarTile(Province origin)
    {
        // Each axis gets 20 to 39 tiles (the integer upper bound is exclusive) with an independent
        // random sign, e.g. 25 and -31 give the center tile plus (25, -31, 0).
        Vector3Int offset = new Vector3Int(
            Random.Range(20, 40) * (Random.value < 0.5f ? 1 : -1),
            Random.Range(20, 40) * (Random.value < 0.5f ? 1 : -1),
            0
        );

        return origin.GetCenterTile() + offset;
    }
}
