// A plain stand-in for the game engine's UI, TextMesh Pro and Timeline (Unity): not those packages.
// It holds only the members that the project's scripts, the example and the tests call; a playing
// PlayableDirector drives its timeline's clips as control clips do.
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Sprite sprite;
    }

    public class CanvasScaler : MonoBehaviour
    {
        public enum ScaleMode
        {
            ScaleWithScreenSize,
        }

        public enum ScreenMatchMode
        {
            Shrink,
        }

        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution;
        public ScreenMatchMode screenMatchMode;
        public float referencePixelsPerUnit;
    }

    public class GraphicRaycaster : MonoBehaviour
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
        public UnityEngine.Color color = new UnityEngine.Color(1f, 1f, 1f, 1f);
    }
}

namespace UnityEngine.Playables
{
    public class PlayableAsset : Object
    {
    }

    public class PlayableDirector : Behaviour
    {
        bool m_Playing;

        public PlayableAsset playableAsset;
        public double time;

        public void Play()
        {
            m_Playing = true;
            Evaluate();
        }

        void Update()
        {
            if (!m_Playing) return;

            time += Time.deltaTime;
            Evaluate();
        }

        /// <summary>
        /// Entering a clip activates its object and starts its ITimeControl components, each frame
        /// inside sets their time within the clip, and leaving it stops them.
        /// </summary>
        void Evaluate()
        {
            var timeline = playableAsset as TimelineAsset;
            if (timeline == null) return;

            foreach (var track in timeline.GetOutputTracks())
            {
                foreach (var clip in track.GetClips())
                {
                    bool inside = time >= clip.start && time < clip.start + clip.duration;
                    var controls = clip.sourceGameObject.GetComponents<ITimeControl>();
                    if (inside && !clip.m_Playing)
                    {
                        clip.sourceGameObject.SetActive(true);
                        foreach (var control in controls) control.OnControlTimeStart();
                    }
                    if (inside)
                    {
                        foreach (var control in controls) control.SetTime(time - clip.start);
                    }
                    else if (clip.m_Playing)
                    {
                        foreach (var control in controls) control.OnControlTimeStop();
                    }
                    clip.m_Playing = inside;
                }
            }
        }
    }
}

namespace UnityEngine.Timeline
{
    public interface ITimeControl
    {
        void OnControlTimeStart();
        void OnControlTimeStop();
        void SetTime(double time);
    }

    public class TimelineAsset : Playables.PlayableAsset
    {
        readonly List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public TrackAsset CreateTrack(string name)
        {
            var track = new TrackAsset { name = name };
            m_Tracks.Add(track);
            return track;
        }

        public IEnumerable<TrackAsset> GetOutputTracks()
        {
            return m_Tracks;
        }
    }

    public class TrackAsset : Object
    {
        readonly List<TimelineClip> m_Clips = new List<TimelineClip>();

        /// <summary>
        /// A control clip: sourceGameObject is the object that it activates and drives.
        /// </summary>
        public TimelineClip CreateClip(string displayName, double start, double duration, GameObject sourceGameObject)
        {
            var clip = new TimelineClip { displayName = displayName, start = start, duration = duration, sourceGameObject = sourceGameObject };
            m_Clips.Add(clip);
            return clip;
        }

        public IEnumerable<TimelineClip> GetClips()
        {
            return m_Clips;
        }
    }

    public class TimelineClip
    {
        internal bool m_Playing;

        public string displayName;
        public double start;
        public double duration;
        public GameObject sourceGameObject;
    }
}
