/// <summary>
/// What an actor feels, as the quick menu shows it.
/// </summary>
public class Emotion
{
    public string CurrentEmotion;
}
