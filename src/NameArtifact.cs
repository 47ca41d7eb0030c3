/*
 * Serializable name template made of three word lists and a useSpaces flag.
 */
using System.Collections.Generic;

[System.Serializable]
public class NameArtifact : Artifact
{
    public bool useSpaces;
    public List<string> group1 = new List<string>();
    public List<string> group2 = new List<string>();
    public List<string> group3 = new List<string>();

    public NameArtifact(string id) : base(id) { }
}
