/*
 * Runs a full-screen colour fade with a small state machine. Awake builds an inactive overlay
 * canvas holding one screen-sized Image tinted _FadeColor. FadeStart picks a direction, and Update
 * moves the Image's alpha by 1/_FadeTime per second until it passes 0 or 1 and the state returns
 * to IDLE, which IsEndFade reports. FADE_IN clears the screen and hides the canvas again, while
 * FADE_OUT covers the screen and leaves the canvas shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fader : SingletonMonoBehaviour<Fader>
{
    public float _FadeTime = 1f;
    public Color _FadeColor;

    private enum FadeState
    {
        IDLE,
        FADE_IN,
        FADE_OUT
    }

    /// <summary>
    /// This sorting order makes the fade draw above overlay canvases with a lower order.
    /// </summary>
    const int _sortLayer = 999;

    GameObject _fadeCanvas = null;
    Image _fadeImg = null;
    FadeState _fadeState = FadeState.IDLE;

    float _alphaValue;

    protected override void Awake()
    {
        base.Awake();

        _alphaValue = 0;
        _fadeState = FadeState.IDLE;
        _fadeCanvas = new GameObject("FadeCanvas");
        _fadeCanvas.transform.SetParent(transform);
        _fadeCanvas.SetActive(false);

        Canvas canvas = _fadeCanvas.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.sortingOrder = _sortLayer;
        _fadeCanvas.AddComponent<CanvasScaler>();
        _fadeCanvas.GetComponent<CanvasScaler>().uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        // With a raycaster present, the full-screen Image can stop pointer clicks from reaching UI
        // beneath it while the canvas is active.
        _fadeCanvas.AddComponent<GraphicRaycaster>();

        GameObject image = new GameObject("Image");
        image.transform.SetParent(_fadeCanvas.transform, false);
        Image imagePanel = image.AddComponent<Image>();
        imagePanel.color = _FadeColor;
        image.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);

        _fadeImg = image.GetComponent<Image>();
    }

    private void Update()
    {
        switch (_fadeState)
        {
            case FadeState.FADE_IN:
                Update_FadeIn();
                break;

            case FadeState.FADE_OUT:
                Update_FadeOut();
                break;
        }
    }

    public void FadeStart(bool io)
    {
        if ( _fadeImg != null)
        {
            _fadeCanvas.SetActive(true);
            // Passing true starts opaque and runs FADE_IN towards 0; passing false starts clear
            // and runs FADE_OUT towards 1. Calls made before Awake has built the Image are
            // ignored.
            _alphaValue = io ? 1.0f : 0.0f;
            _fadeState = io ? FadeState.FADE_IN : FadeState.FADE_OUT;
        }
    }

    public bool IsEndFade()
    {
        return _fadeState == FadeState.IDLE;
    }

    private void Update_FadeIn()
    {
        if( _fadeImg != null)
        {
            // Each frame takes one step: with _FadeTime 1 at 60 fps, alpha drops about 0.0167 per
            // frame, so the fade spans about 60 frames.
            _alphaValue -= (1.0f / _FadeTime) * Time.deltaTime;

            if (_alphaValue <= 0.0f)
            {
                _fadeState = FadeState.IDLE;
                _fadeCanvas.SetActive(false);
            }

            Color color = _fadeImg.color;
            color.a = _alphaValue;
            _fadeImg.color = color;
        }
    }

    private void Update_FadeOut()
    {
        if (_fadeImg != null)
        {
            _alphaValue += (1.0f / _FadeTime) * Time.deltaTime;

            if (_alphaValue >= 1.0f)
            {
                _fadeState = FadeState.IDLE;
            }

            Color color = _fadeImg.color;
            color.a = _alphaValue;
            _fadeImg.color = color;
        }
    }
}
