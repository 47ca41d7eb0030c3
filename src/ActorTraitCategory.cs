/// <summary>
/// Categories of actor traits; Body is the only value defined.
/// </summary>
public enum ActorTraitCategory
{
    Body
}
