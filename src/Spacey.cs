/*
 * Paints a solid space color behind the scene and draws a fixed starfield: Start builds one soft
 * dot texture and one mesh holding a small quad per star, and OnPostRender draws that mesh after
 * every camera render in screen-fixed orthographic space, so the stars do not move with the
 * camera.
 */
using UnityEngine;

/// <summary>
/// Creates a starfield background from procedurally placed stars.
/// Stars are batched into a single mesh and drawn with GL after the camera renders.
/// </summary>
[RequireComponent(typeof(Camera))]
public class Spacey : MonoBehaviour
{
    public int starCount = 800;
    public Color spaceColor = new Color(0.01f, 0.01f, 0.04f, 1f);

    [Range(0.5f, 3f)]
    public float sizeMultiplier = 1.5f;

    public bool useColorVariety = true;

    Mesh starMesh;
    Material starMat;
    Camera cam;

    void Start()
    {
        cam = GetComponent<Camera>();
        // Applied once here; later edits to spaceColor do not reach the camera.
        cam.clearFlags = CameraClearFlags.SolidColor;
        cam.backgroundColor = spaceColor;

        CreateMaterial();
        GenerateStars();
    }

    void CreateMaterial()
    {
        Texture2D tex = new Texture2D(64, 64, TextureFormat.RGBA32, false, true)
        {
            filterMode = FilterMode.Bilinear,
            wrapMode = TextureWrapMode.Clamp
        };

        for (int y = 0; y < 64; y++)
        {
            for (int x = 0; x < 64; x++)
            {
                float dist = Vector2.Distance(new Vector2(x, y), new Vector2(32, 32));
                // Soft dot of radius 26 pixels; the 2.8 power sharpens it, so halfway out the
                // alpha is about 0.14.
                float val = Mathf.Clamp01(1f - (dist / 26f));
                tex.SetPixel(x, y, new Color(1, 1, 1, Mathf.Pow(val, 2.8f)));
            }
        }

        // The second argument releases the CPU-side copy, so the pixels can't be read or set again
        // after this.
        tex.Apply(false, true);

        Shader s = Shader.Find("Universal Render Pipeline/Unlit") ?? Shader.Find("Unlit/Transparent");
        starMat = new Material(s);
        starMat.mainTexture = tex;
        starMat.renderQueue = 1000;
    }

    void GenerateStars()
    {
        starMesh = new Mesh();

        // Four vertices and six indices per star; with the mesh's default 16-bit index format,
        // starCount must stay at or below 16383.
        Vector3[] vertices = new Vector3[starCount * 4];
        Vector2[] uvs = new Vector2[starCount * 4];
        Color[] colors = new Color[starCount * 4];
        int[] indices = new int[starCount * 6];

        for (int i = 0; i < starCount; i++)
        {
            int v = i * 4;
            int t = i * 6;

            float x = Random.value * 2f - 1f;
            float y = Random.value * 2f - 1f;
            // Half-widths of 0.002 to 0.006 scaled by sizeMultiplier, so 0.003 to 0.009 at the
            // default 1.5.
            float size = Random.Range(0.002f, 0.006f) * sizeMultiplier;

            vertices[v] = new Vector3(x - size, y - size, 1f);
            vertices[v + 1] = new Vector3(x - size, y + size, 1f);
            vertices[v + 2] = new Vector3(x + size, y + size, 1f);
            vertices[v + 3] = new Vector3(x + size, y - size, 1f);

            uvs[v] = new Vector2(0, 0);
            uvs[v + 1] = new Vector2(0, 1);
            uvs[v + 2] = new Vector2(1, 1);
            uvs[v + 3] = new Vector2(1, 0);

            Color col = Color.white;
            if (useColorVariety)
            {
                // About a third each become blueish or goldish; the rest stay white.
                float type = Random.value;
                if (type < 0.33f) col = new Color(0.75f, 0.85f, 1f); // Blueish
                else if (type < 0.66f) col = new Color(1f, 0.95f, 0.8f); // Goldish
            }

            colors[v] = colors[v + 1] = colors[v + 2] = colors[v + 3] = col;

            // Two triangles, v, v+1, v+2 and v+2, v+3, v, split each quad along its diagonal.
            indices[t] = v;
            indices[t + 1] = v + 1;
            indices[t + 2] = v + 2;
            indices[t + 3] = v + 2;
            indices[t + 4] = v + 3;
            indices[t + 5] = v;
        }

        starMesh.vertices = vertices;
        starMesh.uv = uvs;
        starMesh.colors = colors;
        starMesh.triangles = indices;
    }

    void OnPostRender()
    {
        if (starMesh == null || starMat == null) return;

        starMat.SetPass(0);
        GL.PushMatrix();
        GL.LoadOrtho();
        Graphics.DrawMeshNow(starMesh, Matrix4x4.identity);
        GL.PopMatrix();
    }
}
