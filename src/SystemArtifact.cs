/// <summary>
/// Serializable definition with name, description, a rarity defaulting to 1, and a hex color string
/// exposed as a Color that is converted on every read.
/// </summary>
[System.Serializable]
public class SystemArtifact : Artifact
{
    public string name;
    public string description;
    public int rarity = 1;
    public string cola = "#000000";

    public UnityEngine.Color Color
    {
        get
        {
            return HexToColor(cola);
        }
    }

    public SystemArtifact(string id) : base(id) { }

    /// <summary>
    /// Only exactly six hex digits after any leading '#' parse, e.g. "00FF00" gives green; null,
    /// empty or other forms give black.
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
