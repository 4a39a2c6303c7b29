// The host's part: runs the scene frame by frame on typed commands and prints the screen as text.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using EngineHost;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        SceneBuilder.Build();
        Host.Frame();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Run(line, Console.Out);
        }
        if (Host.QuitRequested) Console.WriteLine("quit");
    }

    /// <summary>Carries out one typed command; blank lines and # comments are skipped.</summary>
    public static void Run(string line, TextWriter output)
    {
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        output.WriteLine("> " + line.Trim());
        string arg = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "click":
                Button button = Shown<Button>().FirstOrDefault(b => b.name == arg);
                if (button == null)
                {
                    output.WriteLine("no shown button " + arg);
                    return;
                }
                button.onClick.Invoke();
                Frames(1);
                break;
            case "drag":
                float pixels = float.Parse(arg, CultureInfo.InvariantCulture);
                Host.Mouse(true, true, false, 500f);
                Frames(1);
                Host.Mouse(false, true, false, 500f + pixels);
                Frames(1);
                Host.Mouse(false, false, true, 500f + pixels);
                Frames(1);
                break;
            case "key":
                Host.Key(Enum.Parse<KeyCode>(arg));
                Frames(1);
                break;
            case "wait":
                Frames((int)Math.Round(float.Parse(arg, CultureInfo.InvariantCulture) * 60f));
                break;
            case "show":
                output.Write(Screen());
                break;
            default:
                output.WriteLine("unknown command " + words[0]);
                break;
        }
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count && !Host.QuitRequested; i++) Host.Frame();
    }

    /// <summary>Components on active objects whose panels (CanvasGroups above them) are visible.</summary>
    static T[] Shown<T>() where T : Component => Host.Objects.Where(g => g.activeInHierarchy && Visible(g.transform))
        .SelectMany(g => g.GetComponents<T>()).ToArray();

    static bool Visible(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null && (group.alpha <= 0f || !group.blocksRaycasts)) return false;
        }
        return true;
    }

    static string F(float value) => value.ToString("0.00", CultureInfo.InvariantCulture);

    public static string Screen()
    {
        var screen = new StringBuilder();
        Vector3 camera = Camera.main.transform.position;
        screen.AppendLine($"camera {F(camera.x)} {F(camera.y)}");
        foreach (BasePanel panel in Shown<BasePanel>())
        {
            screen.Append("panel " + panel.name);
            foreach (Text text in panel.GetComponentsInChildren<Text>()) screen.Append($" {text.name}={text.text}");
            foreach (Image image in panel.GetComponentsInChildren<Image>().Where(i => i.fillAmount < 1f)) screen.Append($" {image.name}={F(image.fillAmount)}");
            screen.AppendLine(" buttons: " + string.Join(" ", panel.GetComponentsInChildren<Button>().Select(b => b.name)));
        }
        foreach (SceneObjItem stage in Host.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<SceneObjItem>()).Where(s => s != null))
        {
            Cube gate = stage.cube.activeSelf ? stage.plank.cube : stage.plank.ball;
            int number = (int)Math.Round(-stage.transform.position.y / 12.8f) + 1;
            screen.AppendLine($"stage {number} bg={stage.sprite.sprite?.name} gate L{gate.levelNum}");
        }
        var pieces = Host.Objects.Where(g => g.activeInHierarchy && g.tag == "Cube").Select(g => g.GetComponent<Cube>())
            .OrderByDescending(c => c.transform.position.y).ThenBy(c => c.transform.position.x);
        foreach (Cube piece in pieces)
        {
            Vector3 p = piece.transform.position;
            screen.AppendLine($"{(piece.isOpenRigidbody ? "piece" : "held")} L{piece.levelNum} ({F(p.x)}, {F(p.y)})");
        }
        return screen.ToString();
    }
}
