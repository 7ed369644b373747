/*
 * Drives the colour drift and vertical jump of a VideoVirticalGlitch effect from a Timeline clip.
 * OnControlTimeStart picks the starting value and looks up the clip's length on the scene
 * director. SetTime then eases both values from 0 to 1 when _isInOut is set, or from 1 to 0
 * otherwise.
 */
using UnityEngine;
using UnityEngine.Timeline;

public class VideoVirticalGlitchTrackController : SceneBehaviour, ITimeControl
{
    [SerializeField]
    private VideoVirticalGlitch _sceneEffect;
    [SerializeField]
    private bool _isInOut = false;

    private float startColorDrift;
    private float startVerticalJump;
    private float clipDuration = 1f;

    public void OnControlTimeStart()
    {
        if( _sceneEffect == null ) return;

        startColorDrift = _isInOut ? 0f : 1f;
        startVerticalJump = _isInOut ? 0f : 1f;

        clipDuration = DemoUtility.GetClipDuration(_isInOut, SingletonMonoBehaviour<SceneManager>.Instance._director, "Scene Effect In Track", "Scene Effect Out Track", name);
    }

    public void OnControlTimeStop()
    {

    }

    public void SetTime(double time)
    {
        if( _sceneEffect == null ) return;

        // Clip time over clipDuration gives linear progress before the curve and the clamp, so 1
        // second into a 2-second clip is 0.5.
        float rate = DemoUtility.CubicInterporation((float)time / clipDuration);
        rate = Mathf.Clamp01(rate);

        if (_isInOut)
        {
            _sceneEffect.colorDrift = Mathf.Lerp(startColorDrift, 1f, rate);
            _sceneEffect.verticalJump = Mathf.Lerp(startVerticalJump, 1f, rate);
        }
        else
        {
            _sceneEffect.colorDrift = Mathf.Lerp(startColorDrift, 0f, rate);
            _sceneEffect.verticalJump = Mathf.Lerp(startVerticalJump, 0f, rate);
        }
    }
}
