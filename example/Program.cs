// The host's part: builds in code the scene that a demo scene file would hold, with the classes of
// src/, plays it on the engine stand-in (stubs/) in frames of 1/30 s and prints what changes.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Each frame advances the engine by this fixed step, so the printed time is s_Frame ×
    /// FrameTime: frame 15 prints as 0.50s.
    /// </summary>
    const float FrameTime = 1.0f / 30.0f;

    static readonly Dictionary<string, string> s_Shown = new Dictionary<string, string>();
    static int s_Frame;

    public static void Main()
    {
        // LoadAsync and LoadAll read files from this folder, here a Resources folder beside the
        // program's binaries.
        Resources.folder = Path.Combine(System.AppContext.BaseDirectory, "Resources");
        // Cinescope sizes its bars from the screen; with the same 1280x720 and _Height 80 the test
        // expects them 1280 wide at y ±320, that is 720/2 − 80/2.
        Screen.SetResolution(1280, 720, false);
        var timeline = new TimelineAsset();

        // As a scene loads: every object is built with its fields set, then activated.
        var sceneManagerGO = Inactive("SceneManager");
        var director = sceneManagerGO.AddComponent<PlayableDirector>();
        director.playableAsset = timeline;
        sceneManagerGO.AddComponent<SceneManager>()._director = director;

        var cinescopeGO = Inactive("Cinescope");
        cinescopeGO.AddComponent<Cinescope>()._Height = 80;

        var faderGO = Inactive("Fader");
        faderGO.AddComponent<Fader>()._FadeColor = new Color(0, 0, 0, 1);

        var captionGO = Inactive("Caption");
        var caption = captionGO.AddComponent<TextMeshProUGUI>();
        captionGO.AddComponent<TextAnim>()._ChangeTime = 0.1f;
        var textInfo = captionGO.AddComponent<TextInfo>();
        textInfo._CsvName = "Captions";
        // The clip runs from 0.5 s to 1.5 s, and entering it activates the caption object, so that
        // object is left out of the activation loop below.
        timeline.CreateTrack("Caption Track").CreateClip("Caption", 0.5, 1.0, captionGO);

        var overlayGO = Inactive("Overlay");
        var overlay = overlayGO.AddComponent<Image>();
        SetField(overlayGO.AddComponent<TextureAnimatorTrackController>(), "_frameImage", overlay);
        var overlayTrack = timeline.CreateTrack("Overlay Track");
        for (int i = 0; i < 5; i++)
        {
            // Clips start every 0.5 s from 0.5 to 2.5 s and last 0.25 s, so the director enters a
            // new clip five times, with gaps between.
            overlayTrack.CreateClip("Overlay", 0.5 + 0.5 * i, 0.25, overlayGO);
        }

        // The settings object is active from the start and is no clip's source; only the two
        // controllers below write its values.
        var glitch = new GameObject("Glitch").AddComponent<VideoVirticalGlitch>();
        var glitchInGO = GlitchController("GlitchIn", true, glitch);
        var glitchOutGO = GlitchController("GlitchOut", false, glitch);
        timeline.CreateTrack("Scene Effect In Track").CreateClip("GlitchIn", 0.0, 1.0, glitchInGO);
        timeline.CreateTrack("Scene Effect Out Track").CreateClip("GlitchOut", 2.0, 1.0, glitchOutGO);

        // Activating runs each component's Awake and OnEnable in this order; SceneManager's Start
        // then runs in the first frame and finds every SceneBehaviour, inactive ones included.
        foreach (var go in new[] { sceneManagerGO, cinescopeGO, faderGO, overlayGO, glitchInGO, glitchOutGO })
        {
            go.SetActive(true);
        }

        // First throws when no image has the name, so these lookups need the objects activated
        // above to have made their images.
        var images = Object.FindObjectsOfType<Image>(true);
        var fadeImage = images.First(image => image.name == "Image");
        var upBar = (RectTransform)images.First(image => image.name == "CinescopeUpImage").transform;
        var downBar = (RectTransform)images.First(image => image.name == "CinescopeDownImage").transform;

        void ShowAndRun()
        {
            Show("bars", string.Format("top {0}, bottom {1}", Rect(upBar), Rect(downBar)));
            Show("fade", fadeImage.color.a.ToString("F1"));
            Show("caption", "\"" + caption.text + "\"");
            Show("overlay", overlay.sprite == null ? "none" : overlay.sprite.name);
            Show("glitch", string.Format("colorDrift {0:F1}, verticalJump {1:F1}", glitch.colorDrift, glitch.verticalJump));
            Engine.RunFrame(FrameTime);
            s_Frame++;
        }

        Fader.Instance.FadeStart(true);
        // Until the timeline enters the caption clip at 0.5 s, the caption object is inactive and
        // TextInfo holds no coroutine, so activeSelf keeps the loop going; after that it runs
        // while TextInfo has one.
        while (!captionGO.activeSelf || Engine.HasCoroutines(textInfo))
        {
            ShowAndRun();
        }
        Fader.Instance.FadeStart(false);
        while (!Fader.Instance.IsEndFade())
        {
            ShowAndRun();
        }
        // The fade loop stops after running the frame that ended the fade, before that frame's
        // values were shown; this prints them.
        ShowAndRun();
        Engine.Clear();
    }

    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject GlitchController(string name, bool isInOut, VideoVirticalGlitch glitch)
    {
        var go = Inactive(name);
        var controller = go.AddComponent<VideoVirticalGlitchTrackController>();
        SetField(controller, "_sceneEffect", glitch);
        SetField(controller, "_isInOut", isInOut);
        return go;
    }

    /// <summary>
    /// Sets a serialized field, private ones included, as a scene does.
    /// </summary>
    static void SetField(object target, string fieldName, object value)
    {
        // Only non-public instance fields are searched: for a public or misspelled name GetField
        // gives null and SetValue throws.
        target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    static string Rect(RectTransform rt)
    {
        return string.Format("({0}, {1}) {2}x{3}", rt.localPosition.x, rt.localPosition.y, rt.sizeDelta.x, rt.sizeDelta.y);
    }

    static void Show(string label, string value)
    {
        // A label seen for the first time is always printed; after that, only a changed value is.
        if (s_Shown.TryGetValue(label, out string shown) && shown == value) return;

        s_Shown[label] = value;
        System.Console.WriteLine("{0,5:F2}s  {1,-8} {2}", s_Frame * FrameTime, label, value);
    }
}
