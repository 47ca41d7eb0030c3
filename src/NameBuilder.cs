/*
 * Fills the three name-part lists and the spacing flag of a NameArtifact built from an id.
 */
using System.Collections.Generic;

public class NameBuilder : ArtifactBuilder<NameBuilder, NameArtifact>
{
    public NameBuilder(string id) : base(new NameArtifact(id)) { }
    public NameBuilder SetGroup1(params string[] values)
    {
        // Despite the Set prefix, these append to the group, so repeated calls accumulate values;
        // a call with no arguments adds nothing.
        instance.group1.AddRange(values);
        return this;
    }
    public NameBuilder SetGroup2(params string[] values)
    {
        instance.group2.AddRange(values);
        return this;
    }
    public NameBuilder SetGroup3(params string[] values)
    {
        instance.group3.AddRange(values);
        return this;
    }
    public NameBuilder UseSpaces(bool value = true)
    {
        instance.useSpaces = value;
        return this;
    }
}
