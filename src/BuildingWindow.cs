/*
 * Fills three text fields with a placed building's name, description, category and era, and a
 * fixed list of stats read from its artifact.
 */
using TMPro;

/// <summary>
/// Details of one placed building.
/// </summary>
public class BuildingWindow : Window
{
    public TMP_Text nameText;
    public TMP_Text infoText;
    public TMP_Text statsText;

    private static readonly string[] StatNames = { "health", "defense" };

    public void SetBuilding(BuildingInstance building)
    {
        var artifact = building.Artifact;
        nameText.text = artifact.displayName;
        infoText.text = $"{artifact.description}\nCategory: {artifact.category}\nEra: {artifact.era}";

        string stats = "";
        // Writes one line per stat in StatNames order; TrimEnd then drops the final newline.
        foreach (var stat in StatNames)
            stats += $"{stat}: {artifact.stats.GetFloat(stat)}\n";
        statsText.text = stats.TrimEnd();
    }
}
