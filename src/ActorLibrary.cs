/*
 * Registers every actor type with its base stats, sprite, size, species, name template and
 * behavior list, each built through the chained ActorBuilder. The species ids tie into
 * IllnessLibrary's carrier and infected lists. The name template ids must match the templates that
 * NameLibrary registers. Actors that never call IsBlob keep the builder's default for that flag.
 */
using UnityEngine;
using TMPro;

public class ActorLibrary : ArtifactLibrary
{
    /// <summary>
    /// Same priority as NameLibrary and BehaviorLibrary; where this library falls in the run order
    /// depends on how ArtifactManager sorts priorities.
    /// </summary>
    public override int Priority => 50;

    public override void Register()
    {
        // Human is the only actor with CoreBehavior, and it adds the same three adult-only
        // behaviors that BehaviorLibrary bundles as civ, with the same settings. Gathering,
        // reproduction and combat are flagged AdultOnly; core and wandering are not.
        ArtifactManager.Instance.Register(new ActorBuilder("human")
            .SetName("Human")
            .SetStat("health", 50)
            .SetStat("speed", 2f)
            .SetStat("vision_range", 5f)
            .SetStat("attack_range", 1.1f)
            .SetStat("attack_damage", 5)

            .SetSprite(Resources.Load<Sprite>("actors/human/human"))
            .SetSizeID("human_size")
            .SetSpeciesID("human_species")
            .SetNameTemplate("human_names")

            .AddBehavior(new CoreBehavior() { AdultOnly = false })
            .AddBehavior(new ReproduceBehavior() { detectionRange = 6f, AdultOnly = true })
            .AddBehavior(new WanderBehavior() { roamRadius = 5f, AdultOnly = false })
            .AddBehavior(new TreeFucking() { detectionRange = 40f, AdultOnly = true})
            .AddBehavior(new NationBehavior() { AdultOnly = true})
            .AddBehavior(new CivBehavior() { AdultOnly = true})
            .AddBehavior(new ResourceGatherBehavior() { detectionRange = 40f, AdultOnly = true})
            .AddBehavior(new CombatBehavior() { detectionRange = 40f, AdultOnly = true})

            .Build());

        // Peanut copies the human stats and size but only reproduces, wanders and fights, with no
        // civ or gathering behaviors.
        ArtifactManager.Instance.Register(new ActorBuilder("peanut")
            .SetName("Peanut")
            .SetStat("health", 50)
            .SetStat("speed", 2f)
            .SetStat("vision_range", 5f)
            .SetStat("attack_range", 1.1f)
            .SetStat("attack_damage", 5)

            .SetSprite(Resources.Load<Sprite>("actors/peanut/Peanut_guy"))
            .SetSizeID("human_size")
            .SetNameTemplate("peanut_names")
            .SetSpeciesID("peanut_species")

            .AddBehavior(new ReproduceBehavior() { detectionRange = 6f, AdultOnly = true })
            .AddBehavior(new WanderBehavior() { roamRadius = 5f, AdultOnly = false })
            .AddBehavior(new CombatBehavior() { detectionRange = 40f, AdultOnly = true})

            .IsBlob(false)

            .Build());

        // Sheep_species is listed as a necrotic plague carrier in IllnessLibrary, so sheep carry
        // the illness rather than being its targets.
        ArtifactManager.Instance.Register(new ActorBuilder("sheep")
            .SetName("Sheep")
            .SetStat("health", 10)
            .SetStat("speed", 2f)
            .SetStat("vision_range", 5f)
            .SetStat("attack_range", 1.1f)
            .SetStat("attack_damage", 5)

            .SetSprite(Resources.Load<Sprite>("actors/sheep/sheepy"))
            .SetSizeID("blob_size")
            .SetSpeciesID("sheep_species")
            .SetNameTemplate("sheep_names")

            .AddBehavior(new SheepBehavior() { AdultOnly = false })
            .AddBehavior(new WanderBehavior() { roamRadius = 5f, AdultOnly = false })

            .IsBlob(false)

            .Build());

        // Blob sets no sprite and no name template, and it reuses sheep_species, so it shares the
        // sheep's carrier status for the plague. It is the only actor that sets IsBlob to true,
        // and its budding behavior is adult-only.
        ArtifactManager.Instance.Register(new ActorBuilder("blob")
            .SetName("Blob")
            .SetStat("health", 10)
            .SetStat("speed", 0.7f)
            .SetStat("vision_range", 5f)
            .SetStat("attack_range", 1.1f)
            .SetStat("attack_damage", 5)

            .SetSizeID("blob_size")
            .SetSpeciesID("sheep_species")

            .AddBehavior(new WanderBehavior() { roamRadius = 5f, AdultOnly = false })
            .AddBehavior(new BlobBudding() { AdultOnly = true })
            .AddBehavior(new BlobMass() { AdultOnly = false })
            .AddBehavior(new BlobTree() { AdultOnly = false })

            .IsBlob(true)

            .Build());

        // Mega blob uses blob_species, not sheep_species, so no illness rule in IllnessLibrary
        // refers to it.
        ArtifactManager.Instance.Register(new ActorBuilder("blobmega")
            .SetName("MEGA BLOB")
            .SetStat("health", 300)
            .SetStat("speed", 10f)
            .SetStat("vision_range", 5f)
            .SetStat("attack_range", 1.1f)
            .SetStat("attack_damage", 50)

            .SetSprite(Resources.Load<Sprite>("actors/blobmega/blobmega"))
            .SetSizeID("blobmega_size")
            .SetSpeciesID("blob_species")

            .AddBehavior(new BlobmegaPrime() { AdultOnly = false })
            .AddBehavior(new BlobmegaMass() { AdultOnly = false })
            .AddBehavior(new WanderBehavior() { roamRadius = 5f, AdultOnly = false })

            .IsBlob(false)

            .Build());

        // Blobzilla's vision range of 50000 is far larger than any other actor's value of 5, and
        // its damage of 50000 is far beyond any health value registered here, including its own
        // 30000.
        ArtifactManager.Instance.Register(new ActorBuilder("blobzilla")
            .SetName("Blobzilla")
            .SetStat("health", 30000)
            .SetStat("speed", 10f)
            .SetStat("vision_range", 50000f)
            .SetStat("attack_range", 1.1f)
            .SetStat("attack_damage", 50000)

            .SetSprite(Resources.Load<Sprite>("actors/blobzilla/blobzilla"))
            .SetSizeID("blobzilla_size")
            .SetSpeciesID("blob_species")

            .AddBehavior(new BlobzillaBehavior() { AdultOnly = false })
            .AddBehavior(new WanderBehavior() { roamRadius = 5f, AdultOnly = false })

            .IsBlob(false)

            .Build());
    }
}
