/// <summary>
/// Four categories of species traits: Brain, Body, DNA and Chaos.
/// </summary>
public enum SpeciesTraitCategory
{
    Brain,
    Body,
    DNA,
    Chaos
}
