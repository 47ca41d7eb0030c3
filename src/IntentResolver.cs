public class IntentResolver
{
    public static bool Resolve(Actor actor, out AIIntent intent)
    {
        intent = default;
        // A stored default intent stands for none, so a consumed intent is not resolved again.
        if (!actor.blackboard.TryGet("intent", out AIIntent current) || current.type == AIIntentType.None)
            return false;
        intent = current;
        // Consumes the intent by storing a default one rather than removing the key.
        actor.blackboard.Set("intent", default(AIIntent));
        return true;
    }
}
