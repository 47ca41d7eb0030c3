/*
 * Registers the six UI tabs, each with an id, a display name, a description and an icon sprite
 * loaded from Resources while Register runs.
 */
using UnityEngine;

public class TabLibrary : ArtifactLibrary
{
    /// <summary>
    /// 50 falls between SystemLibrary's 45 and TreeLibrary's 55.
    /// </summary>
    public override int Priority => 50;
    public override void Register()
    {
        // Resources.Load returns null for a missing path, so a tab with a wrong icon path still
        // registers, just without an icon.
        ArtifactManager.Instance.Register(
            new TabBuilder("main")
                .SetName("Main")
                .SetDescription("Main stuff")
                .SetIcon(Resources.Load<Sprite>("ui/tabs/Infinite"))
                .Build()
        );
        // The id spawning and the display name Mobs are separate strings, and ArtifactManager
        // lookups, as in ActorManager, go by id. Its icon comes from an actor sprite path instead
        // of ui/tabs.
        ArtifactManager.Instance.Register(
            new TabBuilder("spawning")
                .SetName("Mobs")
                .SetDescription("Spawn a bunch of goofy little things")
                .SetIcon(Resources.Load<Sprite>("actors/human/human"))
                .Build()
        );
        ArtifactManager.Instance.Register(
            new TabBuilder("landscaping")
                .SetName("Landscaping")
                .SetDescription("UwU i'll write the description for this later")
                .SetIcon(Resources.Load<Sprite>("ui/tabs/landscaping"))
                .Build()
        );
        ArtifactManager.Instance.Register(
            new TabBuilder("nations")
                .SetName("Nations")
                .SetDescription("Everything to do with Nations is here")
                .SetIcon(Resources.Load<Sprite>("ui/tabs/Nations"))
                .Build()
        );
        ArtifactManager.Instance.Register(
            new TabBuilder("disasters")
                .SetName("Disasters")
                .SetDescription("Some weapons to play with")
                .SetIcon(Resources.Load<Sprite>("ui/tabs/Disasters"))
                .Build()
        );
        ArtifactManager.Instance.Register(
            new TabBuilder("space")
                .SetName("Space")
                .SetDescription("Venture out into the unknown")
                .SetIcon(Resources.Load<Sprite>("ui/tabs/Space"))
                .Build()
        );

    }

}
