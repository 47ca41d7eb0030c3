/// <summary>
/// Serializable pair of integer sizes, one for adults and one for babies.
/// </summary>
[System.Serializable]
public class SizeArtifact : Artifact
{
    public int adultSize;
    public int babySize;

    public SizeArtifact(string id) : base(id) { }
}
