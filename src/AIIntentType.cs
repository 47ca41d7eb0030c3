/// <summary>
/// None comes first, so a default intent does nothing.
/// </summary>
public enum AIIntentType
{
    None,
    Wander,
    Attack,
    Mate,
    CutTree,
    Talk,
    Sleep,
    Eat,
    Relax,
    Play
}
