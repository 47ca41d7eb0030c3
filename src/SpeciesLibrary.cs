/*
 * Registers three species that name trait ids from SpeciesTraitLibrary and list opposing species
 * by id through AddOpp. Human and peanut list each other, and so do peanut and sheep.
 */
using UnityEngine;

public class SpeciesLibrary : ArtifactLibrary
{
    public override int Priority => 30;
    public override void Register()
    {
        // Only the human species lists buildings and turns eras on; each species takes one
        // maturity trait and one reproduction trait, matching the exclusive groups in
        // SpeciesTraitLibrary.
        ArtifactManager.Instance.Register(
            new SpeciesBuilder("human_species")
                .SetName("Human")
                .AddTrait("adult_age_18")
                .AddTrait("sex")
                .AddBuilding("hut")
                .AddBuilding("stonefactory")
                .AddOpp("peanut_species")
                .SetEras(true)
                .Build()
        );

        ArtifactManager.Instance.Register(
            new SpeciesBuilder("peanut_species")
                .SetName("Peanut")
                .AddTrait("adult_age_3")
                .AddTrait("hivemind")
                .AddTrait("egg")
                .AddOpp("human_species")
                .AddOpp("sheep_species")
                .Build()
        );

        ArtifactManager.Instance.Register(
            new SpeciesBuilder("sheep_species")
                .SetName("Sheep")
                .AddTrait("adult_age_3")
                .AddTrait("sex")
                .AddOpp("peanut_species")
                .Build()
        );
    }

}
