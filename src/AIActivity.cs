/*
 * Stores and reads an actor's readable activity text under a single blackboard key, reporting
 * "idle" when nothing, or a non-string, is stored there.
 */
using UnityEngine;

public static class AIActivity
{
    public const string Key = "activity";

    public static void Set(Actor actor, string text)
    {
        actor.blackboard.Set<string>(Key, text);
    }

    public static string Get(Actor actor)
    {
        string result;
        if (!actor.blackboard.TryGet<string>(Key, out result))
            return "idle";
        return result;
    }
}
