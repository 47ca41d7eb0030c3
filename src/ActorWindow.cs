using UnityEngine;
using TMPro;

/// <summary>
/// Full details of one actor, with a button per trait in the catalogue to toggle it.
/// </summary>
public class ActorWindow : Window
{
    public TMP_Text nameText;
    public TMP_Text infoText;
    public TMP_Text statsText;
    public TMP_Text inventoryText;
    public Transform traitContainer;
    public ActorTraitButton traitButtonPrefab;

    private static readonly string[] StatNames = { "health", "speed", "vision_range", "attack_range", "attack_damage" };

    private Actor actor;

    /// <summary>
    /// Replaces the trait buttons of any earlier actor, since each button is bound to one actor.
    /// </summary>
    public void SetActor(Actor actor)
    {
        this.actor = actor;

        foreach (Transform child in traitContainer)
            Destroy(child.gameObject);

        foreach (var trait in ArtifactManager.Instance.GetAll<ActorTraitArtifact>())
        {
            var button = Instantiate(traitButtonPrefab, traitContainer);
            // Named after the trait, as Tabs names its buttons after their artifacts.
            button.name = trait.id;
            button.Init(trait, actor, Refresh);
        }

        Refresh();
    }

    /// <summary>
    /// Also the trait buttons' callback, as a toggled trait changes the stats.
    /// </summary>
    void Refresh()
    {
        nameText.text = actor.actorName;
        infoText.text = $"Species: {actor.species?.Artifact.displayName}\n" +
                        $"Health: {actor.currentHealth}/{actor.stats.GetInt("health")}\n" +
                        $"Activity: {AIActivity.Get(actor)}";

        string stats = "";
        foreach (var stat in StatNames)
            stats += $"{stat}: {actor.stats.GetFloat(stat)}\n";
        statsText.text = stats.TrimEnd();

        string items = "";
        foreach (var stack in actor.inventory.GetAllItems())
            items += $"{stack.Artifact.displayName}: {stack.amount}\n";
        inventoryText.text = items.TrimEnd();
    }
}
