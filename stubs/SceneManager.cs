// Stand-in for Unity's scene manager: scenes are built by the builders that Player registers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static Dictionary<string, Action> Builders = new Dictionary<string, Action>();

    /// <summary>
    /// Loads at once, where Unity finishes loading in the next frame.
    /// </summary>
    public static void LoadScene(string name)
    {
        GameObject.all.RemoveAll(o => !o.kept);
        List<MonoBehaviour> kept = Engine.Behaviours();
        Builders[name]();
        Engine.Send(Engine.Behaviours().Except(kept), "Awake");
    }
}
