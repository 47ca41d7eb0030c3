using UnityEngine;

/// <summary>
/// Once there are enough blobs, they gather at one point and fuse there into a blobmega.
/// </summary>
public class BlobMass : AIBehavior
{
    [Header("Massing")]
    public int requiredBlobs = 10;
    public float fusionRadius = 1.5f;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        var manager = ActorManager.Instance;
        if (manager.GetBlobCount() < requiredBlobs)
            return null;

        // A zero position means no gathering point is set; the first blob to notice sets its own.
        if (ActorManager.BlobMassPosition == Vector3.zero)
            manager.ChooseBlobMass(actor.position, ActorManager.BlobMassType.Mega);

        Vector3 mass = ActorManager.BlobMassPosition;
        if (AIUtils.Distance2DSqr(actor.position, mass) <= fusionRadius * fusionRadius)
        {
            AIActivity.Set(actor, "fusing into the mass");
            manager.TryBlobFusion(mass, fusionRadius, requiredBlobs);

            // A fusion resets the point; this blob may be gone now.
            if (ActorManager.BlobMassPosition == Vector3.zero)
                return null;
        }
        else
        {
            AIActivity.Set(actor, "oozing to the mass");
        }

        // CutTree is the intent the executor uses to walk to a target.
        return new AIIntent
        {
            type = AIIntentType.CutTree,
            target = mass,
            priority = 20
        };
    }
}
