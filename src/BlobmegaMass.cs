using UnityEngine;

/// <summary>
/// BlobMass one tier up: once there are enough megas, they gather at one point and fuse there
/// into the blobzilla.
/// </summary>
public class BlobmegaMass : AIBehavior
{
    [Header("Massing")]
    public int requiredMegas = 3;
    public float fusionRadius = 2f;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        var manager = ActorManager.Instance;
        if (manager.GetMegaBlobCount() < requiredMegas)
            return null;

        // A zero position means no gathering point is set; the first mega to notice sets its own.
        if (ActorManager.BlobmegaMassPosition == Vector3.zero)
            ActorManager.BlobmegaMassPosition = actor.position;

        Vector3 mass = ActorManager.BlobmegaMassPosition;
        if (AIUtils.Distance2DSqr(actor.position, mass) <= fusionRadius * fusionRadius)
        {
            AIActivity.Set(actor, "fusing into the mass");
            manager.TryBlobmegaFusion(mass, fusionRadius, requiredMegas);

            // A fusion resets the point; this mega may be gone now.
            if (ActorManager.BlobmegaMassPosition == Vector3.zero)
                return null;
        }
        else
        {
            AIActivity.Set(actor, "rolling to the mass");
        }

        // Above tree eating (50), below attacking (500) in BlobmegaPrime.
        return new AIIntent
        {
            type = AIIntentType.CutTree,
            target = mass,
            priority = 100
        };
    }
}
