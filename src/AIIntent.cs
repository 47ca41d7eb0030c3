using UnityEngine;

/// <summary>
/// What a behavior proposes for one tick. default(AIIntent) has type None and stands for "no
/// intent".
/// </summary>
public struct AIIntent
{
    public AIIntentType type;
    public Vector3 target;
    public Actor targetActor;
    public float priority;
    public AIBehavior sourceBehavior;
}
