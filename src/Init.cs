/*
 * Loads settings, keeps the last command-line argument after the executable path in StartArg for
 * Scene to open, then loads the Main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class Init : MonoBehaviour
{
    public static string StartArg = "";
    // Start is called before the first frame update
    void Start()
    {
        EnvironmentSetting.Init();
        string[] args = System.Environment.GetCommandLineArgs();

        for (int i = 1; i < args.Length; i++)
        {
            Debug.Log ("ARG " + i + ": " + args[i]);
            StartArg = args[i];
        }

        SceneManager.LoadScene("Main");
    }
}
