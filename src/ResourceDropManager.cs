/*
 * Keeps a shared registry of resource drop views that register and unregister themselves.
 * Duplicate registrations are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResourceDropManager : MonoBehaviour
{
    public static ResourceDropManager Instance;

    private readonly List<ResourceDropView> drops = new();

    private void Awake()
    {
        Instance = this;
    }

    public void Register(ResourceDropView drop)
    {
        if (!drops.Contains(drop))
            drops.Add(drop);
    }

    public void Unregister(ResourceDropView drop)
    {
        drops.Remove(drop);
    }

    /// <summary>
    /// Returns the live list, so callers see later changes and must not register or unregister
    /// while enumerating it.
    /// </summary>
    public IReadOnlyList<ResourceDropView> GetAllDrops() => drops;
}
