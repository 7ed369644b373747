// The vertical glitch image effect's settings. Drawing the effect needs the engine's renderer,
// which is not rebuilt here: this holds the values that VideoVirticalGlitchTrackController sets.
using UnityEngine;

public class VideoVirticalGlitch : MonoBehaviour
{
    public float colorDrift;
    public float verticalJump;
}
