using UnityEngine;

/// <summary>
/// Adult blobs now and then bud a baby blob beside themselves; the more blobs there are, the
/// rarer it gets, and none bud once the cap is reached.
/// </summary>
public class BlobBudding : AIBehavior
{
    [Header("Budding")]
    public float budInterval = 20f;
    public int maxBlobs = 40;

    public override AIIntent? ProposeIntent(Actor actor, float dt)
    {
        // Scaled by the calendar time scale, like the other game-time timers.
        dt = dt * Calenda.TimeScale;

        int blobCount = ActorManager.Instance.GetBlobCount();
        if (blobCount >= maxBlobs)
            return null;

        // The timer is kept per actor on the blackboard, because one behaviour instance serves
        // every blob.
        actor.blackboard.TryGet<float>("budTimer", out float timer);
        timer += dt;
        if (timer < budInterval)
        {
            actor.blackboard.Set("budTimer", timer);
            return null;
        }
        actor.blackboard.Set("budTimer", 0f);

        // The chance falls from 1 with no blobs to 0 at the cap.
        if (Random.value > 1f - blobCount / (float)maxBlobs)
            return null;

        Vector3 near = actor.position + new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f), 0f);
        if (!MapGen.MapBox.instance.IsWalkable(near))
            near = actor.position;

        ActorManager.Instance.Spawn(actor.Artifact.id, near, true, actor);
        AIActivity.Set(actor, "budding");
        return null;
    }
}
