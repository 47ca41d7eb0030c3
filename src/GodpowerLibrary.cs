/*
 * Registers godpowers, each pairing an id with a lambda that takes a cell position plus two
 * arguments it ignores, and forwards to ActionLibrary. Button ids in ButtonLibrary select these
 * entries.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class GodpowerLibrary : ArtifactLibrary
{
    public override int Priority => 5;

    public override void Register()
    {
        var manager = ArtifactManager.Instance;

        // The spawn godpowers are not brush-based, so each only spawns at the single position
        // passed in.
        manager.Register(new GodpowerBuilder("godpower_human")
            .SetName("Summon Human")
            .SetAction((pos, t, g) => ActionLibrary.SpawnActor("human", pos)).Build());
        
        manager.Register(new GodpowerBuilder("godpower_peanut")
            .SetName("Summon Peanut")
            .SetAction((pos, t, g) => ActionLibrary.SpawnActor("peanut", pos)).Build());

        manager.Register(new GodpowerBuilder("godpower_sheep")
            .SetName("Summon Sheep")
            .SetAction((pos, t, g) =>ActionLibrary.SpawnActor("sheep", pos)).Build());

        // Brush-based with an interval of 0.1, so KillActors runs for each cell the brush covers.
        manager.Register(new GodpowerBuilder("godpower_kill_actors")
            .SetName("Mob Eraser")
            .SetBrushBased(true)
            .SetInterval(0.1f)
            .SetAction((pos, t, g) => ActionLibrary.KillActors(pos)).Build());
        
        manager.Register(new GodpowerBuilder("godpower_kill_trees")
            .SetName("Tree Eraser")
            .SetBrushBased(true)
            .SetInterval(0.1f)
            .SetAction((pos, t, g) => ActionLibrary.KillTrees(pos)).Build());
        
        manager.Register(new GodpowerBuilder("godpower_give_necrosis")
            .SetName("Give Necrosis")
            .SetBrushBased(true)
            .SetInterval(0.1f)
            .SetAction((pos, t, g) => ActionLibrary.GiveNecrosis(pos)).Build());
    }
}
