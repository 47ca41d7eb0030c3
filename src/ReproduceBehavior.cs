/*
 * Drives breeding for an adult, non-pregnant actor that has mated fewer than two times. Species
 * with the egg trait never propose an intent: they count incubation time in calendar months and
 * spawn an offspring each time five months pass, up to a trait-dependent egg limit. Other species
 * find or reuse a mate stored in the blackboard, propose a Mate intent to walk toward it, and once
 * within matingDistance lower both actors' lust and stress and mark the female pregnant. Mate
 * counts, egg counts, timers and the chosen mate all live in the actors' blackboards.
 */
using System.Collections.Generic;
using UnityEngine;

public class ReproduceBehavior : AIBehavior
{
    private const int EggIncubationMonths = 5;
    private const string TraitFreethinker = "freethinker";
    private const string TraitEgg = "egg";
    private const string TraitEggLow = "egg_low";
    private const string TraitEggHigh = "egg_high";
    private const string BbEggsLaid = "eggsLaid";
    private const string BbEggTimer = "eggTimer";
    private const string BbMate = "mate";
    private const string BbIsPregnant = "isPregnant";
    private const string BbPregnancyMonths = "pregnancyMonths";
    private const string BbMateCount = "mateCount";

    public float detectionRange = 5f;
    public float matingDistance = 0.5f;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        if (!actor.IsAdult || actor.IsPregnant)
            return null;

        // An absent count reads as 0; after two matings this behavior proposes nothing more for
        // the actor.
        actor.blackboard.TryGet<int>(BbMateCount, out int mateCount);
        if (mateCount >= 2)
            return null;

        Needs needs = actor.needs;

        // Freethinkers pursue mating only with lust of at least 25, stress and fear at most 50,
        // and fatigue at most 60.
        if (actor.species.HasTrait(TraitFreethinker))
        {
            if (needs.lust < 25f)
                return null;
            if (needs.stress > 50f || needs.fatigue > 60f || needs.fear > 50f)
                return null;
        }

        if (actor.species.HasTrait(TraitEgg))
        {
            actor.blackboard.TryGet<int>(BbEggsLaid, out int eggsLaid);

            int maxEggs = GetMaxEggs(actor);
            if (eggsLaid >= maxEggs)
                return null;

            actor.blackboard.TryGet<float>(BbEggTimer, out float eggTimer);

            // dt is turned into calendar months, the unit of the threshold.
            eggTimer += dt * Calenda.TimeScale / (Calenda.SecondsPerDay * Calenda.DaysPerMonth);
            // Reaching 5 months lays one egg, counts it and resets the timer; time beyond 5 is
            // dropped.
            if (eggTimer >= EggIncubationMonths)
            {
                LayEgg(actor);
                actor.blackboard.Set<int>(BbEggsLaid, eggsLaid + 1);
                actor.blackboard.Set<float>(BbEggTimer, 0f);
            }
            else
            {
                actor.blackboard.Set<float>(BbEggTimer, eggTimer);
                AIActivity.Set(actor, "preparing egg " + (eggsLaid + 1) + "/" + maxEggs + " (" + eggTimer.ToString("0.0") + "/" + EggIncubationMonths + ")");
            }

            // Egg species return no intent in either branch, so they never walk toward a mate.
            return null;
        }

        Actor mate;
        // A stored mate is reused until it is missing or dead; only then is a new one searched for
        // and cached.
        if (!actor.blackboard.TryGet<Actor>(BbMate, out mate) || mate == null || mate.IsDead)
        {
            mate = FindMate(actor);
            if (mate == null)
            {
                AIActivity.Set(actor, "looking for a mate");
                return null;
            }
            actor.blackboard.Set<Actor>(BbMate, mate);
        }

        // Squared 3D distance against matingDistance squared; at 0.5 the cut-off is 0.25.
        Vector3 toMate = actor.position - mate.position;
        float sqrDist = toMate.sqrMagnitude;
        float matingDistSq = matingDistance * matingDistance;

        if (sqrDist <= matingDistSq)
        {
            AIActivity.Set(actor, "mating");

            // Lust falls by 50 and stress by 10 on both actors, floored at 0, before Mate runs,
            // even if Mate then declines because of pregnancy or mate counts.
            actor.needs.lust = needs.lust > 50f ? needs.lust - 50f : 0f;
            mate.needs.lust = mate.needs.lust > 50f ? mate.needs.lust - 50f : 0f;
            actor.needs.stress = needs.stress > 10f ? needs.stress - 10f : 0f;
            mate.needs.stress = mate.needs.stress > 10f ? mate.needs.stress - 10f : 0f;

            Mate(actor, mate);
            return null;
        }

        // Priority grows with lust: lust 80 gives 5 + 8 = 13; the target is the mate's position at
        // the time of proposal.
        float priority = 5f + needs.lust * 0.1f;
        return new AIIntent
        {
            type = AIIntentType.Mate,
            target = mate.position,
            priority = priority
        };
    }

    Actor FindMate(Actor self)
    {
        // Starting bestSqrDist at detectionRange squared, 25 for a range of 5, means only
        // candidates strictly nearer than that can win.
        float bestSqrDist = detectionRange * detectionRange;
        Actor best = null;
        string id = self.Artifact.id;

        List<Actor> all = ActorManager.Instance.GetAllActors();
        for (int i = 0, c = all.Count; i < c; i++)
        {
            Actor actor = all[i];
            if (actor == self) continue;
            if (actor.IsDead) continue;
            if (actor.gender == self.gender) continue;
            // The per-axis box test rejects distant actors before the squared-distance check.
            if (Mathf.Abs(actor.position.x - self.position.x) > detectionRange) continue;
            if (Mathf.Abs(actor.position.y - self.position.y) > detectionRange) continue;
            // Candidates need lust of at least 20 and the same artifact id as the seeker.
            if (actor.needs.lust < 20f) continue;
            if (actor.Artifact.id != id) continue;
            float sqrDist = (self.position - actor.position).sqrMagnitude;
            if (sqrDist < bestSqrDist)
            {
                bestSqrDist = sqrDist;
                best = actor;
            }
        }
        return best;
    }

    void Mate(Actor actor, Actor mate)
    {
        // When the actor is not female, the mate is taken as the female.
        Actor female = actor.gender == Gender.Female ? actor : mate;
        Actor male = female == actor ? mate : actor;

        if (female.IsPregnant)
            return;

        female.blackboard.TryGet<int>(BbMateCount, out int femaleMateCount);
        male.blackboard.TryGet<int>(BbMateCount, out int maleMateCount);
        // Either partner at two matings blocks the pairing.
        if (femaleMateCount >= 2 || maleMateCount >= 2)
            return;

        female.blackboard.Set<bool>(BbIsPregnant, true);
        // Pregnancy starts with a stored count of 2 months, and each partner records the other as
        // its mate.
        female.blackboard.Set<int>(BbPregnancyMonths, 2);
        female.blackboard.Set<Actor>(BbMate, male);
        male.blackboard.Set<Actor>(BbMate, female);
        female.blackboard.Set<int>(BbMateCount, femaleMateCount + 1);
        male.blackboard.Set<int>(BbMateCount, maleMateCount + 1);
    }

    void LayEgg(Actor actor)
    {
        // Spawns an actor of the layer's own artifact id at the layer's position, passing the
        // layer to the spawn call.
        ActorManager.Instance.Spawn(actor.Artifact.id, actor.position, false, actor, true);
        AIActivity.Set(actor, "laid an egg!");
    }

    int GetMaxEggs(Actor actor)
    {
        // egg_low is checked first, so a species with both traits gets 2.
        if (actor.species.HasTrait(TraitEggLow))
            return 2;
        if (actor.species.HasTrait(TraitEggHigh))
            return 10;
        return 5;
    }
}
