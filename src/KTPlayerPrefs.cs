/*
 * Wraps PlayerPrefs and saves after every write. Ints and longs are stored as strings under the
 * key's hash code followed by the key, in the form hash$value, and read back from the part after
 * the first '$'; strings use the plain key. Reset wipes all PlayerPrefs, not only these keys.
 */
using UnityEngine;

public static class KTPlayerPrefs
{
    public static void SetInt(string key, int val)
    {
        PlayerPrefs.SetString(GetKey(key), GetValue(val));
        PlayerPrefs.Save();
    }

    public static int GetInt(string key)
    {
        return GetActualValue(key);
    }

    public static void SetString(string key, string val)
    {
        PlayerPrefs.SetString(key, val);
        PlayerPrefs.Save();
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(key);
    }

    public static void SetLong(string key, long val)
    {
        PlayerPrefs.SetString(GetKey(key), GetLongValue(val));
        PlayerPrefs.Save();
    }

    public static long GetLong(string key)
    {
        return GetActualLongValue(key);
    }

    public static void Reset()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
    }

    private static int GetActualValue(string key)
    {
        // A missing key reads as an empty string, which splits into one part and yields 0;
        // unparsable text also yields 0.
        string actualVal = PlayerPrefs.GetString(GetKey(key));
        if (actualVal != null)
        {
            string[] arr = actualVal.Split('$');

            if (arr.Length > 1)
            {
                string val = arr[1];
                int intVal = 0;
                int.TryParse(val, out intVal);

                return intVal;
            }

            return 0;
        }

        return 0;
    }

    private static long GetActualLongValue(string key)
    {
        // Shares keys with the int path: a long such as 5000000000 read through GetInt fails
        // TryParse and gives 0.
        string actualVal = PlayerPrefs.GetString(GetKey(key));
        if (actualVal != null)
        {
            string[] arr = actualVal.Split('$');

            if (arr.Length > 1)
            {
                string val = arr[1];
                long longVal = 0;
                long.TryParse(val, out longVal);

                return longVal;
            }

            return 0;
        }

        return 0;
    }

    private static string GetKey(string key)
    {
        // Reads find the value only while string.GetHashCode returns what it did when the key was
        // written.
        return string.Empty + key.GetHashCode() + key;
    }

    private static string GetValue(int val)
    {
        // int.GetHashCode returns the value itself, so 42 is stored as '42$42'.
        return string.Empty + val.GetHashCode() + "$" + val;
    }

    private static string GetLongValue(long val)
    {
        return string.Empty + val.GetHashCode() + "$" + val;
    }
}
