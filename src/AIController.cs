/*
 * Chooses one intent per tick for a single actor by polling its behaviors and writing the
 * highest-scoring proposal to the blackboard key "intent", where the executor and resolver read
 * it. A sleeping actor holding a Sleep intent is left untouched. Behaviors switched off in
 * DebugMenu are skipped, and a stored intent stamped with one of them is dropped. The CoreBehavior
 * proposal is scored first and left unstamped; every other proposal is stamped with its source
 * behavior and must strictly beat the best score so far to replace it.
 */
using System.Collections.Generic;
using UnityEngine;

public class AIController
{
    private readonly Actor _actor;
    private readonly List<AIBehavior> _behaviors;

    private const float RandomFactor = 0f;

    public AIController(Actor actor, List<AIBehavior> behaviors)
    {
        _actor = actor;

        // The list is copied, so later changes to the caller's list do not alter this controller's
        // behaviors.
        _behaviors = new List<AIBehavior>(behaviors.Count);
        for (int i = 0; i < behaviors.Count; i++)
            _behaviors.Add(behaviors[i]);
    }

    public void AddBehaviors(List<AIBehavior> extra)
    {
        foreach (var b in extra)
            _behaviors.Add(b);
    }

    public void Tick(float deltaTime)
    {
        // No behavior is polled while the actor sleeps on a Sleep intent, so nothing here can
        // replace that intent.
        if (_actor.sleeping && _actor.blackboard.TryGet("intent", out AIIntent sleepIntent) && sleepIntent.type == AIIntentType.Sleep)
        	return;

        if (_actor.blackboard.TryGet<AIIntent>("intent", out var currentIntent))
        {
            if (currentIntent.sourceBehavior != null && !DebugMenu.IsBehaviorAllowed(currentIntent.sourceBehavior))
            {
                _actor.blackboard.Remove("intent");
            }
        }

        AIIntent? best = null;
        float bestScore = float.MinValue;

        AIBehavior coreBehavior = _behaviors.Find(b => b is CoreBehavior);
        if (coreBehavior != null && DebugMenu.IsBehaviorAllowed(coreBehavior))
        {
            AIIntent? intent = coreBehavior.ProposeIntent(_actor, deltaTime);
            if (intent.HasValue)
            {
                // The random term is drawn from 0 to RandomFactor; with the constant at 0 the
                // score equals the priority.
                float random = Random.Range(0f, RandomFactor);
                bestScore = intent.Value.priority + random;
                best = intent;
            }
        }

        for (int i = 0; i < _behaviors.Count; i++)
        {
            AIBehavior behavior = _behaviors[i];
            if (behavior is CoreBehavior) continue;

            if (!DebugMenu.IsBehaviorAllowed(behavior)) continue;

            AIIntent? intent = behavior.ProposeIntent(_actor, deltaTime);
            if (intent.HasValue)
            {
                float random = Random.Range(0f, RandomFactor);
                float score = intent.Value.priority + random;
                
                AIIntent stamped = intent.Value;
                stamped.sourceBehavior = behavior;
                intent = stamped;
                
                // Strict comparison: on equal scores the earlier proposal stays, so the core
                // behavior wins ties.
                if (score > bestScore)
                {
                    bestScore = score;
                    best = intent;
                }
            }
        }

        // With no proposal the key is still written, with a default intent, so an older intent
        // never carries over.
        if (best.HasValue)
            _actor.blackboard.Set("intent", best.Value);
        else
            _actor.blackboard.Set("intent", default(AIIntent));
    }
}
