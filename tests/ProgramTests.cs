using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using MqttLib;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ProgramTests
{
    /// <summary>
    /// Loading builds the objects and sends Awake only; Start waits for the first Engine.Frame,
    /// which tests call when they need it.
    /// </summary>
    static Scene LoadMain()
    {
        Player.Register();
        GameObject.all.Clear();
        Application.dataPath = AppContext.BaseDirectory;
        EnvironmentSetting.Init();
        SceneManager.LoadScene("Main");
        return Scene.Instance;
    }

    static void FramesUntil(Func<bool> done)
    {
        // Up to 100 frames 20 ms apart, about two seconds, after which the condition must hold.
        for (int i = 0; i < 100 && !done(); i++)
        {
            Thread.Sleep(20);
            Engine.Frame();
        }
        Assert.True(done());
    }

    // Starts the program as a user does; the first frame's line is blank.
    static string Run(string keys, params string[] args)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", args.Prepend(AppContext.BaseDirectory + "Program.dll"));
        start.RedirectStandardInput = start.RedirectStandardOutput = true;
        Process program = Process.Start(start);
        // Engine.Frame takes one queued line per frame, so each key lands in its own frame; the
        // keys must end the program within 10 seconds.
        program.StandardInput.Write("\n" + keys);
        Assert.True(program.WaitForExit(10000));
        return program.StandardOutput.ReadToEnd();
    }

    [Fact]
    public void SettingsAreWrittenWhenMissingAndReadWhenEdited()
    {
        Application.dataPath = Directory.CreateTempSubdirectory().FullName;
        string file = Path.Combine(Application.dataPath, "localSetting.xml");
        EnvironmentSetting.Init();
        // The first Init writes a file with WindowLeft 0 into the empty folder, so 100 shows only
        // if the edit matched and the second Init read the file back.
        File.WriteAllText(file, File.ReadAllText(file).Replace("<WindowLeft>0<", "<WindowLeft>100<"));
        EnvironmentSetting.Init();
        Assert.Equal(100, EnvironmentSetting.WindowLeft);
    }

    [Fact]
    public void StartMessageIsOpened()
    {
        Assert.Contains("[AVPro] open /tmp/start.mp4", Run("Escape\n", "{\"path\":\"/tmp/start.mp4\"}"));
    }

    [Fact]
    public void WindowAndKeys()
    {
        // "focus" is no KeyCode, so that frame sends OnApplicationFocus(true) and Enum.TryParse
        // leaves the key at None.
        string output = Run("F12\nF12\nF11\nfocus\nEscape\n");
        Assert.StartsWith("[shell32] taskbar AutoHide\n[user32] cursor hidden\n", output);
        Assert.Contains("[user32] window 0,0 1920x1080", output);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("[user32] cursor shown\n[user32] cursor hidden\n"
            + "[user32] window minimised\n[shell32] taskbar AlwaysOnTop\n[user32] cursor shown\n"
            + "[shell32] taskbar AutoHide\nEscape\n[shell32] taskbar AlwaysOnTop\n[user32] cursor shown\n", output);
    }

    [Fact]
    public void PictureFromFileAndMissingOne()
    {
        Scene scene = LoadMain();
        scene.Open("{\"path\":\"/tmp/missing/a.jpg\"}");
        Assert.Null(scene.ImageSphere.material.mainTexture);
        string file = Path.GetTempPath() + "a.png";
        File.WriteAllBytes(file, new byte[] { 1, 2 });
        scene.Open("{\"path\":\"" + file + "\"}");
        Assert.True(scene.ImageObj.activeSelf);
        Assert.False(scene.VideoObj.activeSelf);
        Assert.Equal(new byte[] { 1, 2 }, scene.ImageSphere.material.mainTexture.data);
        Texture2D shown = scene.ImageSphere.material.mainTexture;
        scene.Open("{\"path\":\"" + file + "\"}");
        Assert.Null(shown.data);
    }

    [Fact]
    public void VideoRateIsPlayBackForType0Only()
    {
        Scene scene = LoadMain();
        EnvironmentSetting.PlayBack = 1.5f;
        scene.Open("{\"path\":\"/tmp/missing/a.jpg\"}");
        scene.Open("{\"type\":2,\"path\":\"/tmp/a.mp4\"}");
        Assert.True(scene.VideoObj.activeSelf);
        Assert.False(scene.ImageObj.activeSelf);
        Assert.True(scene.MediaPlayer.Playing);
        Assert.Equal("/tmp/a.mp4", scene.MediaPlayer.Path);
        Assert.Equal(1f, scene.MediaPlayer.Rate);
        scene.Open("{\"type\":0,\"path\":\"/tmp/a.mp4\"}");
        Assert.Equal(1.5f, scene.MediaPlayer.Rate);
    }

    [Fact]
    public void VideoRewindsAtHalfItsDuration()
    {
        Scene scene = LoadMain();
        scene.Open("{\"type\":2,\"path\":\"/tmp/a.mp4\"}");
        // At 150 ms into a 200 ms video the clock is past half, so one frame must bring it back
        // below 100 ms.
        scene.MediaPlayer.DurationMs = 200;
        Thread.Sleep(150);
        Engine.Frame();
        Assert.True(scene.MediaPlayer.GetCurrentTimeMs() < 100);
    }

    [Fact]
    public void MqttMessagesReachScene()
    {
        Scene scene = LoadMain();
        // One frame runs Start on every new behaviour before the other client publishes.
        Engine.Frame();
        IMqtt other = MqttClientFactory.CreateClient(EnvironmentSetting.MqttHost, "other", "", "");
        other.Connect(true);
        other.Publish("braranor/270/vr/open", "{\"type\":2,\"path\":\"/tmp/b.mp4\"}", QoS.FireAndForget, false);
        FramesUntil(() => scene.MediaPlayer.Path == "/tmp/b.mp4");
        StringWriter log = new StringWriter();
        // Output is captured only from here, after the video has opened, and the control payload
        // must show up in it.
        Console.SetOut(log);
        other.Publish("braranor/270/vr/control", "{\"dir\":1}", QoS.FireAndForget, false);
        FramesUntil(() => log.ToString().Contains("{\"dir\":1}"));
    }
}
