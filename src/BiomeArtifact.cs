/*
 * Serializable biome definition: two far colors stored as hex strings and turned into Colors on
 * every property read, plus tree ids, tile sprites, expansion costs, and sparse and ocean flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BiomeArtifact : Artifact {

    public string farColorHex = "#000000";
    public string farColorHex2 = "#000000";

    public UnityEngine.Color FarColor
	{
		get
		{
			return HexToColor(farColorHex);
		}
	}
    public UnityEngine.Color FarColor2
	{
		get
		{
			return HexToColor(farColorHex2);
		}
	}

    public string[] treeIds;
    public bool sparse;
    public List<UnityEngine.Sprite> tileSprites = new List<UnityEngine.Sprite>();
    public List<BiomeResourceCost> expansionCosts = new List<BiomeResourceCost>();
    public bool isOceanBiome;
    public BiomeArtifact(string id) : base(id) { }

    /// <summary>
    /// Null or empty gives black. After one or more leading '#' are dropped, only exactly six hex
    /// digits parse, e.g. "#FF8000" gives (1, 0.502, 0, 1); any other form also gives black.
    /// </summary>
    private UnityEngine.Color HexToColor(string hex)
	{
		if (string.IsNullOrEmpty(hex))
		{
			return UnityEngine.Color.black;
		}

		UnityEngine.Color result = UnityEngine.Color.black;

		hex = hex.TrimStart('#');

		if (hex.Length == 6 && uint.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out uint value))
		{
			float r = ((value >> 16) & 0xFF) / 255f;
			float g = ((value >> 8) & 0xFF) / 255f;
			float b = ((value >> 0) & 0xFF) / 255f;
			result = new UnityEngine.Color(r, g, b, 1f);
		}

		return result;
	}
}
