/// <summary>
/// None comes first, so a building given no category, such as the campfire, counts as neither
/// home nor production.
/// </summary>
public enum BuildingCategory
{
    None,
    Home,
    Production
}
