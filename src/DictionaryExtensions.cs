using System.Collections.Generic;

public static class DictionaryExtensions
{
    /// <summary>
    /// The values in the order their keys were added.
    /// </summary>
    public static List<TValue> GetValueList<TKey, TValue>(this Dictionary<TKey, TValue> dic)
    {
        return new List<TValue>(dic.Values);
    }

    public static TValue TryGet<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key)
    {
        TValue value;
        dic.TryGetValue(key, out value);
        return value;
    }
}
