/// <summary>
/// Active comes first, so a fresh Globals starts the game running.
/// </summary>
public enum GameState
{
    Active,
    Inactive
}
