/*
 * Per-actor key/value store with type-checked reads: Set overwrites a key with a value of any
 * type, while TryGet succeeds only if the stored value is a T, so Set<int> followed by
 * TryGet<float> on the same key fails and yields 0.
 */
using System.Collections.Generic;

public class AIBlackboard
{
    //Methods
    public void Set<T>(string key, T value)
    {
        data[key] = value;
    }

    public bool TryGet<T>(string key, out T value)
    {
        object raw;
        if (data.TryGetValue(key, out raw) && raw is T)
        {
            value = (T)raw;
            return true;
        }
        value = default(T);
        return false;
    }

    public bool Remove(string key)
    {
        return data.Remove(key);
    }

    public void Clear()
    {
        data.Clear();
    }

    //Attributes
    Dictionary<string, object> data = new Dictionary<string, object>();
}
