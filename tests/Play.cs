using System.IO;
using UnityEngine;

/// <summary>Starts the example's game scene and plays a key script on it, as a person would.</summary>
public static class Play
{
    /// <summary>Start on the title, then the curtain: the fighter stands on the stage.</summary>
    public const string Stage = "2 B\n25\n";

    public static string output;

    public static Scene Start(bool gamepad = false, bool quiet = true)
    {
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Program.Start(null, gamepad);
        var s = Scene.Current;
        if (quiet)
        {
            s.enemyGenerator.count = 0;
            s.barrelGenerator.count = 0;
        }
        return s;
    }

    public static string Keys(string script)
    {
        var writer = new StringWriter();
        new Program(writer).Run(script.Split('\n'));
        output = writer.ToString();
        return output;
    }

    /// <summary>An enemy from the prefab, standing still unless its AI is left on.</summary>
    public static AvatarController Enemy(float x, float y, bool ai = false)
    {
        var e = Object.Instantiate(Scene.Current.enemyPrefab, new Vector3(x, y, y), Quaternion.identity);
        e.GetComponent<AiController>().enabled = ai;
        return e;
    }
}
