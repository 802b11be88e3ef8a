/*
 * Shows either an image or a video on request. Open parses a JSON payload and picks a branch by
 * file extension: it either activates the image object and downloads the picture into a texture on
 * ImageSphere, or activates the video object and plays the path through MediaPlayer. Awake
 * registers the static Instance used by MqttHelper and opens any start argument passed by Init.
 */
using UnityEngine;
using BestHTTP;
using System;
using RenderHeads.Media.AVProVideo;


public class Scene : MonoBehaviour
{
    public static Scene Instance;
    public Texture2D LoadTexture;
    public GameObject VideoObj;
    public GameObject ImageObj;
    public MediaPlayer MediaPlayer;
    public MeshRenderer ImageSphere;

    private void Awake()
    {
        Instance = this;
        if (Init.StartArg!="")
            Open(Init.StartArg);
    }

    // Update is called once per frame
    void Update()
    {
        if (MediaPlayer.transform.parent.gameObject.activeSelf) {
            // While playing, jumps back to the start once half the duration is reached; for a
            // 60000 ms video the rewind happens at 30000 ms, so only the first half is shown.
            if (MediaPlayer.Control.IsPlaying() && MediaPlayer.Control.GetCurrentTimeMs() >= MediaPlayer.Info.GetDurationMs() / 2f)
                MediaPlayer.Control.Rewind();
        }
    }

    bool isImage(string fn) {
        // The check ignores case: "PANO.JPG" becomes "pano.jpg" and counts as an image, while any
        // other extension, or none, goes to the video branch.
        fn = fn.ToLower();
        if (fn.EndsWith(".jpg") || fn.EndsWith(".png") || fn.EndsWith(".jpeg"))
            return true;
        return false;
    }

    public void Open(string json) {
        MqttOpen dt =JsonUtility.FromJson<MqttOpen>(json);

        if (isImage(dt.path)) {
            VideoObj.SetActive(false);
            ImageObj.SetActive(true);
            DownloadImages(dt.path);
            print(dt.path);
        }
        else
        {
            VideoObj.SetActive(true);
            ImageObj.SetActive(false);
            // The final true starts playback as soon as the file opens.
            MediaPlayer.OpenVideoFromFile(MediaPlayer.FileLocation.AbsolutePathOrURL, dt.path, true);
            // Only types 0 and 1 get the configured playback rate; for other types the rate is not
            // set here.
            if (dt.type == 0 || dt.type==1)
            {
                print(EnvironmentSetting.PlayBack);
                MediaPlayer.Control.SetPlaybackRate(EnvironmentSetting.PlayBack);
            }
                
        }
    }

    public void Control(string json)
    {
        print(json);
    }

    private void DownloadImages(string url)
    {
        // Frees the previous texture before replacing it, so repeated opens do not keep old
        // textures alive.
        Destroy(LoadTexture);
        LoadTexture = new Texture2D(4000, 2000);
        HTTPRequest request = new HTTPRequest (new Uri (url), (req, resp) =>
        {
            switch (req.State)
            {
                // The request finished without any problem.
                case HTTPRequestStates.Finished:
                    if (resp.IsSuccess)
                    {
                        Texture2D texture = req.Tag as Texture2D;
                        texture.LoadImage(resp.Data);
                        ImageSphere.material.mainTexture = texture;
                        print("done");
                    }
                    else
                        Debug.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                                                        resp.StatusCode,
                                                        resp.Message,
                                                        resp.DataAsText));
                    break;

                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case HTTPRequestStates.Error:
                    Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                    break;

                // The request aborted, initiated by the user.
                case HTTPRequestStates.Aborted:
                    Debug.LogWarning("Request Aborted!");
                    break;

                // Connecting to the server is timed out.
                case HTTPRequestStates.ConnectionTimedOut:
                    Debug.LogError("Connection Timed Out!");
                    break;

                // The request didn't finished in the given time.
                case HTTPRequestStates.TimedOut:
                    Debug.LogError("Processing the request Timed Out!");
                    break;
            }
        });
        // The callback reads the texture back from Tag, and LoadImage then resizes it to the
        // downloaded image, so 4000 x 2000 is only the starting size.
        request.Tag = LoadTexture;
        request.Send();
    }
}
