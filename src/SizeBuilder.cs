/*
 * Sets adult and child sizes on a SizeArtifact built from an id; SetChildSize writes the babySize
 * field.
 */
using UnityEngine;

public class SizeBuilder : ArtifactBuilder<SizeBuilder, SizeArtifact>
{
    public SizeBuilder(string id) : base(new SizeArtifact(id)) { }
    public SizeBuilder SetAdultSize(int size)
    {
        instance.adultSize = size;
        return this;
    }
    public SizeBuilder SetChildSize(int size)
    {
        instance.babySize = size;
        return this;
    }
}
