/*
 * Registers five star-system types, each with a name, a description, a rarity number and a display
 * color given as a hex string in #RRGGBB form.
 */
using UnityEngine;

public class SystemLibrary : ArtifactLibrary
{
    /// <summary>
    /// 45 places this between SpeciesLibrary's 30 and TabLibrary's 50 among the libraries here.
    /// </summary>
    public override int Priority => 45;
    /// <summary>
    /// The rarity values are 2, 3, 6, 7 and 10, so each system has a different value: the red dwarf
    /// has the lowest and the black hole the highest. Only the name, description, rarity and color
    /// are set; nothing here links a system to planets or species.
    /// </summary>
    public override void Register()
    {
        // --- SUNS ---
        
        // Yellow Star
        ArtifactManager.Instance.Register(
            new SystemBuilder("yellow_star")
                .SetName("Yellow Star")
                .SetDescription("A stable G-class sun. Likely to host Earth-like rocky worlds.")
                .SetRarity(3)
                .SetColor("#FFD700")
                .Build()
        );

        // Red Dwarf
        ArtifactManager.Instance.Register(
            new SystemBuilder("red_dwarf")
                .SetName("Red Dwarf Star")
                .SetDescription("Small and dim. Planets here are often tidally locked.")
                .SetRarity(2)
                .SetColor("#FF4500")
                .Build()
        );

        // Blue Star
        ArtifactManager.Instance.Register(
            new SystemBuilder("blue_star")
                .SetName("Blue Star")
                .SetDescription("Young and massive. Rocky worlds are rare.")
                .SetRarity(6)
                .SetColor("#00BFFF")
                .Build()
        );

        // Binary
        ArtifactManager.Instance.Register(
            new SystemBuilder("binary_star")
                .SetName("Binary Star")
                .SetDescription("Twin suns orbiting a center.")
                .SetRarity(7)
                .SetColor("#FF6347")
                .Build()
        );

        // Black Hole
        ArtifactManager.Instance.Register(
            new SystemBuilder("black_hole")
                .SetName("Black Hole System")
                .SetDescription("A singularity surrounded by an accretion disk.")
                .SetRarity(10)
                .SetColor("#1A1A1A")
                .Build()
        );
    }

}
