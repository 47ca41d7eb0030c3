/// <summary>
/// Base for behaviors that propose an AIIntent for an actor on each call, or null for none.
/// </summary>
public abstract class AIBehavior
{
    public bool AdultOnly { get; set; }
    public abstract AIIntent? ProposeIntent(Actor actor, float deltaTime);
}
