/*
 * Runs combat for any actor. On first call it fixes a roam center and caches squared ranges, and
 * every two seconds it raises its attack stats from the best weapon it carries. Each tick it
 * prefers its last living attacker, else the nearest opponent species in detection range. A chosen
 * target is kept until it dies or passes the disengage range, and the actor retreats from it when
 * health is low or attacks it otherwise. With no threat it only refreshes its roam target and
 * proposes nothing.
 */
using UnityEngine;
using JetBrains.Annotations;

public class CombatBehavior : AIBehavior
{
    [Header("Target detection")]
    public float detectionRange = 6f;
    public float disengageRange = 10f;
    public float veryCloseRange = 2f;

    [Header("Wander")]
    public float roamRadius = 4f;
    private Vector3 roamCenter;
    private Vector3 roamTarget;
    private bool initialized;

    private Actor currentTarget;

    [Header("Weapon Scanning Throttling")]
    private float nextWeaponCheck;
    private const float weaponCheckInterval = 2f;

    [Header("Retreat When Weak")]
    public float retreatHealthPercent = 0.25f;

    /// <summary>
    /// Both squares are set once on the first call; later edits to detectionRange or disengageRange
    /// are ignored by this instance.
    /// </summary>
    private float detectionRangeSq;
    private float disengageRangeSq;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {

        if (!initialized)
        {
            roamCenter = actor.position;
            PickNewRoamTarget();
            detectionRangeSq = detectionRange * detectionRange;
            disengageRangeSq = disengageRange * disengageRange;
            initialized = true;
        }

        Vector3 pos = actor.position;

        // --- Equip throttled ---
        if (Time.time >= nextWeaponCheck)
        {
            AIActivity.Set(actor, "checking equipment");
            EquipBestWeapon(actor);
            // The interval uses Time.time rather than the dt passed in, so it does not depend on
            // how often the caller ticks.
            nextWeaponCheck = Time.time + weaponCheckInterval;
        }

        // --- Determine threat ---
        Actor attacker = actor.lastAttacker;
        bool hasAttacker = attacker != null && !attacker.IsDead;

        Actor nearestEnemy = FindNearestEnemy(actor);

        // Idle wander
        if (!hasAttacker && nearestEnemy == null)
        {
            // Clearing the target here means a later threat is chosen afresh rather than resumed.
            currentTarget = null;

            // Only x and y are compared; the roam target is refreshed within 0.5 units (squared
            // 0.25), but no wander intent is returned.
            float dx = pos.x - roamTarget.x;
            float dy = pos.y - roamTarget.y;
            if (dx * dx + dy * dy < 0.25f)
                PickNewRoamTarget();

            return null;
        }

        // --- Target stickiness ---
        if (currentTarget != null)
        {
            Vector3 p = currentTarget.position;
            float ddx = pos.x - p.x;
            float ddy = pos.y - p.y;
            // A kept target is dropped once dead or beyond the disengage range (10 units, squared
            // 100), so it can stay chosen while farther than detectionRange.
            if (currentTarget.IsDead || (ddx * ddx + ddy * ddy) > disengageRangeSq)
                currentTarget = null;
        }

        if (currentTarget == null)
        {
            // A living attacker is preferred over the nearest opponent when choosing a new target.
            currentTarget = hasAttacker ? attacker : nearestEnemy;
            if (currentTarget != null)
                AIActivity.Set(actor, "engaging enemy");
        }

        // --- Retreat ---
        if (currentTarget != null && ShouldRetreat(actor))
        {
            AIActivity.Set(actor, "retreating from combat");
            Vector3 tp = currentTarget.position;
            float dx = pos.x - tp.x;
            float dy = pos.y - tp.y;
            // Normalizing and scaling by 3 puts the retreat point 3 units straight away from the
            // target: at (0,0) with the target at (3,4), dx and dy are -3 and -4, length 5, giving
            // (-1.8, -2.4).
            float invLen = 1f / Mathf.Sqrt(dx * dx + dy * dy);

            Vector3 retreatPoint = new Vector3(
                pos.x + dx * invLen * 3f,
                pos.y + dy * invLen * 3f,
                0
            );

            // Retreat and attack both carry priority 9999 and the target actor; retreat is a
            // CutTree intent aimed at the retreat point.
            return new AIIntent
            {
                type = AIIntentType.CutTree,
                target = retreatPoint,
                targetActor = currentTarget,
                priority = 9999
            };
        }

        if (currentTarget != null)
        {
            AIActivity.Set(actor, "attacking " + currentTarget.actorName);
            return new AIIntent
            {
                type = AIIntentType.Attack,
                target = currentTarget.position,
                targetActor = currentTarget,
                priority = 9999
            };
        }

        return null;
    }

    // ============================================================
    // Find nearest enemy (squared distance)
    // ============================================================
    private Actor FindNearestEnemy(Actor self)
    {
        // Starting from the cached squared detection range keeps only opponents strictly closer
        // than detectionRange; z is ignored.
        float bestSq = detectionRangeSq;
        Actor best = null;

        var allActors = ActorManager.Instance.GetAllActors();
        Vector3 selfPos = self.position;

        for (int i = 0; i < allActors.Count; i++)
        {
            var other = allActors[i];
            if (other == self || other.IsDead) continue;
            if (!IsOpp(self, other)) continue;

            Vector3 op = other.position;
            float dx = selfPos.x - op.x;
            float dy = selfPos.y - op.y;

            float distSq = dx * dx + dy * dy;
            if (distSq < bestSq)
            {
                bestSq = distSq;
                best = other;
            }
        }

        return best;
    }

    // ============================================================
    // Opponent check
    // ============================================================
    private bool IsOpp(Actor self, Actor other)
    {
        // An actor with no species artifact or no opps list treats nobody as an opponent, and one
        // with no species (the megas' "blob_species" is not in the catalogue) is nobody's.
        var opps = self.species?.Artifact?.opps;
        if (opps == null) return false;

        string otherId = other.species?.Artifact?.id;
        for (int i = 0; i < opps.Count; i++)
        {
            if (opps[i] == otherId) return true;
        }

        return false;
    }

    // ============================================================
    // Wander logic
    // ============================================================
    private void PickNewRoamTarget()
    {
        // Points are drawn around the fixed roamCenter, not the current position, so wandering
        // stays within roamRadius of where the actor was on its first call.
        roamTarget = roamCenter + new Vector3(
            Random.Range(-roamRadius, roamRadius),
            Random.Range(-roamRadius, roamRadius),
            0
        );
    }

    // ============================================================
    // Retreat check
    // ============================================================
    private bool ShouldRetreat(Actor actor)
    {
        // A non-positive max health returns false so nothing is divided by it; otherwise e.g. 20
        // of 100 gives 0.2, at or below 0.25, and the actor retreats.
        int maxHealth = actor.stats.GetInt("health");
        if (maxHealth <= 0) return false;

        float ratio = actor.currentHealth / (float)maxHealth;
        return ratio <= retreatHealthPercent;
    }

    // ============================================================
    // Utility (squared distance)
    // ============================================================
    private float DistanceSq(Vector3 a, Vector3 b)
    {
        float dx = a.x - b.x;
        float dy = a.y - b.y;
        // Squared distance in the x-y plane only.
        return dx * dx + dy * dy;
    }

    // ============================================================
    // Weapon equip logic (ItemArtifact + inventory)
    // ============================================================
    private void EquipBestWeapon(Actor actor)
    {
        Inventory inv = actor.inventory;
        if (inv == null) return;

        // Comparison starts from the actor's current attack stat, so only a strictly stronger
        // weapon is taken; since that stat is then overwritten, the same weapon is not re-equipped
        // next check.
        int bestAttack = actor.stats.GetInt("attack_damage");

        // Track the best item — deterministically
        ItemArtifact bestItem = null;

        // Iterate over the actual inventory type
        foreach (var kvp in inv.Items)
        {
            ItemArtifact item = kvp.Key;

            // Only weapons count
            if (item.type != ItemType.Weapon)
                continue;

            int dmg = item.stats.GetInt("attack_damage");

            // With a strict comparison, among equally strong weapons the first met in iteration is
            // kept.
            if (dmg > bestAttack)
            {
                bestAttack = dmg;
                bestItem = item;
            }
        }

        // Equip best weapon if found
        if (bestItem != null)
        {
            AIActivity.Set(actor, "equipping " + bestItem.displayName);
            int newAttack = bestItem.stats.GetInt("attack_damage");
            actor.stats.Set("attack_damage", newAttack);

            int bestRange = bestItem.stats.GetInt("attack_range");
            // A weapon without a positive range leaves the previous attack_range in place.
            if (bestRange > 0)
                actor.stats.Set("attack_range", bestRange);
        }
    }

}
