/// <summary>
/// An item and how many of it, as Inventory.GetAllItems lists them.
/// </summary>
public class ItemStack
{
    public ItemArtifact Artifact;
    public int amount;

    public ItemStack(ItemArtifact artifact, int amount)
    {
        Artifact = artifact;
        this.amount = amount;
    }
}
