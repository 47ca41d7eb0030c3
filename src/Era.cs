/// <summary>
/// Eras in order; Species.AdvanceEra steps through them and stops at Techno.
/// </summary>
public enum Era
{
    Primitive,
    Stone,
    Techno
}
