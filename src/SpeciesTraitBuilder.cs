
/// <summary>
/// Configures a SpeciesTraitArtifact from an id with chained setters for name, description and
/// category. AddOpposite appends an opposite trait id only when it is not already listed, so
/// repeated calls leave a single entry.
/// </summary>
public class SpeciesTraitBuilder : ArtifactBuilder<SpeciesTraitBuilder, SpeciesTraitArtifact>
{
    public SpeciesTraitBuilder(string id) : base(new SpeciesTraitArtifact(id)) { }

    public SpeciesTraitBuilder SetName(string name)
    {
        instance.name = name;
        return this;
    }

    public SpeciesTraitBuilder SetDescription(string desc)
    {
        instance.description = desc;
        return this;
    }

    public SpeciesTraitBuilder SetCategory(SpeciesTraitCategory category)
    {
        instance.category = category;
        return this;
    }
    public SpeciesTraitBuilder AddOpposite(string traitId)
    {
        if (!instance.oppositeTraitIds.Contains(traitId))
            instance.oppositeTraitIds.Add(traitId);

        return this;
    }
}
