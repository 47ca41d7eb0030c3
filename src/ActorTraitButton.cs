/*
 * Binds a button to one trait of one actor. The icon tint shows whether the actor has the trait, a
 * click toggles it, and a tooltip lists its category and description. Adding a trait first removes
 * any of its opposites that the actor holds. After each change every trait button under the
 * enclosing SpeciesWindow recolours itself, because the removed opposites may belong to other
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ActorTraitButton : MonoBehaviour
{
    public Image icon;
    public Color activeColor = Color.green;
    public Color inactiveColor = Color.white;

    private ActorTraitArtifact trait;
    private Actor actor;
    private Button button;
    private SpecialTooltipTarget tooltip;

    private System.Action onChanged;

    /// <summary>
    /// Call this before the button is used. Each call caches the button and adds another click
    /// listener and another tooltip component.
    /// </summary>
    public void Init(ActorTraitArtifact trait, Actor actor, System.Action onChangedCallback)
    {
        this.trait = trait;
        this.actor = actor;
        this.onChanged = onChangedCallback;

        icon.sprite = trait.icon;

        button = GetComponent<Button>();
        button.onClick.AddListener(OnClicked);

        SetupTooltip();
        Refresh();
    }

    private void SetupTooltip()
    {
        tooltip = gameObject.AddComponent<SpecialTooltipTarget>();

        tooltip.title = trait.name;

        tooltip.fieldNames.Add("Category");
        tooltip.fieldValues.Add(trait.category.ToString());

        tooltip.fieldNames.Add("Description");
        tooltip.fieldValues.Add(trait.description);
    }

    void OnClicked()
    {
        if (actor.traits.Contains(trait))
        {
            actor.RemoveTrait(trait);
            onChanged?.Invoke();
            RefreshAll();
            return;
        }

        // Opposites go first, so adding a trait here drops any listed opposite the actor currently
        // has.
        if (trait.oppositeTraitIds != null)
        {
            foreach (var opId in trait.oppositeTraitIds)
            {
                var opposite = actor.GetTrait(opId);
                if (opposite != null && actor.traits.Contains(opposite))
                    actor.RemoveTrait(opposite);
            }
        }

        actor.AddTrait(trait.id);
        onChanged?.Invoke();
        RefreshAll();
    }

    private void Refresh()
    {
        bool has = actor.traits.Contains(trait);
        icon.color = has ? activeColor : inactiveColor;
    }

    private void RefreshAll()
    {
        // Without a SpeciesWindow ancestor nothing is refreshed, not even this button.
        var window = GetComponentInParent<SpeciesWindow>();
        if (window == null)
            return;

        var buttons = window.GetComponentsInChildren<ActorTraitButton>();
        foreach (var b in buttons)
            b.Refresh();
    }
}
