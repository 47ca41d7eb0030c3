using UnityEngine;

/// <summary>
/// View for blob actors, which have no sprite of their own: draws a round blob sprite, made here,
/// kept at the actor's position and size.
/// </summary>
public class BlobActorView : ActorView
{
    const int BlobRes = 64;
    static Sprite blobSprite;

    public override void Init(Actor actor)
    {
        base.Init(actor);
        gameObject.AddComponent<SpriteRenderer>().sprite = GetBlobSprite();
        UpdateView();
    }

    public override void UpdateView()
    {
        transform.position = new Vector3(actor.position.x, actor.position.y, -398.9336f);
        float size = actor.IsBaby || actor.IsEgg ? actor.sizy.babySize : actor.sizy.adultSize;
        transform.localScale = new Vector3(size, size, 1f);
    }

    /// <summary>
    /// A soft-edged green disc one world unit across, made once and shared by every blob.
    /// </summary>
    static Sprite GetBlobSprite()
    {
        if (blobSprite != null) return blobSprite;

        var tex = new Texture2D(BlobRes, BlobRes, TextureFormat.RGBA32, false);
        Color[] cols = new Color[BlobRes * BlobRes];
        Vector2 center = Vector2.one * BlobRes * 0.5f;
        float radius = BlobRes * 0.5f;

        for (int y = 0; y < BlobRes; y++)
        {
            for (int x = 0; x < BlobRes; x++)
            {
                float dist = Vector2.Distance(new Vector2(x + 0.5f, y + 0.5f), center);
                // Opaque inside, fading to clear over the outer two pixels.
                float a = Mathf.Clamp01((radius - dist) / 2f);
                cols[y * BlobRes + x] = new Color(0.45f, 0.85f, 0.35f, a);
            }
        }

        tex.SetPixels(cols);
        tex.Apply();
        blobSprite = Sprite.Create(tex, new Rect(0, 0, BlobRes, BlobRes), Vector2.one * 0.5f, BlobRes);
        return blobSprite;
    }
}
