// Stand-in for AVPro Video, a video renderer: it draws nothing, and keeps the path, rate, clock and duration.
using System;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo;

public interface IMediaControl
{
    bool IsPlaying();
    float GetCurrentTimeMs();
    void Rewind();
    void SetPlaybackRate(float rate);
}

public interface IMediaInfo
{
    float GetDurationMs();
}

public class MediaPlayer : MonoBehaviour, IMediaControl, IMediaInfo
{
    public enum FileLocation
    {
        AbsolutePathOrURL
    }

    public string Path;
    public bool Playing;
    public float Rate = 1f, DurationMs;
    float startMs;
    DateTime since;

    public IMediaControl Control => this;
    public IMediaInfo Info => this;

    public bool OpenVideoFromFile(FileLocation location, string path, bool autoPlay)
    {
        Debug.Log("[AVPro] open " + path);
        Path = path;
        Playing = autoPlay;
        Rewind();
        return true;
    }

    public bool IsPlaying()
    {
        return Playing;
    }

    public float GetCurrentTimeMs()
    {
        return Playing ? startMs + (float)(DateTime.Now - since).TotalMilliseconds * Rate : startMs;
    }

    public void Rewind()
    {
        startMs = 0;
        since = DateTime.Now;
    }

    public void SetPlaybackRate(float rate)
    {
        Debug.Log("[AVPro] rate " + rate);
        startMs = GetCurrentTimeMs();
        since = DateTime.Now;
        Rate = rate;
    }

    /// <summary>
    /// The duration is only the DurationMs field, 0 until set, unlike AVPro Video, which reports
    /// the length of the opened media.
    /// </summary>
    public float GetDurationMs()
    {
        return DurationMs;
    }
}
