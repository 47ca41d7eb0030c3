/*
 * Registers sizes as an adult value and a child value per id. Other artifacts look them up by id:
 * TreeLibrary uses tree_default, and ActorManager.Spawn uses an actor's sizeid.
 */
using UnityEngine;

public class SizeLibrary : ArtifactLibrary
{
    /// <summary>
    /// 10 is the lowest Priority among these libraries.
    /// </summary>
    public override int Priority => 10;
    public override void Register()
    {
        ArtifactManager.Instance.Register(
            new SizeBuilder("human_size")
                .SetAdultSize(4)
                .SetChildSize(2)
                .Build()
        );
        ArtifactManager.Instance.Register(
            new SizeBuilder("blob_size")
                .SetAdultSize(1)
                .SetChildSize(1)
                .Build()
        );
        // Both blob giants use the same value for child and adult.
        ArtifactManager.Instance.Register(
            new SizeBuilder("blobmega_size")
                .SetAdultSize(50)
                .SetChildSize(50)
                .Build()
        );

        ArtifactManager.Instance.Register(
            new SizeBuilder("blobzilla_size")
                .SetAdultSize(40)
                .SetChildSize(40)
                .Build()
        );

        ArtifactManager.Instance.Register(
            new SizeBuilder("tree_default")
                .SetAdultSize(3)
                .SetChildSize(5)
                .Build()
        );

    }

}
