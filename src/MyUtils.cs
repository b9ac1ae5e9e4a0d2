using UnityEngine;

public class MyUtils {

    /// <summary>
    /// Booleans are kept in PlayerPrefs as 1 or 0; a key never set reads false.
    /// </summary>
    public static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
