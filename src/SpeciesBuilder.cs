
/// <summary>
/// Configures a SpeciesArtifact from an id with chained calls for a display name, an era flag and
/// three id lists for traits, opps and buildings. Unlike the trait builders' AddOpposite, these
/// lists only grow and accept duplicates.
/// </summary>
public class SpeciesBuilder : ArtifactBuilder<SpeciesBuilder, SpeciesArtifact>
{
    public SpeciesBuilder(string id) : base(new SpeciesArtifact(id)) { }

    public SpeciesBuilder SetName(string name)
    {
        instance.displayName = name;
        return this;
    }

    public SpeciesBuilder AddTrait(string traitId)
    {
        instance.traitIds.Add(traitId);
        return this;
    }

    public SpeciesBuilder AddOpp(string oppId)
    {
        instance.opps.Add(oppId);
        return this;
    }

    public SpeciesBuilder AddBuilding(string buildingId)
    {
        instance.buildingIds.Add(buildingId);
        return this;
    }
    public SpeciesBuilder SetEras(bool value)
    {
        instance.hasEras = value;
        return this;
    }
}
