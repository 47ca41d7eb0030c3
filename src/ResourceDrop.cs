using UnityEngine;

/// <summary>
/// Represents a resource drop recipe for a creature.
/// Defines what item to drop and how much.
/// </summary>
[System.Serializable]
public class ResourceDrop
{
    public string itemId;
    public int amount;
}

/// <summary>
/// Helper class for spawning resource drops.
/// </summary>
public static class ResourceDropSpawner
{
    /// <summary>
    /// Spawns a resource drop at the given position.
    /// </summary>
    /// <param name="item">The item to drop.</param>
    /// <param name="position">World position to spawn at.</param>
    public static void Spawn(ItemArtifact item, Vector3 position)
    {
        // Reads item.displayName and item.icon, so item must not be null. The jitter of up to 0.2
        // units keeps stacked drops apart, and it can shift z as well.
        GameObject obj = new GameObject("Drop_" + item.displayName)
        {
            transform =
            {
                position = position + Random.insideUnitSphere * 0.2f
            }
        };

        SpriteRenderer sr = obj.AddComponent<SpriteRenderer>();
        sr.sprite = item.icon;
        // Order 5 draws drops above sprites left at the default order.
        sr.sortingOrder = 5;

        ResourceDropView view = obj.AddComponent<ResourceDropView>();
        view.Init(item);
    }
}

/// <summary>
/// Visual component for resource drops.
/// Creates a floating animation.
/// </summary>
public class ResourceDropView : MonoBehaviour
{
    private ItemArtifact item;

    private float floatTime;
    private Vector3 startPos;

    private const float FLOAT_SPEED = 2f;
    private const float FLOAT_HEIGHT = 0.25f;

    public ItemArtifact GetItem()
    {
        return item;
    }

    /// <summary>
    /// Initializes the drop with the given item.
    /// Automatically scales to ~30 pixels (0.3 world units at 100 PPU) and registers with ResourceDropManager.
    /// </summary>
    public void Init(ItemArtifact item)
    {
        this.item = item;
        // Bob origin. It already includes the jitter applied by Spawn.
        startPos = transform.position;

        // Scale sprite to ~30 pixels = 0.3 world units at 100 PPU
        SpriteRenderer sr = GetComponent<SpriteRenderer>();
        if (sr != null && sr.sprite != null)
        {
            Vector2 spriteSize = sr.sprite.bounds.size;
            float targetSize = 0.3f; // 30 pixels at 100 PPU
            // Scaled per axis to fit 0.3 x 0.3 units. Example: a 0.64-unit sprite gets scale ≈
            // 0.47. Non-square sprites are stretched to square.
            float scaleX = targetSize / spriteSize.x;
            float scaleY = targetSize / spriteSize.y;
            transform.localScale = new Vector3(scaleX, scaleY, 1f);
        }

        // Register with ResourceDropManager for caching
        ResourceDropManager.Instance.Register(this);
    }

    void OnDestroy()
    {
        ResourceDropManager.Instance?.Unregister(this);
    }

    void Update()
    {
        floatTime += Time.deltaTime * FLOAT_SPEED;
        // Bobs ±0.25 units around startPos with a period of π seconds.
        transform.position = startPos + Vector3.up * Mathf.Sin(floatTime) * FLOAT_HEIGHT;
    }
}
