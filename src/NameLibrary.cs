/*
 * Registers three name templates, each made of two syllable arrays with spaces turned off. Their
 * ids match the SetNameTemplate values in ActorLibrary; the blob actors use none of them.
 */
using UnityEngine;

public class NameLibrary : ArtifactLibrary
{
    public override int Priority => 50;

    public override void Register()
    {
        // Human names pair 26 starting syllables with 22 endings.
        ArtifactManager.Instance.Register(new NameBuilder("human_names")
            .SetGroup1(new[] { "Ad", "Ar", "Bel", "Cas", "Dar", "Ed", "Fin", "Garr", "Han", "Is", "Jor", "Kael", "Luc", "Mar", "Nor", "Osw", "Pha", "Qu", "Ray", "Sig", "Tor", "Val", "Wen", "Xan", "Yul", "Zan" })
            .SetGroup2(new[] { "a", "an", "as", "en", "er", "ia", "ick", "in", "is", "on", "or", "un", "us", "ya", "el", "al", "ith", "old", "ard", "eric", "ian", "and" })
            .UseSpaces(false)
            .Build());

        // The sheep and peanut templates share the same 26 ending syllables and differ only in
        // their starting syllables.
        ArtifactManager.Instance.Register(new NameBuilder("sheep_names")
            .SetGroup1(new[] { "B", "Ba", "Be", "Bl", "F", "Fl", "Fu", "L", "La", "Lu", "M", "Ma", "Me", "N", "P", "Pu", "Sh", "Sha", "Sho", "W", "Wa", "Wo", "Wool", "Cloud" })
            .SetGroup2(new[] { "a", "e", "i", "o", "u", "y", "ae", "ai", "ao", "au", "ea", "ei", "eo", "eu", "ia", "ie", "io", "iu", "oa", "oe", "oi", "ou", "ua", "ue", "ui", "uo" })
            .UseSpaces(false)
            .Build());

        ArtifactManager.Instance.Register(new NameBuilder("peanut_names")
            .SetGroup1(new[] { "P", "Pe", "Pa", "Kr", "Krun", "Pl", "Plun", "N", "Nu", "Nut", "Sh", "Shel", "Sk", "Ske", "Go", "Goob", "Leg", "Pod", "Cas", "Ro" })
            .SetGroup2(new[] { "a", "e", "i", "o", "u", "y", "ae", "ai", "ao", "au", "ea", "ei", "eo", "eu", "ia", "ie", "io", "iu", "oa", "oe", "oi", "ou", "ua", "ue", "ui", "uo" })
            .UseSpaces(false)
            .Build());
    }
}
