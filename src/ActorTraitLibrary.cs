/*
 * Registers one actor trait, a body-category trait with an icon loaded from Resources and a stat
 * block that sets health to 10000.
 */
using UnityEngine;

public class ActorTraitLibrary : ArtifactLibrary
{
    public override int Priority => 20;

    public override void Register()
    {
        ArtifactManager.Instance.Register(new ActorTraitBuilder("megahealth")
            .SetName("Mega Health")
            .SetIcon(Resources.Load<Sprite>("traits/bigboi"))
            .SetDescription("These guys are big bois.")
            .SetCategory(ActorTraitCategory.Body)
            .SetStat("health", 10000)
            .Build());
    }
}
