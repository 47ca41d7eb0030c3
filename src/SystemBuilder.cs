/*
 * Configures a SystemArtifact from an id through chained setters that write to instance and return
 * the builder.
 */
using UnityEngine;
public class SystemBuilder : ArtifactBuilder<SystemBuilder, SystemArtifact>
{
    public SystemBuilder(string id) : base(new SystemArtifact(id)) { }
    public SystemBuilder SetRarity(int rarity)
    {
        // Rarity is clamped to 1..10, the same range PlanetBuilder uses; for example, -3 becomes
        // 1.
        instance.rarity = Mathf.Clamp(rarity, 1, 10);
        return this;
    }
    public SystemBuilder SetName(string name)
    {
        instance.name = name;
        return this;
    }
    public SystemBuilder SetDescription(string desc)
    {
        instance.description = desc;
        return this;
    }
    public SystemBuilder SetColor(string hex)
    {
        // The hex colour string is stored unparsed in the cola field.
        instance.cola = hex;
        return this;
    }
}
