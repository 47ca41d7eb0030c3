/*
 * Holds the necrotic plague callbacks. Begin and End build identical stat deltas and apply them
 * with opposite operations, so they cancel. Tick removes health while the actor is alive and still
 * ill.
 */
using UnityEngine;

public class IllnessEffects
{
    /// <summary>
    /// A new Stats object is built on each call, so Begin and End always use equal values.
    /// </summary>
    private static Stats GetNecrosisStats()
    {
        Stats s = new Stats();

        s.Set("speed", -2.5f);
        s.Set("attack_damage", -10);

        return s;
    }
    public static void NecrosisBegin(Actor actor)
    {
        actor.stats.Add(GetNecrosisStats());
    }

    public static void NecrosisEnd(Actor actor)
    {
        actor.stats.Subtract(GetNecrosisStats());
        Debug.Log($"{actor.actorName} has recovered from the Necrotic Plague.");
    }
    
    public static void NecrosisTick(Actor actor)
    {
        if (actor != null && !actor.IsDead)
        {
            // Gives no health loss once the illness is gone, even if a tick still arrives.
            if (!actor.HasIllness("necrotic_plague")) return;
            actor.currentHealth -= 5;
        }
    }
}
