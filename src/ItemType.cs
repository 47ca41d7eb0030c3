/// <summary>
/// Item kinds; LifeTests builds its weapons with the Weapon value.
/// </summary>
public enum ItemType
{
    Resource,
    Currency,
    Weapon
}
