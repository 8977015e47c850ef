// The engine's part: registers the scenes, loads Loader, runs frames and feeds typed input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program {
    const float Frame = 1 / 60f;
    static readonly Vector2 centre = new Vector2(540, 960);

    public static void Main(string[] args) {
        Host.SetTouchSupported(args.Contains("--touch"));
        UnityEngine.Advertisements.Advertisement.fill = GoogleMobileAds.Api.MobileAds.fill = StartApp.AdSdk.fill = !args.Contains("--nofill");
        Scenes.Register();
        Host.LoadScene("Loader");
        Console.WriteLine("Loader started; commands: swipe up|down|left|right, drag X Y X2 Y2, tap Type.Method [n], key A|Escape, touches N, wait S, pause, resume, quit");
        Host.Run(2.5f);
        Console.WriteLine(Board());
        string line;
        while ((line = Console.ReadLine()) != null) {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            try {
                Run(words);
            } catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException) {
                Console.WriteLine("? " + line);
            }
            Console.WriteLine(Board());
        }
        Host.Quit();
        Console.WriteLine("Progress saved.");
    }

    public static void Run(string[] words) {
        switch (words[0]) {
            case "swipe":
                var dir = words[1] == "up" ? Vector2.up : words[1] == "down" ? Vector2.down : words[1] == "left" ? Vector2.left : Vector2.right;
                if (Input.touchSupported) {
                    Host.SetTouches(new Touch { phase = TouchPhase.Moved, position = centre + dir * 100, deltaPosition = dir * 100 });
                    Host.Frame(Frame);
                    Host.SetTouches();
                } else {
                    Drag(centre, centre + dir * 100, 1);
                }
                Host.Run(1);
                break;
            case "drag":
                var from = Camera.main.WorldToScreenPoint(new Vector3(float.Parse(words[1]), float.Parse(words[2])));
                var to = Camera.main.WorldToScreenPoint(new Vector3(float.Parse(words[3]), float.Parse(words[4])));
                Drag(from, to, 10);
                Host.Run(0.5f);
                break;
            case "tap":
                Tap(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
                Host.Run(0.2f);
                break;
            case "key":
                var key = Enum.Parse<KeyCode>(words[1]);
                Host.SetKey(key, true);
                Host.Frame(Frame);
                Host.SetKey(key, false);
                Host.Frame(Frame);
                break;
            case "touches":
                Host.SetTouches(Enumerable.Repeat(new Touch { phase = TouchPhase.Stationary, position = centre }, int.Parse(words[1])).ToArray());
                Host.Frame(Frame);
                Host.SetTouches();
                break;
            case "wait":
                Host.Run(float.Parse(words[1]));
                break;
            case "pause":
            case "resume":
                Host.Pause(words[0] == "pause");
                Host.Frame(Frame);
                break;
            default:
                Console.WriteLine("? " + string.Join(" ", words));
                break;
        }
    }

    /// <summary>Presses the mouse at from, moves it to to over the given frames, and releases it.</summary>
    static void Drag(Vector2 from, Vector2 to, int steps) {
        Host.SetMouse(from, true);
        Host.Frame(Frame);
        for (int i = 1; i <= steps; i++) {
            Host.SetMouse(from + (to - from) * ((float)i / steps), true);
            Host.Frame(Frame);
        }
        Host.SetMouse(to, false);
        Host.Frame(Frame);
    }

    /// <summary>Calls Type.Method on the nth active object of that type, as a button's OnClick would.</summary>
    public static void Tap(string target, int index) {
        var dot = target.LastIndexOf('.');
        var type = typeof(UI).Assembly.GetTypes().FirstOrDefault(t => t.Name == target.Substring(0, dot) || t.FullName == target.Substring(0, dot));
        var objects = type == null ? new Object[0] : Object.FindObjectsOfType(type);
        var method = type?.GetMethod(target.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
        if (method == null || index >= objects.Length) {
            Console.WriteLine($"No active {target} [{index}]");
            return;
        }
        method.Invoke(objects[index], null);
    }

    static string Board() {
        var blocks = Object.FindObjectsOfType<Block>();
        if (blocks.Length == 0 || UI.instance == null) return "(no level on screen)";
        int x0 = blocks.Min(b => Mathf.FloorToInt(b.transform.position.x + 0.5f)), x1 = blocks.Max(b => Mathf.FloorToInt(b.transform.position.x + 0.5f));
        int y0 = blocks.Min(b => Mathf.FloorToInt(b.transform.position.y + 0.5f)), y1 = blocks.Max(b => Mathf.FloorToInt(b.transform.position.y + 0.5f));
        var board = new StringBuilder();
        for (int y = y1; y >= y0; y--) {
            for (int x = x0; x <= x1; x++) board.Append(Cell(x, y));
            board.AppendLine();
        }
        var ui = UI.instance;
        board.Append($"{ui.labelLevel.text} | time {ui.timeCounter.text} | stars {ui.StarReach + 1}");
        var open = new[] { ui.gameoverUI, ui.reviveGroup, ui.nonReviveGroup, ui.victoryUI, ui.setting }.Where(g => g.activeInHierarchy).Select(g => g.name).ToList();
        open.AddRange(new[] { "LevelPopup", "RatingPanel", "NoWallAlert(Clone)", "Box(Clone)" }.SelectMany(n => Object.FindObjectsOfType<Transform>().Where(t => t.name == n))
            .Select(t => t.name == "Box(Clone)" ? $"TutorialBox{Round(t.position)}" : t.name));
        board.Append(" | open: " + (open.Count == 0 ? "-" : string.Join(", ", open)));
        if (ui.victoryUI.activeInHierarchy)
            board.Append($"\n{ui.timeCompleteLevel.text}, {(ui.newRecord.activeSelf ? "NEW RECORD" : ui.bestTimeCompleteLevel.text)}");
        var popup = Object.FindObjectsOfType<Level>();
        if (popup.Length > 0)
            board.Append("\n" + string.Join(" ", Object.FindObjectsOfType<Text>().Where(t => t.name == "LevelCount" || t.name == "StarCount").Select(t => t.text))
                + " | " + string.Join(" ", popup.Select((l, i) => Get<GameObject>(l, "lockObject").activeSelf ? $"{i + 1}:locked" : $"{i + 1}:" + Get<List<GameObject>>(l, "stars").Count(s => s.activeSelf) + "*")));
        return board.ToString();
    }

    static T Get<T>(object target, string field) => (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    static (int, int) Round(Vector3 p) => (Mathf.FloorToInt(p.x + 0.5f), Mathf.FloorToInt(p.y + 0.5f));

    static char Cell(int x, int y) {
        bool At(Component c) => Round(c.transform.position) == (x, y);
        if (Object.FindObjectsOfType<Ball>().Any(At)) return '@';
        if (Object.FindObjectsOfType<InteractiveBlock>().Any(At)) return '=';
        if (Object.FindObjectsOfType<CircleBlock>().Any(At)) return 'C';
        var arrow = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "Arrow(Clone)" && At(t));
        if (arrow != null) return arrow.rotation.eulerAngles.z switch { 0 => '>', 180 => '<', 90 => '^', _ => 'v' };
        var here = Object.FindObjectsOfType<Block>().Where(At).ToList();
        if (here.Any(b => b.state == Block.State.Unmoveable)) return '#';
        if (here.Count == 0) return ' ';
        return here.Any(b => b.splat) ? '+' : '.';
    }
}
