/*
 * Configures an IllnessArtifact from an id through chained setters covering name and description,
 * contagiousness and transmission, three Action<Actor> callbacks, and two species lists.
 */
using System;

public class IllnessBuilder : ArtifactBuilder<IllnessBuilder, IllnessArtifact>
{
    public IllnessBuilder(string id) : base(new IllnessArtifact(id))
    {
    }

    public IllnessBuilder SetName(string name)
    {
        instance.name = name;
        return this;
    }

    public IllnessBuilder SetDescription(string description)
    {
        instance.description = description;
        return this;
    }

    public IllnessBuilder SetContagious(bool contagious)
    {
        instance.contagious = contagious;
        return this;
    }

    public IllnessBuilder SetTransmission(float transmission)
    {
        // Transmission is stored as given, with no clamping or range check.
        instance.transmission = transmission;
        return this;
    }

    public IllnessBuilder SetFunctionBegin(Action<Actor> function)
    {
        // Each of the three callback setters replaces any earlier callback of the same kind rather
        // than chaining them.
        instance.functionbegin = function;
        return this;
    }
    public IllnessBuilder SetFunctionNorm(Action<Actor> function)
    {
        instance.functionnorm = function;
        return this;
    }
    public IllnessBuilder SetFunctionEnd(Action<Actor> function)
    {
        instance.functionend = function;
        return this;
    }
    public IllnessBuilder AddCarrierSpecies(string species)
    {
        // Both species adders append with no duplicate or null check, so a species added twice
        // appears twice.
        instance.carrierspecies.Add(species);
        return this;
    }
    public IllnessBuilder AddInfectedSpecies(string species)
    {
        instance.infectedspecies.Add(species);
        return this;
    }
}
