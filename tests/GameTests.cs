/*
 * End-to-end checks that run the example host on typed button names and assert on the printed
 * screens, the saved prefs file and the DataCenter left in the engine. Each test gets its own
 * temporary prefs file through PLAYERPREFS; Save writes progress beforehand, Saved reads it back,
 * and Picture writes a PNG for the stub camera. Tests run one at a time because Player, the prefs
 * cache, environment variables and Console output are shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using StbImageWriteSharp;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using ZXing;
using ZXing.Common;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable
{
    readonly string prefs = Path.GetTempFileName();

    public GameTests()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", prefs);
        // With WEBCAM cleared the stub camera lists no device, unless a test calls Picture.
        Environment.SetEnvironmentVariable("WEBCAM", null);
    }

    public void Dispose()
    {
        File.Delete(prefs);
        // This is where Picture writes its image; File.Delete does nothing when the file is
        // missing.
        File.Delete(prefs + ".png");
    }

    /// Starts the host with the typed lines; item k is the k-th screen and what was printed after it.
    static string[] Play(params string[] lines)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Program.Run(new StringReader(string.Join("\n", lines)));
        // Item 0 holds what was printed before the first screen, item 1 the screen after launch,
        // and item k+1 the screen after line k; for Play("Start", "Mission1"), screens[3] follows
        // Mission1.
        return output.ToString().Split("----\n");
    }

    /// <summary>
    /// Save("120") writes Mission0 1, Mission1 2, Mission2 0 and questions 4, 5, 6, plus
    /// IsFirstInstall 1, the value a first launch saves.
    /// </summary>
    void Save(string status) => File.WriteAllLines(prefs, new[] { "IsFirstInstall\t1" }.Concat(Enumerable.Range(0, 3)
        .SelectMany(i => new[] { "Mission" + i + "\t" + status[i], "NumberQuestion" + i + "\t" + (i + 4) })));

    /// The saved value of key, or else those of key0, key1 and key2 joined by commas.
    string Saved(string key)
    {
        var saved = File.ReadAllLines(prefs).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]);
        // Saved("Mission") with no plain Mission key joins Mission0 to Mission2, giving e.g.
        // "0,1,0"; a missing numbered key throws KeyNotFoundException.
        return saved.TryGetValue(key, out string value) ? value : string.Join(",", Enumerable.Range(0, 3).Select(i => saved[key + i]));
    }

    /// <summary>
    /// Read after Play returns, since the engine keeps its objects until the next Reset; Find sees
    /// only shown objects.
    /// </summary>
    static DataCenter Data => GameObject.Find("DataCenter").GetComponent<DataCenter>();

    /// Points the camera at a picture of a QR code holding text, or at a blank one when text is null.
    string Picture(string text, int width = 200, int height = 200)
    {
        // The blank picture is every byte 255, opaque white; both branches give 4 RGBA bytes per
        // pixel to match the PNG writer.
        byte[] pixels = text == null ? Enumerable.Repeat((byte)255, width * height * 4).ToArray()
            : new BarcodeWriterPixelData { Format = BarcodeFormat.QR_CODE, Options = new EncodingOptions { Width = width, Height = height } }.Write(text).Pixels;
        using (var file = File.Create(prefs + ".png")) new ImageWriter().WritePng(pixels, width, height, ColorComponents.RedGreenBlueAlpha, file);
        Environment.SetEnvironmentVariable("WEBCAM", prefs + ".png");
        // The stub camera uses this file name as its device name, and so as the texture name the
        // host prints.
        return Path.GetFileName(prefs + ".png");
    }

    /// <summary>
    /// Needs three distinct numbers in 1 to 13, so {4, 4, 7} fails and an unset 0 never counts.
    /// </summary>
    static void AssertDrawn(int[] questions) => Assert.Equal(3, questions.Distinct().Count(q => q >= 1 && q <= 13));

    [Fact]
    public void FirstLaunchSavesZerosDrawsThreeQuestionsAndShowsTheIntro()
    {
        string[] screens = Play();
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, Saved("ID"));
        // The drawn numbers live only in DataCenter; the saved question numbers stay zero at first
        // launch.
        Assert.Equal("0,0,0 0,0,0 1", Saved("Mission") + " " + Saved("NumberQuestion") + " " + Saved("IsFirstInstall"));
        AssertDrawn(Data.NumberQuestion);
        Assert.Equal(Data.NumberQuestion.Select(q => "Answer" + q), Data.AnsMission);
        Assert.Contains("  Intro\n    Start\n", screens[1]);
    }

    [Fact]
    public void RelaunchReadsTheSavedProgressWithoutANewDraw()
    {
        Save("120");
        Play();
        Assert.Equal(new[] { 1, 2, 0 }, Data.UserInfo.MissionStatus);
        Assert.Equal(new[] { 4, 5, 6 }, Data.NumberQuestion);
        Assert.Equal(new[] { "Answer4", "Answer5", "Answer6" }, Data.AnsMission);
    }

    [Fact]
    public void HoldingF11ResetsTheSavedProgressAtTheNextLaunch()
    {
        Save("111");
        // F11 is held during the second after launch, which leaves IsFirstInstall 0, so the next
        // launch sets everything up as new.
        Play("F11");
        Assert.Equal("0", Saved("IsFirstInstall"));
        Play();
        Assert.Equal(new[] { 0, 0, 0 }, Data.UserInfo.MissionStatus);
        Assert.Equal("0,0,0 0,0,0", Saved("Mission") + " " + Saved("NumberQuestion"));
    }

    [Fact]
    public void TheIntroShowsOnceThenTheMissionList()
    {
        // The failed press is printed into item 1, ahead of the second it triggers; screens 3 and
        // 6 follow Start and Back.
        string[] screens = Play("Mission1", "Start", "Mission1", "Scan", "Back");
        Assert.Contains("No button \"Mission1\" is shown.", screens[1]);
        Assert.DoesNotContain("Missions", screens[2]);
        Assert.Contains("  Missions\n", screens[3]);
        Assert.DoesNotContain("Intro", screens[3] + screens[6]);
        Assert.Contains("  Missions\n", screens[6]);
    }

    [Fact]
    public void EachMissionButtonShowsItsStatus()
    {
        Save("012");
        // Statuses 0, 1, 2 show the Open, Solved and Failed sprites in that order; item 2 follows
        // Start.
        Assert.Contains("Mission1: Open\n    Mission2: Solved\n    Mission3: Failed\n", Play("Start")[2]);
    }

    [Fact]
    public void OnlyAnOpenMissionOpensItsQuestion()
    {
        Save("120");
        // Mission1 is solved and Mission2 failed, so neither opens; Mission3 is open and shows its
        // saved question 6 and Number3.
        string[] screens = Play("Start", "Mission1", "Mission2", "Mission3");
        Assert.DoesNotContain("QuestionMission", screens[4]);
        Assert.Contains("  Missions\n", screens[4]);
        Assert.Contains("  QuestionMission(Clone)\n    Question: Question6\n    Number: Number3\n    Scan\n", screens[5]);
        Assert.DoesNotContain("Missions", screens[5]);
    }

    [Fact]
    public void ScanLoadsTheScanner()
    {
        Save("000");
        Assert.EndsWith("Canvas\n  Camera\n  Back\n", Play("Start", "Mission1", "Scan")[4]);
        Assert.NotNull(GameObject.Find("Canvas").GetComponent<QRReader>());
    }

    [Fact]
    public void ResetShowsWhileAMissionIsFailedAndRedrawsOnlyThatOne()
    {
        // With Mission1 failed, Reset shows only after Start, and pressing it redraws just
        // Mission1's question, so 5 and 6 stay.
        Save("201");
        string[] screens = Play("Start", "Reset");
        Assert.DoesNotContain("Reset", screens[1]);
        Assert.Contains("    Mission3: Solved\n  Reset\n", screens[2]);
        Assert.DoesNotContain("Renew", screens[2]);
        Assert.Contains("Mission1: Open", screens[3]);
        Assert.DoesNotContain("Reset", screens[3]);
        AssertDrawn(Data.NumberQuestion);
        Assert.Equal(new[] { 5, 6 }, Data.NumberQuestion.Skip(1));
        Assert.Equal("0,0,1 " + string.Join(",", Data.NumberQuestion), Saved("Mission") + " " + Saved("NumberQuestion"));
    }

    [Fact]
    public void RenewShowsWhenAllAreSolvedAndRedrawsAllThree()
    {
        // All three solved, so Renew shows after Start and pressing it reopens and redraws all
        // three.
        Save("111");
        string[] screens = Play("Start", "Renew");
        Assert.DoesNotContain("Renew", screens[1]);
        Assert.Contains("  Renew\n", screens[2]);
        Assert.Contains("Mission1: Open\n    Mission2: Open\n    Mission3: Open\n", screens[3]);
        Assert.DoesNotContain("Renew", screens[3]);
        AssertDrawn(Data.NumberQuestion);
        Assert.Equal("0,0,0 " + string.Join(",", Data.NumberQuestion), Saved("Mission") + " " + Saved("NumberQuestion"));
    }

    [Fact]
    public void TheBackgroundShowsUntilTheVideoIsPreparedAndItPlaysAfterOneSecond()
    {
        // "x" names no button and only lets one second pass; the video texture shows on the second
        // screen.
        string[] screens = Play("x");
        Assert.Contains("Canvas\n  Video\n  Intro", screens[1]);
        Assert.Contains("Canvas\n  Video: Video\n", screens[2]);
        var canvas = GameObject.Find("Canvas");
        Assert.True(canvas.GetComponent<VideoPlayer>().isPlaying && canvas.GetComponent<AudioSource>().isPlaying);
        SceneManager.LoadScene("Mission");
        // LoadScene only sets the pending scene: the first Frame builds it at its end, and the
        // second runs its Awake and Start.
        Player.Frame();
        Player.Frame();
        Assert.NotNull(GameObject.Find("Bg"));
    }

    [Fact]
    public void TheRightCodeSolvesTheMission()
    {
        Save("000");
        // Answer5 matches Mission2's saved question 5 (NumberQuestion1), so Mission2 becomes
        // solved within the second after Scan.
        Picture("Answer5");
        Assert.Contains("Mission1: Open\n    Mission2: Solved\n", Play("Start", "Mission2", "Scan")[4]);
        Assert.Equal("0,1,0", Saved("Mission"));
    }

    [Fact]
    public void AWrongCodeFailsTheMission()
    {
        Save("000");
        // Answer9 matches none of the saved questions 4, 5 and 6, so Mission1 gets status 2 and
        // Reset appears.
        Picture("Answer9");
        Assert.Contains("Mission1: Failed\n    Mission2: Open\n    Mission3: Open\n  Reset\n", Play("Start", "Mission1", "Scan")[4]);
        Assert.Equal("2,0,0", Saved("Mission"));
    }

    [Fact]
    public void APictureWithNoCodeChangesNothingUntilBack()
    {
        Save("000");
        Picture(null);
        string before = File.ReadAllText(prefs);
        string[] screens = Play("Start", "Mission1", "Scan", "Back");
        Assert.Contains("  Back\n", screens[4]);
        Assert.Contains("Mission1: Open\n", screens[5]);
        Assert.Equal(before, File.ReadAllText(prefs));
    }

    [Fact]
    public void WithNoCameraTheScannerWaitsForBack()
    {
        Save("000");
        // With no WEBCAM there is no device; the message is logged during the second after Scan,
        // which lands in item 3.
        string[] screens = Play("Start", "Mission1", "Scan", "Back");
        Assert.Contains("No Camera Detected\n", screens[3]);
        Assert.Contains("  Back\n", screens[4]);
        Assert.Contains("Mission1: Open\n", screens[5]);
    }

    [Fact]
    public void TheCameraPictureShowsAtItsAspectRatio()
    {
        Save("000");
        // A 300 by 150 picture gives an aspect ratio of 300 / 150 = 2.
        string file = Picture(null, 300, 150);
        Assert.Contains("  Camera: " + file + "\n", Play("Start", "Mission1", "Scan")[4]);
        Assert.Equal(2f, GameObject.Find("Camera").GetComponent<AspectRatioFitter>().aspectRatio);
    }
}
