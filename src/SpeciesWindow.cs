/// <summary>
/// Window for a species. ActorTraitButton refreshes its sibling buttons only inside one.
/// </summary>
public class SpeciesWindow : Window
{
}
