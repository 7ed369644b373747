using UnityEngine;

/// <summary>
/// A part of the scene that SceneManager loads before the timeline plays; with nothing to load it
/// counts as loaded at once.
/// </summary>
public class SceneBehaviour : MonoBehaviour
{
    public virtual bool ResourceLoad()
    {
        return true;
    }

    public virtual bool IsEndLoad()
    {
        return true;
    }
}
