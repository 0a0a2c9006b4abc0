// The example host: plays the Unity player's part, building each scene as its scene file would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Runs the stub engine as a text-mode player. Run registers the Boot, Mission and QRScan builders
/// with Player and loads Boot. It then reads one line at a time and either holds F11, presses the
/// shown button of that name, or reports that none is shown. After the launch and after every line,
/// Second advances one second of frames and prints each active object as an indented tree with the
/// sprite or texture it shows.
/// </summary>
public static class Program
{
    public static void Main() => Run(Console.In);

    /// Starts from an empty engine, presses the buttons named on input and prints the screen after each line.
    public static void Run(TextReader input)
    {
        Player.Reset();
        Player.Scenes["Boot"] = Boot;
        Player.Scenes["Mission"] = Mission;
        Player.Scenes["QRScan"] = QRScan;
        Player.Load("Boot");
        Second();
        for (string line; (line = input.ReadLine()?.Trim()) != null;)
        {
            // Only active objects are searched, in tree order, and the first with that name wins;
            // button is null when none is shown or that object has no Button.
            var button = Player.Shown().FirstOrDefault(o => o.name == line)?.GetComponent<Button>();
            // F11 stays held only through the next 30 frames and is cleared after them; a button
            // named F11 is never pressed.
            if (line == "F11") Input.held.Add(KeyCode.F11);
            else if (button != null) button.onClick();
            else Console.WriteLine("No button \"" + line + "\" is shown.");
            Second();
            Input.held.Clear();
        }
    }

    static void Second()
    {
        // Player.time is frameCount / 30, so each call moves Player.time on by exactly one second.
        for (int i = 0; i < 30; i++) Player.Frame();
        Console.WriteLine("----");
        // Anything behaviours print during these frames comes before the separator, so it joins
        // the previous screen's text.
        foreach (var root in Player.Roots.Where(o => o.activeSelf)) Print(root, "");
    }

    static void Print(GameObject o, string indent)
    {
        // The cast to Object lets ?? join a Sprite with a Texture; an Image without a sprite falls
        // through to a RawImage's texture.
        var shown = (UnityEngine.Object)o.GetComponent<Image>()?.sprite ?? o.GetComponent<RawImage>()?.texture;
        Console.WriteLine(indent + o.name + (shown != null ? ": " + shown.name : ""));
        foreach (Transform child in o.transform)
        {
            if (child.gameObject.activeSelf) Print(child.gameObject, indent + "  ");
        }
    }

    static void Boot()
    {
        var dataCenter = new GameObject("DataCenter");
        dataCenter.AddComponent<FireBaseScript>();
        var data = dataCenter.AddComponent<DataCenter>();
        data.NumberQuestion = new int[3];
        data.AllAnsMision1 = Enumerable.Range(0, 14).Select(i => "Answer" + i).ToArray();
        data.IsFirstPlay = true;
    }

    static void Mission()
    {
        var canvas = new GameObject("Canvas");
        var menu = canvas.AddComponent<MainMenuManager>();
        var video = canvas.AddComponent<StreamVideo>();
        menu.VideoPlayer = video._videoPlayer = canvas.AddComponent<VideoPlayer>();
        video._audioSource = canvas.AddComponent<AudioSource>();
        menu.Bg = Child(canvas, "Bg");
        video.Image = Child(canvas, "Video").AddComponent<RawImage>();
        var intro = Child(canvas, "Intro");
        Button(intro, "Start", menu.StartMisison);
        var missions = Child(canvas, "Missions");
        menu.StartMenu = new[] { intro, missions };
        // i is Select's lambda parameter, so each button keeps its own index: Mission1 calls
        // SelectMission(0) and Mission3 calls SelectMission(2).
        menu.StatusImages = Enumerable.Range(0, 3).Select(i => Button(missions, "Mission" + (i + 1), () => menu.SelectMission(i)).AddComponent<Image>()).ToArray();
        menu.ResetBtn = Button(canvas, "Reset", menu.ResetMission);
        menu.RenewBtn = Button(canvas, "Renew", menu.ReNewMission);
        menu.StatusSprites = Sprites("Open", "Solved", "Failed");
        menu.NumberMission = Sprites("Number1", "Number2", "Number3");
        menu.Question = Sprites(Enumerable.Range(0, 14).Select(i => "Question" + i).ToArray());
        var prefab = new GameObject("QuestionMission");
        // Once off the roots, the template and its children are never shown, updated or pressed; a
        // copy made with Instantiate gets its Scan delegate rebound to the copy's
        // QuestMissionScreen.
        Player.Roots.Remove(prefab);
        var screen = prefab.AddComponent<QuestMissionScreen>();
        screen.Question = Child(prefab, "Question").AddComponent<Image>();
        screen.Number = Child(prefab, "Number").AddComponent<Image>();
        Button(prefab, "Scan", screen.GotoMission);
        menu.QuestionMission = prefab;
    }

    static void QRScan()
    {
        var canvas = new GameObject("Canvas");
        var reader = canvas.AddComponent<QRReader>();
        var camera = Child(canvas, "Camera");
        reader.Background = camera.AddComponent<RawImage>();
        reader.Fit = camera.AddComponent<AspectRatioFitter>();
        reader.WarningScreen = Child(canvas, "Warning");
        Button(reader.WarningScreen, "Close", reader.CloseWarning);
        Button(canvas, "Back", reader.BacktoMission);
    }

    static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // A new GameObject registers as a root; setting parent takes it off the roots and adds it
        // to the parent's children.
        child.transform.parent = parent.transform;
        return child;
    }

    static GameObject Button(GameObject parent, string name, Action onClick)
    {
        var button = Child(parent, name);
        button.AddComponent<Button>().onClick = onClick;
        return button;
    }

    static Sprite[] Sprites(params string[] names) => names.Select(n => new Sprite { name = n }).ToArray();
}
