using UnityEngine;

/// <summary>
/// A MonoBehaviour with one instance in the scene, reached through Instance once its Awake has run.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = this as T;
    }
}
