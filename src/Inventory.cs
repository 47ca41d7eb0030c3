using System.Collections.Generic;

/// <summary>
/// Counts of items. An item whose count falls to zero leaves Items.
/// </summary>
public class Inventory
{
    public Dictionary<ItemArtifact, int> Items { get; } = new Dictionary<ItemArtifact, int>();

    public void Add(ItemArtifact item, int amount)
    {
        Items[item] = GetCount(item) + amount;
    }

    /// <summary>
    /// Never goes below zero: taking more than there is empties the item.
    /// </summary>
    public void Remove(ItemArtifact item, int amount)
    {
        int left = GetCount(item) - amount;
        if (left > 0)
            Items[item] = left;
        else if (item != null)
            Items.Remove(item);
    }

    /// <summary>
    /// 0 for an item not held, or a null item.
    /// </summary>
    public int GetCount(ItemArtifact item)
    {
        if (item == null)
            return 0;
        return Items.TryGetValue(item, out int count) ? count : 0;
    }

    public bool HasItem(ItemArtifact item)
    {
        return GetCount(item) > 0;
    }

    /// <summary>
    /// A new list, so the caller may change the inventory while walking it.
    /// </summary>
    public List<ItemStack> GetAllItems()
    {
        var stacks = new List<ItemStack>();
        foreach (var pair in Items)
            stacks.Add(new ItemStack(pair.Key, pair.Value));
        return stacks;
    }
}
