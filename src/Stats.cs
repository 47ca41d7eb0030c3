using System.Collections.Generic;

/// <summary>
/// Named stats holding an int, a float or a string. Reads convert numbers and give 0 for a
/// missing stat or one that is not a number.
/// </summary>
[System.Serializable]
public class Stats
{
    private readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public Stats()
    {
    }

    /// <summary>
    /// A copy, so changes to it leave the original alone.
    /// </summary>
    public Stats(Stats other)
    {
        foreach (var pair in other.values)
            values[pair.Key] = pair.Value;
    }

    public void Set(string name, int value)
    {
        values[name] = value;
    }

    public void Set(string name, float value)
    {
        values[name] = value;
    }

    public void Set(string name, string value)
    {
        values[name] = value;
    }

    /// <summary>
    /// A float is truncated, so 1.1 reads as 1.
    /// </summary>
    public int GetInt(string name)
    {
        if (!values.TryGetValue(name, out object value))
            return 0;
        if (value is int i)
            return i;
        if (value is float f)
            return (int)f;
        return 0;
    }

    public float GetFloat(string name)
    {
        if (!values.TryGetValue(name, out object value))
            return 0f;
        if (value is int i)
            return i;
        if (value is float f)
            return f;
        return 0f;
    }

    /// <summary>
    /// Adds each number of other onto this one's; an int stays an int unless a float is added.
    /// Strings are left out.
    /// </summary>
    public void Add(Stats other)
    {
        Combine(other, 1);
    }

    /// <summary>
    /// Takes each number of other off this one's, undoing an Add of the same stats.
    /// </summary>
    public void Subtract(Stats other)
    {
        Combine(other, -1);
    }

    private void Combine(Stats other, int sign)
    {
        foreach (var pair in other.values)
        {
            values.TryGetValue(pair.Key, out object mine);
            if (pair.Value is int oi && (mine == null || mine is int))
                values[pair.Key] = (mine == null ? 0 : (int)mine) + sign * oi;
            else if (pair.Value is int || pair.Value is float)
                values[pair.Key] = GetFloat(pair.Key) + sign * other.GetFloat(pair.Key);
        }
    }
}
