/*
 * Registers the UI buttons, grouped by tab id into spawning, main and disasters. A Godpower button
 * carries only a godpower id, which must match an id registered in GodpowerLibrary, and that
 * godpower supplies the action. A Click button instead carries a delegate from ActionLibrary that
 * runs directly when clicked.
 */
using UnityEngine;

public class ButtonLibrary : ArtifactLibrary
{
    public override int Priority => 10;

    public override void Register()
    {
        var manager = ArtifactManager.Instance;

        // The icon reuses the same human sprite path that ActorLibrary uses, and godpower_human
        // spawns the human actor.
        manager.Register(new ButtonBuilder("humanspawn")
            .SetName("Spawn Human")
            .SetDescription("Humans are physically weak but they are mentally superior to almost all races. They are also extremely destructive.")
            .SetTab("spawning")
            .SetIcon(Resources.Load<Sprite>("actors/human/human"))
            .SetType(CoolButton.ButtonType.Godpower)
            .SetGodpowerId("godpower_human")
            .Build());

        manager.Register(new ButtonBuilder("peanutspawn")
            .SetName("Spawn Peanut")
            .SetDescription("Peanuts are the dumbest creatures to ever exist but they love making babies and are referred to as Sex Demons.")
            .SetTab("spawning")
            .SetIcon(Resources.Load<Sprite>("actors/peanut/Peanut_guy"))
            .SetType(CoolButton.ButtonType.Godpower)
            .SetGodpowerId("godpower_peanut")
            .Build());

        // Unlike the human and peanut buttons, the sheep icon comes from a UI folder rather than
        // from the actor's sprite path.
        manager.Register(new ButtonBuilder("sheepspawn")
            .SetName("Spawn Sheep")
            .SetDescription("Sheep are gentle creatures that roam the land peacefully.")
            .SetTab("spawning")
            .SetIcon(Resources.Load<Sprite>("ui/buttonz/sheep"))
            .SetType(CoolButton.ButtonType.Godpower)
            .SetGodpowerId("godpower_sheep")
            .Build());

        // The Click type means SetFunction is used in place of a godpower id. Here it runs
        // Application.Quit through ActionLibrary.
        manager.Register(new ButtonBuilder("quit")
            .SetName("Quit Game")
            .SetDescription("Quit the game, duh.")
            .SetTab("main")
            .SetIcon(Resources.Load<Sprite>("ui/black_hole"))
            .SetType(CoolButton.ButtonType.Click)
            .SetFunction(ActionLibrary.QuitGame)
            .Build());

        manager.Register(new ButtonBuilder("discord")
            .SetName("Join the Discord")
            .SetDescription("Join the InfiniteBox Discord where you can download mods and talk about the game!")
            .SetTab("main")
            .SetIcon(Resources.Load<Sprite>("ui/buttonz/discowd"))
            .SetType(CoolButton.ButtonType.Click)
            .SetFunction(ActionLibrary.OpenFuckingDiscord)
            .Build());
            
        // These disaster buttons map to brush-based godpowers, so their actions run per tile under
        // the brush, not once per click.
        manager.Register(new ButtonBuilder("actoreraser")
            .SetName("Mob Eraser")
            .SetDescription("Erase mobs from the map.")
            .SetTab("disasters")
            .SetIcon(Resources.Load<Sprite>("ui/buttonz/eraser"))
            .SetType(CoolButton.ButtonType.Godpower)
            .SetGodpowerId("godpower_kill_actors")
            .Build());
        
        manager.Register(new ButtonBuilder("treeeraser")
            .SetName("Tree Eraser")
            .SetDescription("Erase trees from the map.")
            .SetTab("disasters")
            .SetIcon(Resources.Load<Sprite>("trees/whip"))
            .SetType(CoolButton.ButtonType.Godpower)
            .SetGodpowerId("godpower_kill_trees")
            .Build());
        
        // Reuses the tree eraser's icon path, and its description text is the same as the illness
        // description in IllnessLibrary.
        manager.Register(new ButtonBuilder("necrosis")
            .SetName("Give Necrosis")
            .SetDescription("A virus that literally makes your balls fall off.")
            .SetTab("disasters")
            .SetIcon(Resources.Load<Sprite>("trees/whip"))
            .SetType(CoolButton.ButtonType.Godpower)
            .SetGodpowerId("godpower_give_necrosis")
            .Build());
    }
}
