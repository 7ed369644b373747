/*
 * Builds letterbox bars at startup. Awake creates its own screen-space overlay canvas, scaled
 * against a 1280×720 reference, and adds two opaque black Image strips to it, one against the top
 * edge and one against the bottom. Both strips are _Height tall and Screen.width wide, and nothing
 * moves or resizes them after Awake, so _Height must already hold its value when the component
 * wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cinescope : SingletonMonoBehaviour<Cinescope>
{
    public float _Height;

    private Image m_UpImage;
    private Image m_DownImage;

    protected override void Awake()
    {
        base.Awake();

        GameObject canvasGO = new GameObject("CinescopeCanvas");
        canvasGO.layer = LayerMask.NameToLayer("UI");

        Canvas canvas = canvasGO.AddComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        canvas.pixelPerfect = false;

        CanvasScaler canvasScaler = canvasGO.AddComponent<CanvasScaler>();
        canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        canvasScaler.referenceResolution = new Vector2(1280, 720);
        canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.Shrink;
        canvasScaler.referencePixelsPerUnit = 100;


        {
            GameObject goUp = new GameObject("CinescopeUpImage");
            goUp.transform.SetParent(canvasGO.transform);
            goUp.layer = LayerMask.NameToLayer("UI");

            m_UpImage = goUp.AddComponent<Image>();
            m_UpImage.color = new Color(0, 0, 0, 1.0f);

            RectTransform Uprt = goUp.GetComponent<RectTransform>();
            // The canvas-local origin is the centre, so half the screen height minus half the bar
            // puts the bar's top edge on the top of the screen. With Screen.height 720 and _Height
            // 80, the centre lands at 320 and the bar covers 280 to 360.
            Uprt.localPosition = new Vector3(0, (Screen.height * 0.5f) - (_Height * 0.5f), 0);
            Uprt.sizeDelta = new Vector2(Screen.width, _Height);
        }

        {
            GameObject goDown = new GameObject("CinescopeDownImage");
            goDown.transform.SetParent(canvasGO.transform);
            goDown.layer = LayerMask.NameToLayer("UI");

            m_DownImage = goDown.AddComponent<Image>();
            m_DownImage.color = new Color(0, 0, 0, 1.0f);

            RectTransform Downrt = goDown.GetComponent<RectTransform>();
            // This mirrors the top bar: with the same numbers, the centre is at -320 and the bar
            // spans -360 to -280.
            Downrt.localPosition = new Vector3(0, (-Screen.height * 0.5f) + (_Height * 0.5f), 0);
            Downrt.sizeDelta = new Vector2(Screen.width, _Height);
        }
    }
}
