/*
 * Keeps integers by string key in memory for the running process only; a key never set reads as 0.
 */
using System.Collections.Generic;

public static class Session
{
    private static Dictionary<string, int> intValues = new Dictionary<string, int>(); // 起動中だけの値

    public static void SetInt(string key, int value)
    {
        intValues[key] = value;
    }

    public static int GetInt(string key)
    {
        int value;
        intValues.TryGetValue(key, out value);
        return value;
    }
}
