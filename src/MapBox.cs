using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;

namespace MapGen
{
    /// <summary>
    /// Generates the planet named by planetType on Start: a biome, a tile and maybe a tree for each
    /// cell from (0, 0) to (width - 1, height - 1), the far-mode picture of the whole map, and then
    /// the lighting.
    /// </summary>
    public class MapBox : MonoBehaviour
    {
        public static MapBox instance;

        public Tilemap tilemap;
        public SpriteRenderer farPlanetSprite;
        public string planetType = "planet_greenrock";
        public int width = 128;
        public int height = 128;

        /// <summary>
        /// Noise frequency: a larger value gives smaller biome regions.
        /// </summary>
        public float noiseScale = 0.05f;
        public float treeChance = 0.08f;
        public float sparseTreeChance = 0.02f;

        private BiomeArtifact[,] biomes;
        private readonly Dictionary<Sprite, Tile> tilesBySprite = new Dictionary<Sprite, Tile>();

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            Generate();
            LightEngine.Instance.Balls();
        }

        /// <summary>
        /// Planet → biome group → biomes. The noise range is split into equal bands, one per biome,
        /// with the ocean biome in the lowest band.
        /// </summary>
        private void Generate()
        {
            biomes = new BiomeArtifact[width, height];

            PlanetArtifact planet = ArtifactManager.Instance.Get<PlanetArtifact>(planetType);
            BiomeGroupArtifact group = planet != null ? ArtifactManager.Instance.Get<BiomeGroupArtifact>(planet.biomeGroupId) : null;
            if (group == null)
            {
                Debug.LogError($"MapBox: no planet or biome group for '{planetType}'.");
                return;
            }

            List<BiomeArtifact> bands = group.biomeIds
                .Select(id => ArtifactManager.Instance.Get<BiomeArtifact>(id))
                .Where(b => b != null)
                .OrderBy(b => b.isOceanBiome ? 0 : 1)
                .ToList();
            if (bands.Count == 0) return;

            float offsetX = Random.Range(0f, 1000f);
            float offsetY = Random.Range(0f, 1000f);
            var treesByBiome = new Dictionary<BiomeArtifact, List<TreeArtifact>>();
            Texture2D farTex = new Texture2D(width, height);
            farTex.filterMode = FilterMode.Point;

            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    float n = Mathf.PerlinNoise(offsetX + x * noiseScale, offsetY + y * noiseScale);
                    BiomeArtifact biome = bands[Mathf.Clamp((int)(n * bands.Count), 0, bands.Count - 1)];
                    biomes[x, y] = biome;
                    farTex.SetPixel(x, y, Random.value < 0.5f ? biome.FarColor : biome.FarColor2);

                    var cell = new Vector3Int(x, y, 0);
                    if (biome.tileSprites.Count > 0)
                        tilemap.SetTile(cell, GetTile(biome.tileSprites[Random.Range(0, biome.tileSprites.Count)]));

                    if (biome.isOceanBiome) continue;

                    if (!treesByBiome.TryGetValue(biome, out var trees))
                    {
                        // Tree ids the catalogue lacks are skipped.
                        trees = (biome.treeIds ?? new string[0])
                            .Select(id => ArtifactManager.Instance.Get<TreeArtifact>(id))
                            .Where(t => t != null)
                            .ToList();
                        treesByBiome[biome] = trees;
                    }

                    if (trees.Count > 0 && Random.value < (biome.sparse ? sparseTreeChance : treeChance))
                        TreeManager.Instance.SpawnTree(trees[Random.Range(0, trees.Count)], cell, tilemap, transform);
                }
            }

            farTex.Apply();
            MakeFarSprite(farTex);
        }

        /// <summary>
        /// One texture pixel per cell, sized and placed to cover the map's cells in the world.
        /// </summary>
        private void MakeFarSprite(Texture2D farTex)
        {
            if (farPlanetSprite == null) return;

            Vector3 origin = tilemap.CellToWorld(Vector3Int.zero);
            Vector3 extent = tilemap.CellToWorld(new Vector3Int(width, height, 0)) - origin;
            farPlanetSprite.sprite = Sprite.Create(farTex, new Rect(0, 0, width, height), Vector2.zero, width / extent.x);
            farPlanetSprite.transform.position = new Vector3(origin.x, origin.y, farPlanetSprite.transform.position.z);
        }

        /// <summary>
        /// One Tile asset per sprite, shared by every cell that shows it.
        /// </summary>
        private Tile GetTile(Sprite sprite)
        {
            if (!tilesBySprite.TryGetValue(sprite, out var tile))
            {
                tile = ScriptableObject.CreateInstance<Tile>();
                tile.sprite = sprite;
                tilesBySprite[sprite] = tile;
            }
            return tile;
        }

        /// <summary>
        /// A cell with a tile whose biome is not ocean. With the debug menu's Tile Check off, every
        /// position is walkable.
        /// </summary>
        public bool IsWalkable(Vector3 world)
        {
            if (!DebugMenu.TimeActive) return true;

            TileBase tile = GetTileAtWorldPosition(world, out Vector3Int cell);
            BiomeArtifact biome = GetBiomeAtCell(cell);
            return tile != null && biome != null && !biome.isOceanBiome;
        }

        /// <summary>
        /// Null off the map.
        /// </summary>
        public BiomeArtifact GetBiomeAtCell(Vector3Int cell)
        {
            if (biomes == null || cell.x < 0 || cell.y < 0 || cell.x >= width || cell.y >= height)
                return null;
            return biomes[cell.x, cell.y];
        }

        public BiomeArtifact GetBiomeAtWorldPosition(Vector3 world)
        {
            return GetBiomeAtCell(tilemap.WorldToCell(world));
        }

        public TileBase GetTileAtCell(Vector3Int cell)
        {
            return tilemap.GetTile(cell);
        }

        public TileBase GetTileAtWorldPosition(Vector3 world, out Vector3Int cell)
        {
            cell = tilemap.WorldToCell(world);
            return GetTileAtCell(cell);
        }
    }
}
