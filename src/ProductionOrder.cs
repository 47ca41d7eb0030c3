/// <summary>
/// An item to craft at a province building.
/// </summary>
public struct ProductionOrder
{
    public ItemArtifact item;
    public BuildingInstance building;
}
