public class IntentResolver
{
    public static bool Resolve(Actor actor, out AIIntent intent)
    {
        intent = default;
        if (!actor.blackboard.TryGet("intent", out AIIntent current))
            return false;
        intent = current;
        // Consumes the intent by storing a default one rather than removing the key, so a later
        // TryGet still succeeds.
        actor.blackboard.Set("intent", default(AIIntent));
        return true;
    }
}
