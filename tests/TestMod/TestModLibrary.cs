using UnityEngine;

/// <summary>
/// The test mod's one library: it adds an actor the game does not have, and a spawning button
/// with its god power that summons it.
/// </summary>
public class TestModLibrary : ArtifactLibrary
{
    public override void Register()
    {
        var manager = ArtifactManager.Instance;
        manager.Register(new ActorBuilder("mod_critter")
            .SetName("Mod Critter")
            .SetStat("health", 10)
            .SetSprite(Resources.Load<Sprite>("actors/sheep/sheepy"))
            .SetSizeID("blob_size")
            .SetSpeciesID("sheep_species")
            .Build());
        manager.Register(new GodpowerBuilder("godpower_mod_critter")
            .SetName("Summon Mod Critter")
            .SetAction((pos, t, g) => ActionLibrary.SpawnActor("mod_critter", pos)).Build());
        manager.Register(new ButtonBuilder("modcritterspawn")
            .SetName("Spawn Mod Critter")
            .SetTab("spawning")
            .SetType(CoolButton.ButtonType.Godpower)
            .SetGodpowerId("godpower_mod_critter")
            .Build());
    }
}
