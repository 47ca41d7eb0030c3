/// <summary>
/// The test mod's one library: it adds an actor the game does not have.
/// </summary>
public class TestModLibrary : ArtifactLibrary
{
    public override void Register()
    {
        ArtifactManager.Instance.Register(new ActorBuilder("mod_critter").SetName("Mod Critter").Build());
    }
}
