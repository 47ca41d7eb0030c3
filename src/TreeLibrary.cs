/*
 * Registers eight tree types, each with health, a sprite loaded from Resources and a big-sprite
 * flag. Trees with the flag off also name the tree_default size from SizeLibrary, the four cacti
 * set the flag and give no size id, and only whip and whirly yield a resource, 15 wood each.
 */
using UnityEngine;

public class TreeLibrary : ArtifactLibrary
{
    /// <summary>
    /// 55 is the second-highest Priority here, after ProfessionLibrary's 70.
    /// </summary>
    public override int Priority => 55;
    public override void Register()
    {
        // Resources.Load returns null for a missing path, so a wrong sprite path still registers
        // the tree without a sprite.
        ArtifactManager.Instance.Register(
            new TreeBuilder("whip")
                .SetHealth(60)
                .SetSprite(Resources.Load<Sprite>("trees/whip"))
                .SetBigSprite(false)
                .SetSizeID("tree_default")
                .AddResource("wood", 15)
                .Build()
        );

        ArtifactManager.Instance.Register(
            new TreeBuilder("whirly")
                .SetHealth(80)
                .SetSprite(Resources.Load<Sprite>("trees/whirly"))
                .SetBigSprite(false)
                .SetSizeID("tree_default")
                .AddResource("wood", 15)
                .Build()
        );

        // The four cacti share 5 health and the same settings, differing only in sprite.
        ArtifactManager.Instance.Register(
            new TreeBuilder("cacti1")
                .SetHealth(5)
                .SetSprite(Resources.Load<Sprite>("trees/cacti1"))
                .SetBigSprite(true)
                .Build()
        );

        ArtifactManager.Instance.Register(
            new TreeBuilder("cacti2")
                .SetHealth(5)
                .SetSprite(Resources.Load<Sprite>("trees/cacti2"))
                .SetBigSprite(true)
                .Build()
        );

        ArtifactManager.Instance.Register(
            new TreeBuilder("cacti3")
                .SetHealth(5)
                .SetSprite(Resources.Load<Sprite>("trees/cacti3"))
                .SetBigSprite(true)
                .Build()
        );

        ArtifactManager.Instance.Register(
            new TreeBuilder("cacti4")
                .SetHealth(5)
                .SetSprite(Resources.Load<Sprite>("trees/cacti4"))
                .SetBigSprite(true)
                .Build()
        );

        // The petree variants add no resources, so nothing is listed for harvesting them.
        ArtifactManager.Instance.Register(
            new TreeBuilder("petree1")
                .SetHealth(5)
                .SetSprite(Resources.Load<Sprite>("trees/petree1"))
                .SetBigSprite(false)
                .SetSizeID("tree_default")
                .Build()
        );

        ArtifactManager.Instance.Register(
            new TreeBuilder("petree2")
                .SetHealth(5)
                .SetSprite(Resources.Load<Sprite>("trees/petree2"))
                .SetBigSprite(false)
                .SetSizeID("tree_default")
                .Build()
        );
    }

}
