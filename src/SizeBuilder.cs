using UnityEngine;

/// <summary>
/// Stores the adult and child sizes as given, with no range check.
/// </summary>
public class SizeBuilder : ArtifactBuilder<SizeBuilder, SizeArtifact>
{
    public SizeBuilder(string id) : base(new SizeArtifact(id)) { }
    public SizeBuilder SetAdultSize(int r)
    {
        instance.adultSize = r;
        return this;
    }
    /// <summary>
    /// This value is stored in babySize.
    /// </summary>
    public SizeBuilder SetChildSize(int r)
    {
        instance.babySize = r;
        return this;
    }
}
