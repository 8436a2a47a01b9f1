/*
 * Static helpers over PlayerPrefs, where states, colors, ints, floats and strings all share one
 * key space. Colors are stored as a comma-separated string of four channels from 0 to 255.
 */
using UnityEngine;

public class PersistentData
{
    /// <summary>
    /// An unset key reads as 0, so GetState returns DEFAULT for it.
    /// </summary>
    public enum State
    {
        ENABLED = 1 ,
        DISABLED = -1 ,
        DEFAULT = 0
    } ;

    const bool DONT_SAVE = false;

    public static void SetState(string objName, State state)
    {
        PlayerPrefs.SetInt(objName, (int)state);
    }

    public static void SetColor(string objName, Color c)
    {
        // Convert.ToInt16 rounds half to even: a channel of 0.5 gives 127.5 and is stored as 128,
        // and opaque white is stored as 255,255,255,255.
        int i1 = System.Convert.ToInt16(c.r * 255f);
        int i2 = System.Convert.ToInt16(c.g * 255f);
        int i3 = System.Convert.ToInt16(c.b * 255f);
        int i4 = System.Convert.ToInt16(c.a * 255f);

        PlayerPrefs.SetString(objName, i1 + "," + i2 + "," + i3 + "," + i4);
    }
    
    public static void SetInt(string name, int value)
    {
        PlayerPrefs.SetInt(name, value);
    }

    public static void SetFloat(string name, float value)
    {
        PlayerPrefs.SetFloat(name, value);
    }

    public static void SetString(string name, string value)
    {
        PlayerPrefs.SetString(name,value);
    }

    public static State GetState(string objName)
    {
        return (State)PlayerPrefs.GetInt(objName);
    }

    public static bool HasColor(string objName)
    {
        return PlayerPrefs.GetString(objName) != string.Empty;
    }
    
    public static Color GetColor(string objName)
    {
        Color color = Color.white;
        string saveText = PlayerPrefs.GetString(objName);
        // An absent key gives white; a stored string must hold four comma-separated integers.
        if (saveText != string.Empty)
        {
            string[] split = saveText.Split(new char[] { ',' });
            color.r = System.Convert.ToInt16(split[0]) / 255f;
            color.g = System.Convert.ToInt16(split[1]) / 255f;
            color.b = System.Convert.ToInt16(split[2]) / 255f;
            color.a = System.Convert.ToInt16(split[3]) / 255f;
        }
        return color;
    }
    
    public static int GetInt(string name)
    {
        return PlayerPrefs.GetInt(name);
    }
    
    public static float GetFloat(string name)
    {
        return PlayerPrefs.GetFloat(name);
    }

    public static string GetString(string name)
    {
        return PlayerPrefs.GetString(name);
    }
    
    public static void ResetGame()
    {
        // Every preference is wiped except UnlockedChapters, which is read first and written back.
        int chapters = GetInt("UnlockedChapters");
        
        PlayerPrefs.DeleteAll();
        
        SetInt("UnlockedChapters", chapters);
    }
    
}
