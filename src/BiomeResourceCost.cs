/// <summary>
/// One resource a province pays, by item id, to claim a tile of a biome.
/// </summary>
[System.Serializable]
public class BiomeResourceCost
{
    public string resourceId;
    public int amount;
}
