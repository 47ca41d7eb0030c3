/*
 * Loads sprite tile sets from Resources and registers five biomes. Each biome has its tiles, two
 * far-view hex colours, a tree id list, a sparse flag and one resource amount. Group ids in
 * BiomeGroupLibrary refer to these biome ids.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using System.Collections.Generic;

public class BiomeLibrary : ArtifactLibrary
{
    public override int Priority => 40;

    public override void Register()
    {
        // Tile sets are loaded once before any builder runs. Grass, rock and sand try three tiles
        // each; peanut and ocean try two each.
        var grassTiles = LoadTileSet("grass", 3);
        var rockTiles = LoadTileSet("rock", 3);
        var sandTiles = LoadTileSet("sand", 3);
        var peanutTiles = LoadTileSet("peanut", 2);
        var oceanTiles = LoadTileSet("ocean", 2);

        ArtifactManager.Instance.Register(new BiomeBuilder("grass")
            .SetTiles(grassTiles)
            .SetFarColor("#6BBF59")
            .SetFarColor2("#58A64B")
            .SetTrees(new string[] { "wisp", "whirly", "whip" })
            .SetSparse(false)
            .AddResource("gold", 50)
            .Build());

        ArtifactManager.Instance.Register(new BiomeBuilder("sand")
            .SetTiles(sandTiles)
            .SetFarColor("#EED8A7")
            .SetFarColor2("#DCC28A")
            .SetTrees(new string[] { "cacti1", "cacti2", "cacti3", "cacti4" })
            .SetSparse(true)
            .AddResource("gold", 50000)
            .Build());

        ArtifactManager.Instance.Register(new BiomeBuilder("rock")
            .SetTiles(rockTiles)
            .SetFarColor("#9E9E9E")
            .SetFarColor2("#7F7F7F")
            .SetTrees(new string[] { "wisp", "whirly" })
            .SetSparse(false)
            .AddResource("gold", 50000)
            .Build());
        
        ArtifactManager.Instance.Register(new BiomeBuilder("peanut")
            .SetTiles(peanutTiles)
            .SetFarColor("#654321")
            .SetFarColor2("#C4A484")
            .SetTrees(new string[] { "petree1", "petree2" })
            .SetSparse(false)
            .AddResource("gold", 50000)
            .Build());
        
        // Ocean gets no tree list, is the only biome flagged as an ocean biome, and is the only
        // one that offers wood instead of gold.
        ArtifactManager.Instance.Register(new BiomeBuilder("ocean")
            .SetTiles(oceanTiles)
            .SetFarColor("#000080")
            .SetFarColor2("#000080")
            .SetSparse(false)
            .OceanBiome(true)
            .AddResource("wood", 50000)
            .Build());
    }

    /// <summary>
    /// Tries paths tiles/{subfolder}/tile_0 up to tile_{count-1} and skips any sprite that fails to
    /// load. For example, ("peanut", 2) tries tile_0 and tile_1, so the result can hold fewer than
    /// count sprites, or none at all.
    /// </summary>
    private static List<Sprite> LoadTileSet(string subfolder, int count)
    {
        var list = new List<Sprite>();
        for (int i = 0; i < count; i++)
        {
            var s = Resources.Load<Sprite>($"tiles/{subfolder}/tile_{i}");
            if (s != null) list.Add(s);
        }
        return list;
    }
}
