/// <summary>
/// An actor's needs, each kept within 0-100. A class, so behaviors that hold it in a local write
/// through to the actor.
/// </summary>
public class Needs
{
    public float hunger;
    public float fatigue;
    public float boredom;
    public float stress;
    public float lust;
    public float fear;
}
