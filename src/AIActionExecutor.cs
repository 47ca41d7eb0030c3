/*
 * Carries out an AIIntent for an actor over a time step dt. Execute dispatches on the intent type
 * to a handler that either walks the actor toward the intent's target or, once in range, changes
 * needs, health or activity text. All walking goes through MoveToward, which steps in the x/y
 * plane, undoes a step that lands on unwalkable ground, and resets the stored intent on arrival.
 * Handlers keep their progress in the actor's blackboard under keys such as "intent",
 * "wanderTarget", "blockedTarget" and per-activity timers, which the controller and behaviors also
 * read. A static grid of actors by cell is filled by BuildSpatialGrid, which must run before
 * FindActorNearby queries it.
 */
using System.Collections.Generic;
using MapGen;
using UnityEngine;

public static class AIActionExecutor
{
    /// <summary>
    /// Side length of a spatial grid cell in world units; ToCell and FindActorNearby divide by it,
    /// so it must stay nonzero.
    /// </summary>
    const float CellSize = 1f;

    //Static methods
    public static void Execute(Actor actor, AIIntent intent, float dt)
    {
        // A sleeping actor whose stored intent is Sleep keeps sleeping whatever intent was passed
        // in, so a newer proposal cannot interrupt it here.
        if (actor.sleeping && intent.type != AIIntentType.Sleep && actor.blackboard.TryGet<AIIntent>("intent", out var savedSleepIntent) && savedSleepIntent.type == AIIntentType.Sleep)
        {
            Sleep(actor, savedSleepIntent, dt);
            return;
        }

        switch (intent.type)
        {
            case AIIntentType.Attack:
                MoveAndAttack(actor, intent, dt);
                break;
            case AIIntentType.Mate:
            // Mate and CutTree only walk toward the target; the mating and the pickup happen in
            // the proposing behaviors once the actor is close enough.
            case AIIntentType.CutTree:
                MoveToward(actor, intent.target, dt);
                break;
            case AIIntentType.Wander:
                // The proposing behavior's target is where the wander heads, unless a blocked step
                // dropped it: then Wander picks its own until the behavior names another.
                if (!actor.blackboard.TryGet<Vector3>("blockedTarget", out var blocked) || blocked != intent.target)
                    actor.blackboard.Set<Vector3>("wanderTarget", intent.target);
                Wander(actor, dt);
                // MoveToward removes wanderTarget when a step hits unwalkable ground, so its
                // absence here marks this intent target as blocked.
                if (!actor.blackboard.TryGet<Vector3>("wanderTarget", out _))
                    actor.blackboard.Set<Vector3>("blockedTarget", intent.target);
                break;
            case AIIntentType.Talk:
                Talk(actor, intent, dt);
                break;
            case AIIntentType.Sleep:
                Sleep(actor, intent, dt);
                break;
            case AIIntentType.Eat:
                Eat(actor, intent, dt);
                break;
            case AIIntentType.Relax:
                Relax(actor, intent, dt);
                break;
            case AIIntentType.Play:
                Play(actor, intent, dt);
                break;
        }
    }

    //Static members
    static void MoveToward(Actor actor, Vector3 target, float dt)
    {
        // Within 0.25 units in x/y the actor counts as arrived: it snaps onto the target only if
        // that spot is walkable, and the stored intent is reset to default either way.
        if (AIUtils.Distance2D(actor.position, target) < 0.25f)
        {
            if (MapBox.instance.IsWalkable(target))
            {
                actor.position.x = target.x;
                actor.position.y = target.y;
                actor.position.z = target.z;
            }

            actor.blackboard.Set<AIIntent>("intent", default);
            return;
        }

        // The pre-step position is kept so a step onto unwalkable ground can be undone; dropping
        // wanderTarget then signals the block to Execute and Wander.
        var oldPosition = actor.position;
        AIUtils.MoveTowards2D(ref actor.position, target, actor.currentSpeed, dt);

        if (!MapBox.instance.IsWalkable(actor.position))
        {
            actor.position = oldPosition;
            actor.blackboard.Remove("wanderTarget");
        }
    }
    static void Wander(Actor actor, float dt)
    {
        Vector3 wanderTarget;
        // With no stored target, the actor's own position is used, so a new one is picked nearby.
        if (!actor.blackboard.TryGet<Vector3>("wanderTarget", out wanderTarget))
            wanderTarget = actor.position;

        // Squared x/y distance, so the 0.25 threshold is a radius of 0.5 units.
        float distSqr =
            (actor.position.x - wanderTarget.x) * (actor.position.x - wanderTarget.x) +
            (actor.position.y - wanderTarget.y) * (actor.position.y - wanderTarget.y);

        if (distSqr < 0.25f)
        {
            Vector3 candidate;
            int attempts = 0;
            
            // Candidates lie within ±3 units on x and y of the actor; after 10 unwalkable tries
            // the last candidate is kept anyway, and MoveToward's walkability check then stops the
            // step.
            do
            {
                candidate = actor.position;
                candidate.x += (Random.value - 0.5f) * 6f;
                candidate.y += (Random.value - 0.5f) * 6f;
                attempts++;
            }
            while (!MapBox.instance.IsWalkable(candidate) && attempts < 10);

            wanderTarget = candidate;
            actor.blackboard.Set<Vector3>("wanderTarget", wanderTarget);

            // The picked target is also written back as the stored intent at priority 1.
            actor.blackboard.Set<AIIntent>("intent", new AIIntent
            {
                type = AIIntentType.Wander,
                target = wanderTarget,
                priority = 1f
            });
        }

        MoveToward(actor, wanderTarget, dt);
    }
    static void MoveAndAttack(Actor actor, AIIntent intent, float dt)
    {
        Actor target = intent.targetActor;

        // A missing or dead target leaves the actor standing still for this call.
        if (target == null || target.IsDead)
        {
            return;
        }

        // attack_range is an integer stat compared with a float distance; e.g. range 1 and
        // distance 1.4 means the actor keeps approaching.
        int attackRange = actor.stats.GetInt("attack_range");
        float distance = AIUtils.Distance2D(actor.position, target.position);
        if (distance > attackRange)
        {
            MoveToward(actor, target.position, dt);
            return;
        }

        Attack(actor, target);
    }
    static void Attack(Actor attacker, Actor target)
    {
        if (target.IsDead)
            return;

        // Cooldown is tracked per target through the attacker: a hit on the same target within 0.3
        // seconds of Time.time of the last one is skipped.
        float lastAttack = attacker.GetLastAttackTime(target);
        
        if (Time.time - lastAttack < 0.3f)
            return;

        int damage = attacker.stats.GetInt("attack_damage");

        target.currentHealth -= damage;
        target.lastAttacker = attacker;
        attacker.SetLastAttackTime(target, Time.time);

        // Health is clamped after the hit; e.g. 5 health and 8 damage leaves 0, not -3.
        if (target.currentHealth <= 0)
        {
            target.currentHealth = 0;
        }
    }

    static void Talk(Actor actor, AIIntent intent, float dt)
    {
        Actor target = intent.targetActor;
        if (target == null || target.IsDead)
            return;
        float distance = AIUtils.Distance2D(actor.position, target.position);
        // Talk range is 1 unit in x/y; farther away the actor only walks toward the target's
        // current position.
        if (distance > 1.0f)
        {
            MoveToward(actor, target.position, dt);
            AIActivity.Set(actor, "approaching " + target.actorName + " to talk");
            return;
        }
        // TryGet leaves 0 when talkTimer is absent; the timer counts up to 20 seconds and then
        // wraps to 0 while the talk goes on.
        float timer;
        actor.blackboard.TryGet<float>("talkTimer", out timer);
        timer += dt;
        AIActivity.Set(actor, "talking to " + target.actorName + " (" + timer.ToString("0.0") + "s)");
        // Stress falls by 2 and boredom by 1.5 per second, never below 0.
        actor.needs.stress = Mathf.Max(0f, actor.needs.stress - dt * 2f);
        actor.needs.boredom = Mathf.Max(0f, actor.needs.boredom - dt * 1.5f);
        actor.blackboard.Set<float>("talkTimer", timer);
        if (timer >= 20f)
        {
            actor.blackboard.Set<float>("talkTimer", 0f);
        }
    }

    static void Sleep(Actor actor, AIIntent intent, float dt)
    {
        Vector3 bedPos = intent.target;
        float dx = bedPos.x - actor.position.x;
        float dy = bedPos.y - actor.position.y;
        float dz = bedPos.z - actor.position.z;
        // Unlike the other handlers, arrival here uses full 3D squared distance: more than 0.1,
        // about 0.32 units, means still walking.
        float distanceSq = dx * dx + dy * dy + dz * dz;

        if (distanceSq > 0.1f)
        {
            MoveToward(actor, bedPos, dt);
            AIActivity.Set(actor, "heading to sleep location");
            return;
        }

        // StartSleep runs only while the actor is not yet flagged as sleeping; after that each
        // call only recovers fatigue at 0.3/s and stress at 0.2/s.
        if (!actor.sleeping)
        {
            StartSleep(actor);
        }

        actor.needs.fatigue = Mathf.Max(0f, actor.needs.fatigue - dt * 0.3f);
        actor.needs.stress = Mathf.Max(0f, actor.needs.stress - dt * 0.2f);
    }

    static void Eat(Actor actor, AIIntent intent, float dt)
    {
        Vector3 foodPos = intent.target;
        float distance = AIUtils.Distance2D(actor.position, foodPos);

        // Food within 0.5 units counts as reached; hunger then falls 5 per second down to 0.
        if (distance > 0.5f)
        {
            MoveToward(actor, foodPos, dt);
            AIActivity.Set(actor, "moving to food");
            return;
        }
        actor.needs.hunger = Mathf.Max(0f, actor.needs.hunger - dt * 5f);
        AIActivity.Set(actor, "eating");
    }

    static void Relax(Actor actor, AIIntent intent, float dt)
    {
        // Relax ignores the intent's target and works wherever the actor stands; relaxTimer wraps
        // to 0 at 15 seconds.
        AIActivity.Set(actor, "relaxing");
        actor.needs.stress = Mathf.Max(0f, actor.needs.stress - dt * 2.5f);
        actor.needs.boredom = Mathf.Max(0f, actor.needs.boredom - dt * 1.0f);
        float timer;
        actor.blackboard.TryGet<float>("relaxTimer", out timer);
        timer += dt;
        actor.blackboard.Set<float>("relaxTimer", timer);
        if (timer >= 15f)
        {
            actor.blackboard.Set<float>("relaxTimer", 0f);
        }
    }

    static void Play(Actor actor, AIIntent intent, float dt)
    {
        Vector3 playPos = intent.target;
        float distance = AIUtils.Distance2D(actor.position, playPos);
        if (distance > 1.0f)
        {
            MoveToward(actor, playPos, dt);
            AIActivity.Set(actor, "moving to play area");
            return;
        }
        
        // Playing trades boredom, down 2/s with a floor of 0, for fatigue, up 0.5/s and capped at
        // 100; playTimer wraps at 20 seconds.
        actor.needs.boredom = Mathf.Max(0f, actor.needs.boredom - dt * 2.0f);
        actor.needs.fatigue = Mathf.Min(100f, actor.needs.fatigue + dt * 0.5f);
        AIActivity.Set(actor, "playing/exercising");
        float timer;
        actor.blackboard.TryGet<float>("playTimer", out timer);
        timer += dt;
        actor.blackboard.Set<float>("playTimer", timer);
        if (timer >= 20f)
        {
            actor.blackboard.Set<float>("playTimer", 0f);
        }
    }

    static void StartSleep(Actor actor)
    {
        actor.sleeping = true;
        // The integer Random.Range excludes its upper bound, so the sleep lasts 15 to 40 days.
        int days = UnityEngine.Random.Range(15, 41);
        actor.blackboard.Set<int>("sleepDaysRemaining", days);
        AIActivity.Set(actor, "falling asleep (" + days + " days)");
    }
    public static void BuildSpatialGrid(IReadOnlyList<Actor> actors)
    {
        // The grid is rebuilt from scratch on each call: old cells are cleared and every actor in
        // the list, dead or alive, is filed under the cell of its x/y position.
        _spatialGrid.Clear();
        for (int i = 0; i < actors.Count; i++)
        {
            Actor actor = actors[i];
            (int, int) cell = ToCell(actor.position);
            List<Actor> list;
            if (!_spatialGrid.TryGetValue(cell, out list))
            {
                list = new List<Actor>();
                _spatialGrid[cell] = list;
            }
            list.Add(actor);
        }
    }

    static Actor FindActorNearby(Vector3 pos, float radius)
    {
        // Scans every cell overlapped by the square around pos; e.g. pos (0.5, 0.5) with radius 1
        // covers cells -1 to 1 on both axes, nine cells.
        int minX = Mathf.FloorToInt((pos.x - radius) / CellSize);
        int minY = Mathf.FloorToInt((pos.y - radius) / CellSize);
        int maxX = Mathf.FloorToInt((pos.x + radius) / CellSize);
        int maxY = Mathf.FloorToInt((pos.y + radius) / CellSize);
        float radiusSq = radius * radius;

        for (int cx = minX; cx <= maxX; cx++)
        {
            for (int cy = minY; cy <= maxY; cy++)
            {
                List<Actor> cell;
                if (_spatialGrid.TryGetValue((cx, cy), out cell))
                {
                    for (int i = 0; i < cell.Count; i++)
                    {
                        Actor actor = cell[i];
                        if (actor.IsDead)
                            continue;
                        // The distance test is in 3D, including z, and the first living actor
                        // inside the radius in scan order is returned, not the nearest.
                        float distSq = (actor.position - pos).sqrMagnitude;
                        if (distSq <= radiusSq)
                        {
                            return actor;
                        }
                    }
                }
            }
        }
        return null;
    }

    static (int, int) ToCell(Vector3 pos)
    {
        // FloorToInt keeps negative positions in the correct cell: x = -0.3 maps to cell -1, not
        // 0.
        int cx = Mathf.FloorToInt(pos.x / CellSize);
        int cy = Mathf.FloorToInt(pos.y / CellSize);
        return (cx, cy);
    }

    //Attributes
    static readonly Dictionary<(int x, int y), List<Actor>> _spatialGrid = new Dictionary<(int, int), List<Actor>>();
}
