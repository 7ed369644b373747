using UnityEngine.Playables;
using UnityEngine.Timeline;

public static class DemoUtility
{
    /// <summary>
    /// Eases t in and out: 0 at 0, 0.5 at 0.5 and 1 at 1.
    /// </summary>
    public static float CubicInterporation(float t)
    {
        return t * t * (3.0f - 2.0f * t);
    }

    /// <summary>
    /// The duration of the clip named clipName on the In track when isIn, else on the Out track, of
    /// the director's timeline; 1 when there is no such clip.
    /// </summary>
    public static float GetClipDuration(bool isIn, PlayableDirector director, string inTrackName, string outTrackName, string clipName)
    {
        var timeline = director.playableAsset as TimelineAsset;
        if (timeline == null) return 1f;

        string trackName = isIn ? inTrackName : outTrackName;
        foreach (var track in timeline.GetOutputTracks())
        {
            if (track.name != trackName) continue;

            foreach (var clip in track.GetClips())
            {
                if (clip.displayName == clipName) return (float)clip.duration;
            }
        }
        return 1f;
    }
}
