/*
 * Builds small scenes in code, writes the CSV and image files they load, steps the engine with
 * Engine.RunFrame at a chosen frame length, then checks what shows: bar rectangles, image alpha,
 * text, sprite names and glitch values. The constructor and Dispose own the static setup around
 * each test. The helpers build objects inactive, set private fields by reflection and add timeline
 * clips, as a loaded scene would. Timings in the assertions follow from the frame lengths:
 * requests finish one a frame, and a playing director adds deltaTime to its time before it
 * evaluates the clips.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each job of src/ played on the engine stand-in, whose state is static: these tests run one at a
/// time, each on a new scene and its own Resources folder.
/// </summary>
public class DemoSystemTests : System.IDisposable
{
    readonly string m_Folder = Path.Combine(Path.GetTempPath(), "DemoSystemTests-" + System.Guid.NewGuid());

    public DemoSystemTests()
    {
        // Clear comes first: it destroys what an earlier test left in the static object list and
        // restarts the load queue, so this test's first request is done one frame after it is
        // made.
        Engine.Clear();
        Resources.folder = m_Folder;
        Directory.CreateDirectory(Path.Combine(m_Folder, "Csv"));
        Directory.CreateDirectory(Path.Combine(m_Folder, "Texture/Overlays"));
    }

    public void Dispose()
    {
        Directory.Delete(m_Folder, true);
    }

    static void RunFrames(int count, float deltaTime)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.RunFrame(deltaTime);
        }
    }

    /// <summary>
    /// Components added to an inactive object get no Awake or OnEnable until SetActive(true), so
    /// their fields can be set first.
    /// </summary>
    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static void SetField(object target, string fieldName, object value)
    {
        target.GetType().GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// A SceneManager whose director, added first, updates before it in each frame.
    /// </summary>
    static PlayableDirector NewScene(TimelineAsset timeline)
    {
        var go = new GameObject("SceneManager");
        var director = go.AddComponent<PlayableDirector>();
        director.playableAsset = timeline;
        // The object is active, so the SceneManager's Start runs in the first RunFrame and makes
        // every load request there.
        go.AddComponent<SceneManager>()._director = director;
        return director;
    }

    GameObject NewCaptions(string csv, TimelineAsset timeline)
    {
        // LoadAsync reads the file when the request is made, so the file must be written before
        // the first frame.
        File.WriteAllText(Path.Combine(m_Folder, "Csv/Captions.csv"), csv);
        var go = Inactive("Caption");
        go.AddComponent<TextMeshProUGUI>();
        go.AddComponent<TextAnim>()._ChangeTime = 0.25f;
        go.AddComponent<TextInfo>()._CsvName = "Captions";
        timeline.CreateTrack("Caption Track").CreateClip("Caption", 0, 1, go);
        return go;
    }

    TextureAnimatorTrackController NewOverlay(string name, bool isReverse, TrackAsset track)
    {
        // The stub makes a Sprite named after each file without reading it, so empty files do; the
        // zero-padded names 0001 to 0004 sort ordinally in number order.
        for (int i = 1; i <= 4; i++)
        {
            File.WriteAllBytes(Path.Combine(m_Folder, string.Format("Texture/Overlays/{0:D4}.png", i)), new byte[0]);
        }
        var go = Inactive(name);
        var controller = go.AddComponent<TextureAnimatorTrackController>();
        SetField(controller, "_frameImage", go.AddComponent<Image>());
        SetField(controller, "_isReverse", isReverse);
        go.SetActive(true);
        for (int i = 0; i < 5; i++)
        {
            // Five back-to-back one-second clips cover 0 to 5 s, so each one-second frame enters
            // the next clip.
            track.CreateClip(name, i, 1, go);
        }
        return controller;
    }

    static string Tags(string text, params string[] alphas)
    {
        // One colour tag per letter, white with that letter's alpha: Tags("AB", "7F", "00") gives
        // <color=#FFFFFF7F>A</color><color=#FFFFFF00>B</color>.
        return string.Concat(text.Select((c, i) => "<color=#FFFFFF" + alphas[i] + ">" + c + "</color>"));
    }

    [Fact]
    public void Cinescope_DrawsBlackBarsAtTopAndBottom()
    {
        Screen.SetResolution(1280, 720, false);
        var go = Inactive("Cinescope");
        go.AddComponent<Cinescope>()._Height = 80;
        go.SetActive(true);

        var images = Object.FindObjectsOfType<Image>(true);
        var up = images.Single(image => image.name == "CinescopeUpImage");
        var down = images.Single(image => image.name == "CinescopeDownImage");
        // Each array is x, y, width, height, red and alpha: an opaque black bar, 1280 wide and 80
        // high, centred at y 320 = 720/2 − 80/2, and its mirror at −320.
        Assert.Equal(new[] { 0f, 320f, 1280f, 80f, 0f, 1f }, Rect(up));
        Assert.Equal(new[] { 0f, -320f, 1280f, 80f, 0f, 1f }, Rect(down));
    }

    static float[] Rect(Image image)
    {
        var rt = image.GetComponent<RectTransform>();
        return new[] { rt.localPosition.x, rt.localPosition.y, rt.sizeDelta.x, rt.sizeDelta.y, image.color.r, image.color.a };
    }

    [Fact]
    public void Fader_ClearsThenFillsWithItsColourOverFadeTime()
    {
        var go = Inactive("Fader");
        var fader = go.AddComponent<Fader>();
        fader._FadeTime = 0.5f;
        fader._FadeColor = new Color(1, 0, 0, 1);
        go.SetActive(true);
        var image = Object.FindObjectsOfType<Image>(true).Single();
        var canvas = Object.FindObjectsOfType<Canvas>(true).Single().gameObject;

        fader.FadeStart(true);
        // With _FadeTime 0.5, one 0.25 s frame takes alpha halfway from 1 to 0, and the second
        // finishes the fade.
        Engine.RunFrame(0.25f);
        Assert.Equal(0.5f, image.color.a);
        Assert.False(fader.IsEndFade());
        Engine.RunFrame(0.25f);
        Assert.True(fader.IsEndFade());
        Assert.Equal(0f, image.color.a);
        Assert.Equal(1f, image.color.r);
        // Once clear, the fader's canvas is off; FadeStart(false) turns it back on at once, and it
        // stays on after the fill.
        Assert.False(canvas.activeSelf);

        fader.FadeStart(false);
        Assert.True(canvas.activeSelf);
        Engine.RunFrame(0.25f);
        Assert.False(fader.IsEndFade());
        Engine.RunFrame(0.25f);
        Assert.True(fader.IsEndFade());
        Assert.Equal(1f, image.color.a);
        Engine.RunFrame(0.25f);
        Assert.True(canvas.activeSelf);
    }

    [Fact]
    public void TextAnim_RandomFixesOneLetterEachChangeTime()
    {
        var go = new GameObject("Text");
        var text = go.AddComponent<TextMeshProUGUI>();
        var anim = go.AddComponent<TextAnim>();
        anim._ChangeTime = 0.25f;

        anim.StartAnim("ABC", TextAnim.ETextAnimType.RANDOM);
        // After two 0.25 s frames the first letter is fixed, the second still shows some character
        // and the third a space; the third frame shows all three.
        RunFrames(2, 0.25f);
        Assert.False(anim.IsAnimEnd());
        Assert.Matches("^A. $", text.text);
        Engine.RunFrame(0.25f);
        Assert.True(anim.IsAnimEnd());
        Assert.Equal("ABC", text.text);
    }

    [Fact]
    public void TextAnim_FadesEachLetterInThenOut()
    {
        var go = new GameObject("Text");
        var text = go.AddComponent<TextMeshProUGUI>();
        var anim = go.AddComponent<TextAnim>();
        anim._ChangeTime = 0.5f;

        anim.StartAnim("AB", TextAnim.ETextAnimType.FADEIN);
        // With _ChangeTime 0.5, after 0.25 s the first letter is half visible (7F) and the second
        // not yet begun; after four frames, 1.0 s, both are opaque.
        Engine.RunFrame(0.25f);
        Assert.Equal(Tags("AB", "7F", "00"), text.text);
        RunFrames(3, 0.25f);
        Assert.True(anim.IsAnimEnd());
        Assert.Equal(Tags("AB", "FF", "FF"), text.text);

        // Fade-out starts at the last letter, which is half clear halfway through its step.
        anim.StartAnim("AB", TextAnim.ETextAnimType.FADEOUT);
        Engine.RunFrame(0.25f);
        Assert.Equal(Tags("AB", "FF", "7F"), text.text);
        RunFrames(2, 0.25f);
        Assert.Equal(Tags("AB", "7F", "00"), text.text);
        Assert.False(anim.IsAnimEnd());
        Engine.RunFrame(0.25f);
        Assert.True(anim.IsAnimEnd());
        Assert.Equal("", text.text);
    }

    [Fact]
    public void Captions_PlayCsvRowsInOrderWithDefaultsForEmptyCells()
    {
        var timeline = new TimelineAsset();
        NewScene(timeline);
        // Rows are text, wait time and animation type; CSVReader skips the blank line between
        // them, so two rows play.
        var go = NewCaptions("AB,0.5\n\nCD,,FADEIN\n", timeline);
        var text = go.GetComponent<TextMeshProUGUI>();

        var shown = new List<string>();
        for (int i = 0; i < 30; i++)
        {
            Engine.RunFrame(0.25f);
            shown.Add(text.text);
        }

        // The first row has no animType cell, so it plays as RANDOM; the second row's empty
        // waitTime holds its faded-in text for 1.0 s: the frame it ends and four more.
        int randomEnd = shown.IndexOf("AB");
        int fadeInEnd = shown.IndexOf(Tags("CD", "FF", "FF"));
        // IndexOf gives −1 for a text never shown, so this checks that both appeared and that the
        // RANDOM row ended first.
        Assert.InRange(randomEnd, 0, fadeInEnd - 1);
        Assert.Equal(5, shown.Count(t => t == Tags("CD", "FF", "FF")));
        Assert.Equal(Tags("CD", "FF", "FF"), shown[fadeInEnd + 4]);
        Assert.Equal("", shown.Last());
    }

    [Fact]
    public void SceneManager_PlaysTheTimelineOnceEverythingHasLoaded()
    {
        var timeline = new TimelineAsset();
        var director = NewScene(timeline);
        var captions = NewCaptions("AB,0.5\n", timeline);
        NewOverlay("Overlay", false, timeline.CreateTrack("Overlay Track"));

        // The five resources requested in the first frame arrive one a frame, the last in the sixth.
        RunFrames(5, 0.25f);
        Assert.False(captions.activeSelf);
        Engine.RunFrame(0.25f);
        Assert.True(captions.activeSelf);
        RunFrames(3, 0.25f);
        // Play evaluates at time 0 in the sixth frame, after the director's own Update has run;
        // the next three frames add 0.25 s each, giving 0.75.
        Assert.Equal(0.75, director.time);
    }

    [Fact]
    public void Overlay_EachClipStartShowsTheNextFrame()
    {
        var timeline = new TimelineAsset();
        NewScene(timeline);
        var forward = NewOverlay("Forward", false, timeline.CreateTrack("Forward Track"));
        var reverse = NewOverlay("Reverse", true, timeline.CreateTrack("Reverse Track"));

        // The eight sprites arrive over eight polls; the timeline plays once all have.
        RunFrames(8, 1f);
        var forwardNames = new List<string>();
        var reverseNames = new List<string>();
        for (int i = 0; i < 5; i++)
        {
            // After Play at time 0, these five frames read the sprites at 1 to 5 s; at 5 s every
            // clip has ended.
            Engine.RunFrame(1f);
            forwardNames.Add(forward.GetComponent<Image>().sprite.name);
            reverseNames.Add(reverse.GetComponent<Image>().sprite.name);
        }

        Assert.Equal(new[] { "0001", "0002", "0003", "0004", "0004" }, forwardNames);
        Assert.Equal(new[] { "0004", "0003", "0002", "0001", "0004" }, reverseNames);
    }

    [Fact]
    public void Glitch_RisesOverTheInClipAndFallsOverTheOutClip()
    {
        var timeline = new TimelineAsset();
        var director = NewScene(timeline);
        var glitch = new GameObject("Glitch").AddComponent<VideoVirticalGlitch>();
        foreach (bool isInOut in new[] { true, false })
        {
            var go = Inactive(isInOut ? "GlitchIn" : "GlitchOut");
            var controller = go.AddComponent<VideoVirticalGlitchTrackController>();
            SetField(controller, "_sceneEffect", glitch);
            SetField(controller, "_isInOut", isInOut);
            go.SetActive(true);
            var track = timeline.CreateTrack(isInOut ? "Scene Effect In Track" : "Scene Effect Out Track");
            // The In clip covers 0 to 2 s and the Out clip 2 to 4 s; the keys asserted below are
            // director times reached by 0.5 s steps.
            track.CreateClip(go.name, isInOut ? 0 : 2, 2, go);
        }

        var values = new Dictionary<double, float>();
        for (int i = 0; i < 8; i++)
        {
            Engine.RunFrame(0.5f);
            Assert.Equal(glitch.colorDrift, glitch.verticalJump);
            values[director.time] = glitch.colorDrift;
        }

        // At 3.5 s the Out clip is at t = (3.5 − 2)/2 = 0.75, and 1 − CubicInterporation(0.75) = 1
        // − 0.5625 × 1.5 = 0.15625. At 1.0 s and 3.0 s each clip is halfway through, giving 0.5.
        Assert.Equal(0.5f, values[1.0]);
        Assert.Equal(1f, values[2.0]);
        Assert.Equal(0.5f, values[3.0]);
        Assert.Equal(0.15625f, values[3.5]);
    }
}
