using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// The start of the scene: loads every SceneBehaviour, inactive ones included, waits until all of
/// them have loaded, then plays the timeline.
/// </summary>
public class SceneManager : SingletonMonoBehaviour<SceneManager>
{
    public PlayableDirector _director;

    List<SceneBehaviour> m_LoadingList;

    void Start()
    {
        m_LoadingList = new List<SceneBehaviour>(FindObjectsOfType<SceneBehaviour>(true));
        foreach (var behaviour in m_LoadingList)
        {
            behaviour.ResourceLoad();
        }
    }

    void Update()
    {
        if (m_LoadingList == null) return;

        // Each one is asked only until it first says it has loaded.
        m_LoadingList.RemoveAll(behaviour => behaviour.IsEndLoad());
        if (m_LoadingList.Count == 0)
        {
            m_LoadingList = null;
            _director.Play();
        }
    }
}
