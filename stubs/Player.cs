// The engine's part for this program: what Unity's player and the scenes Init and Main do in the real build.
using System;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using RenderHeads.Media.AVProVideo;

public static class Player
{
    public static void Register()
    {
        SceneManager.Builders["Init"] = () => new GameObject("Init").AddComponent<Init>();
        SceneManager.Builders["Main"] = BuildMain;
    }

    static void BuildMain()
    {
        new GameObject("WindowManager").AddComponent<BigWindowObject>();
        new GameObject("MqttHelper").AddComponent<MqttHelper>();
        Scene scene = new GameObject("Scene").AddComponent<Scene>();
        scene.VideoObj = new GameObject("Video");
        GameObject media = new GameObject("MediaPlayer");
        media.transform.parent = scene.VideoObj.transform;
        scene.MediaPlayer = media.AddComponent<MediaPlayer>();
        scene.ImageObj = new GameObject("Image");
        scene.ImageObj.SetActive(false);
        scene.ImageSphere = scene.ImageObj.AddComponent<MeshRenderer>();
    }

    public static void Main(string[] args)
    {
        Register();
        new Thread(ReadKeys) { IsBackground = true }.Start();
        SceneManager.LoadScene("Init");
        while (!Application.quitting)
        {
            Engine.Frame();
            Thread.Sleep(16);
        }
        Engine.Quit();
    }

    /// <summary>
    /// Keys come as lines typed on standard input, each the name of a KeyCode, instead of from the
    /// keyboard that Unity reads.
    /// </summary>
    static void ReadKeys()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
            Engine.Keys.Enqueue(line);
    }
}
