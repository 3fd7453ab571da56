/*
 * Starts the game the way the engine would: builds the scene, registers it as scene 0, runs the
 * frames of a key script and prints what the screen would show.
 *   dotnet run --project example -- [basics|sequences] [--gamepad] SCRIPT
 * Each script line is `FRAMES KEY... NAME=VALUE...` (those keys held and axes set for that many
 * frames, every other key up), `show` (print the picture) or a `#` comment.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Program
{
    readonly System.IO.TextWriter output;
    readonly Dictionary<int, string> labels = new Dictionary<int, string>();
    readonly Dictionary<int, State> states = new Dictionary<int, State>();
    int enemies;
    string panel;
    string music;

    public Program(System.IO.TextWriter output)
    {
        this.output = output;
    }

    public static void Main(string[] args)
    {
        var scene = args.FirstOrDefault(a => a == "basics" || a == "sequences");
        bool gamepad = args.Contains("--gamepad");
        var script = args.LastOrDefault(a => a != scene && a != "--gamepad");
        Start(scene, gamepad);
        new Program(System.Console.Out).Run(script == null ? new[] { "50", "show" } : File.ReadAllLines(script));
    }

    /// <summary>Sets up the engine and builds the scene; the game scene is scene 0.</summary>
    public static void Start(string scene, bool gamepad)
    {
        Engine.Reset();
        Random.InitState(1);
        if (scene != null) Scene.BuildTweens(scene == "sequences");
        else
        {
            SceneManager.Register(0, () => Scene.BuildGame(gamepad));
            Scene.BuildGame(gamepad);
        }
    }

    public void Run(IEnumerable<string> lines)
    {
        foreach (var raw in lines)
        {
            var line = raw.Split('#')[0].Trim();
            if (line.Length == 0) continue;
            if (line == "show")
            {
                Show();
                continue;
            }
            var words = line.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
            var axes = words.Skip(1).Where(w => w.Contains("=")).ToDictionary(w => w.Split('=')[0], w => float.Parse(w.Split('=')[1], CultureInfo.InvariantCulture));
            var keys = words.Skip(1).Where(w => !w.Contains("=")).Select(w => (KeyCode)System.Enum.Parse(typeof(KeyCode), w));
            Input.Feed(keys, axes);
            for (int i = int.Parse(words[0]); i > 0; i--)
            {
                Engine.Step();
                Report();
            }
        }
        Show();
    }

    string Label(AvatarController a)
    {
        if (!labels.TryGetValue(a.GetInstanceID(), out var label))
        {
            label = a.player != null ? a.player.console.ToString() : "E" + ++enemies;
            labels[a.GetInstanceID()] = label;
        }
        return label;
    }

    void Print(string text)
    {
        output.WriteLine(string.Format(CultureInfo.InvariantCulture, "[{0,5}] {1}", Time.frameCount, text));
    }

    /// <summary>One line for each change of a fighter's state, of the panel and of the music.</summary>
    void Report()
    {
        if (UiController.inst != null && UiController.inst.current.ToString() != panel)
        {
            panel = UiController.inst.current.ToString();
            Print("panel: " + panel);
        }
        var now = Music();
        if (Bgm.inst != null && now != music)
        {
            music = now;
            Print("music: " + music);
        }
        foreach (var a in Object.FindObjectsOfType<AvatarController>())
        {
            if (states.TryGetValue(a.GetInstanceID(), out var state) && state == a.state) continue;
            states[a.GetInstanceID()] = a.state;
            Print(string.Format(CultureInfo.InvariantCulture, "{0} {1}: {2} (HP {3}/{4}, x {5:F2}, y {6:F2})", Label(a), a.gang, a.state, a.hp, a.maxHp, a.transform.position.x, a.transform.position.y));
        }
    }

    static string Music()
    {
        if (Bgm.inst == null || Bgm.inst.aus.clip == null) return "none";
        return Bgm.inst.aus.clip.name + (Bgm.inst.aus.isPlaying ? "" : " (stopped)");
    }

    /// <summary>The picture: the frame, the panel, the music, the HUD, and what stands on the road.</summary>
    public void Show()
    {
        var s = Scene.Current;
        Print("---- picture");
        if (s.cubeA != null)
        {
            foreach (var cube in new[] { s.cubeA, s.cubeB })
                output.WriteLine("  {0}: position {1} rotation {2} scale {3}", cube.name, cube.position, cube.eulerAngles, cube.localScale);
            return;
        }
        output.WriteLine("  panel {0} | music {1}", UiController.inst.current, Music());
        if (UiController.inst.current == PanelType.Stage)
        {
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  HUD: {0} | {1} | {2} | HP bar {3:F2} | enemy HP bar {4} | level {5}",
                s.round.text, s.life.text, s.exp.text, s.hpBar.fillAmount,
                s.enemyHpMaxBar.gameObject.activeSelf ? s.enemyHpBar.fillAmount.ToString("F2", CultureInfo.InvariantCulture) : "hidden",
                s.levelIcons.Count(i => i.sprite == s.levelOn)));
        }
        foreach (var a in Object.FindObjectsOfType<AvatarController>())
        {
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  {0} {1} {2} HP {3}/{4} L{5} x {6:F2} y {7:F2} facing {8} weapon {9}",
                Label(a), a.gang, a.state, a.hp, a.maxHp, a.level, a.transform.position.x, a.transform.position.y,
                a.IsFaceRight() ? "right" : "left", a.isHoldingWeapon ? a.useWeapon.ToString() : "none"));
        }
        foreach (var i in Object.FindObjectsOfType<Item>().Where(i => i.transform.parent == null || i.transform.parent.name == "Demo"))
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  item {0} x {1:F2} y {2:F2}", i.type == ItemType.Weapon ? i.weapon.ToString() : i.type.ToString(), i.transform.position.x, i.transform.position.y));
        foreach (var b in Object.FindObjectsOfType<Barrier>())
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  barrel x {0:F2} y {1:F2}{2}", b.transform.position.x, b.transform.position.y, b.speed == 0 ? " broken" : ""));
        foreach (var p in Object.FindObjectsOfType<Projectile>().Where(p => p.cld.enabled))
            output.WriteLine(string.Format(CultureInfo.InvariantCulture, "  projectile {0} x {1:F2} y {2:F2}", p.name, p.transform.position.x, p.transform.position.y));
    }
}
