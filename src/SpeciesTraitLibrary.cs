/*
 * Registers the species traits, each with a display name, a description, a category and a list of
 * opposite trait ids. Most traits form exclusive groups in which every member lists all the
 * others: the two Brain traits, the seven colors, the five maturity ages and the three egg counts.
 * Opposites are stored per trait, so a link holds both ways only where both traits name each
 * other. The ids here are what SpeciesLibrary passes to AddTrait.
 */
using UnityEngine;

public class SpeciesTraitLibrary : ArtifactLibrary
{
    /// <summary>
    /// 20 sits between SizeLibrary's 10 and SpeciesLibrary's 30; SpeciesLibrary is the library
    /// whose species name these traits.
    /// </summary>
    public override int Priority => 20;
    /// <summary>
    /// Ids are plain strings matched by name, so every AddOpposite and AddTrait reference has to
    /// use the exact spelling registered here.
    /// </summary>
    public override void Register()
    {
        // Trait 1: Hivemind
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("hivemind")
                .SetName("Hivemind")
                .SetDescription("They are one. We are one.")
                .SetCategory(SpeciesTraitCategory.Brain)
                .AddOpposite("freethinker")
                .Build()
        );

        // Trait 2: Freethinker
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("freethinker")
                .SetName("Freethinker")
                .SetDescription("Each individual acts on their own will.")
                .SetCategory(SpeciesTraitCategory.Brain)
                .AddOpposite("hivemind")
                .Build()
        );

        // First of the seven Body color traits; each color lists the other six, including
        // color_none, so every pair of colors is opposite in both directions.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("color_red")
                .SetName("Red")
                .SetDescription("This species commonly has red pigmentation.")
                .SetCategory(SpeciesTraitCategory.Body)
                .AddOpposite("color_blue")
                .AddOpposite("color_green")
                .AddOpposite("color_black")
                .AddOpposite("color_white")
                .AddOpposite("color_iridescent")
                .AddOpposite("color_none")
                .Build()
        );

        // Same list as color_red, with red taking blue's place.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("color_blue")
                .SetName("Blue")
                .SetDescription("This species commonly has blue pigmentation.")
                .SetCategory(SpeciesTraitCategory.Body)
                .AddOpposite("color_red")
                .AddOpposite("color_green")
                .AddOpposite("color_black")
                .AddOpposite("color_white")
                .AddOpposite("color_iridescent")
                .AddOpposite("color_none")
                .Build()
        );

        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("color_green")
                .SetName("Green")
                .SetDescription("This species commonly has green pigmentation.")
                .SetCategory(SpeciesTraitCategory.Body)
                .AddOpposite("color_red")
                .AddOpposite("color_blue")
                .AddOpposite("color_black")
                .AddOpposite("color_white")
                .AddOpposite("color_iridescent")
                .AddOpposite("color_none")
                .Build()
        );

        // Like the other colors, this lists all six remaining color ids.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("color_black")
                .SetName("Black")
                .SetDescription("This species commonly has dark pigmentation.")
                .SetCategory(SpeciesTraitCategory.Body)
                .AddOpposite("color_red")
                .AddOpposite("color_blue")
                .AddOpposite("color_green")
                .AddOpposite("color_white")
                .AddOpposite("color_iridescent")
                .AddOpposite("color_none")
                .Build()
        );

        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("color_white")
                .SetName("White")
                .SetDescription("This species commonly has pale pigmentation.")
                .SetCategory(SpeciesTraitCategory.Body)
                .AddOpposite("color_red")
                .AddOpposite("color_blue")
                .AddOpposite("color_green")
                .AddOpposite("color_black")
                .AddOpposite("color_iridescent")
                .AddOpposite("color_none")
                .Build()
        );

        // A new color would have to be added to each of the other lists and list all of them in
        // turn to keep the group symmetric.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("color_iridescent")
                .SetName("Iridescent")
                .SetDescription("Their skin or fur shifts color depending on light.")
                .SetCategory(SpeciesTraitCategory.Body)
                .AddOpposite("color_red")
                .AddOpposite("color_blue")
                .AddOpposite("color_green")
                .AddOpposite("color_black")
                .AddOpposite("color_white")
                .AddOpposite("color_none")
                .Build()
        );

        // color_none is a full member of the group, so having no special pigmentation is opposite
        // to every named color.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("color_none")
                .SetName("No Special Color")
                .SetDescription("This species has no distinctive pigmentation.")
                .SetCategory(SpeciesTraitCategory.Body)
                .AddOpposite("color_red")
                .AddOpposite("color_blue")
                .AddOpposite("color_green")
                .AddOpposite("color_black")
                .AddOpposite("color_white")
                .AddOpposite("color_iridescent")
                .Build()
        );

        // First of five maturity traits in the DNA category, each listing the other four.
        // SpeciesLibrary uses adult_age_18 for humans and adult_age_3 for peanuts and sheep.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("adult_immediate")
                .SetName("Born Adult")
                .SetDescription("These creatures are considered adults immediately at birth.")
                .SetCategory(SpeciesTraitCategory.DNA)
                .AddOpposite("adult_age_3")
                .AddOpposite("adult_age_10")
                .AddOpposite("adult_age_18")
                .AddOpposite("adult_age_50")
                .Build()
        );

        // Shared by two species, so a change to this id affects both peanuts and sheep.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("adult_age_3")
                .SetName("Rapid Maturity")
                .SetDescription("These creatures reach adulthood at age 3.")
                .SetCategory(SpeciesTraitCategory.DNA)
                .AddOpposite("adult_immediate")
                .AddOpposite("adult_age_10")
                .AddOpposite("adult_age_18")
                .AddOpposite("adult_age_50")
                .Build()
        );

        // No species in SpeciesLibrary uses this age.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("adult_age_10")
                .SetName("Moderate Maturity")
                .SetDescription("These creatures reach adulthood at age 10.")
                .SetCategory(SpeciesTraitCategory.DNA)
                .AddOpposite("adult_immediate")
                .AddOpposite("adult_age_3")
                .AddOpposite("adult_age_18")
                .AddOpposite("adult_age_50")
                .Build()
        );

        // The only maturity trait the human species takes.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("adult_age_18")
                .SetName("Slow Maturity")
                .SetDescription("These creatures reach adulthood at age 18.")
                .SetCategory(SpeciesTraitCategory.DNA)
                .AddOpposite("adult_immediate")
                .AddOpposite("adult_age_3")
                .AddOpposite("adult_age_10")
                .AddOpposite("adult_age_50")
                .Build()
        );

        // Completes the maturity group; each of the other four ages lists this id as an opposite.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("adult_age_50")
                .SetName("Long Adolescence")
                .SetDescription("These creatures take decades to reach adulthood.")
                .SetCategory(SpeciesTraitCategory.DNA)
                .AddOpposite("adult_immediate")
                .AddOpposite("adult_age_3")
                .AddOpposite("adult_age_10")
                .AddOpposite("adult_age_18")
                .Build()
        );

        // regenerative and chaotic_instincts list no opposites, so they are in no exclusive group.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("regenerative")
                .SetName("Regenerative")
                .SetDescription("This species can slowly regenerate injuries.")
                .SetCategory(SpeciesTraitCategory.Body)
                .Build()
        );

        // The only trait here in the Chaos category.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("chaotic_instincts")
                .SetName("Chaotic Instincts")
                .SetDescription("Behavior is wildly erratic and unpredictable.")
                .SetCategory(SpeciesTraitCategory.Chaos)
                .Build()
        );

        // egg and sex name each other as opposites; the three egg-count traits also list sex, but
        // sex lists only egg.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("egg")
                .SetName("Asexual Reproduction")
                .SetDescription("These creatures reproduce by laying eggs.")
                .SetCategory(SpeciesTraitCategory.Body)
                .AddOpposite("sex")
                .Build()
        );

        // Taken by human and sheep, while peanut takes egg instead.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("sex")
                .SetName("Sexual Reproduction")
                .SetDescription("These creatures reproduce sexually.")
                .SetCategory(SpeciesTraitCategory.Body)
                .AddOpposite("egg")
                .Build()
        );
        
        // Each egg count lists the other two and sex, so the three counts exclude one another and
        // each one excludes sexual reproduction.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("egg_low")
                .SetName("Low Egg Count")
                .SetDescription("These creatures lay very few eggs.")
                .SetCategory(SpeciesTraitCategory.Body)
                .AddOpposite("egg_medium")
                .AddOpposite("egg_high")
                .AddOpposite("sex")
                .Build()
        );

        // None of the species in SpeciesLibrary takes an egg-count trait.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("egg_medium")
                .SetName("Medium Egg Count")
                .SetDescription("These creatures lay a moderate number of eggs.")
                .SetCategory(SpeciesTraitCategory.Body)
                .AddOpposite("egg_low")
                .AddOpposite("egg_high")
                .AddOpposite("sex")
                .Build()
        );

        // Last of the egg-count group, with the same shape as egg_low and egg_medium.
        ArtifactManager.Instance.Register(
            new SpeciesTraitBuilder("egg_high")
                .SetName("High Egg Count")
                .SetDescription("These creatures lay a lot of eggs.")
                .SetCategory(SpeciesTraitCategory.Body)
                .AddOpposite("egg_low")
                .AddOpposite("egg_medium")
                .AddOpposite("sex")
                .Build()
        );
    }

}
