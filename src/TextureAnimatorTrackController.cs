/*
 * Steps an overlay Image through a numbered sprite sequence, one frame per Timeline clip start.
 * Awake counts the sprites under Resources Texture/Overlays and sets the starting index.
 * ResourceLoad issues one asynchronous load per file, IsEndLoad polls those requests into
 * _spriteList, and OnControlTimeStart shows the sprite at _resIndex and moves the index. With no
 * _frameImage assigned, the loading and display steps return at once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Timeline;

public class TextureAnimatorTrackController : SceneBehaviour, ITimeControl
{
    [SerializeField]
    private UnityEngine.UI.Image _frameImage;
    [SerializeField]
    private bool _isReverse = false;

    List<Sprite> _spriteList = new List<Sprite>();
    List<ResourceRequest> _resReqList = new List<ResourceRequest>();

    //Resourcesにあるテクスチャリソース数
    int _resFileNum = 0;
    //指定したいテクスチャのインデックス
    int _resIndex = 0;

    void Awake()
    {
        var resData = UnityEngine.Resources.LoadAll<Sprite>("Texture/Overlays");
        _resFileNum = resData.Length;

        // Reverse playback starts from the last frame.
        if (_isReverse)
        {
            _resIndex = _resFileNum - 1;
        }
        else
        {
            _resIndex = 0;
        }
    }

    // Resourceロード
    public override bool ResourceLoad()
    {
        if( _frameImage == null ) return true;

        _resReqList.Clear();
        for (int i = 0; i < _resFileNum; ++i)
        {
            // File names are the 1-based index padded to four digits, so i = 0 requests
            // Texture/Overlays/0001.
            var req = UnityEngine.Resources.LoadAsync<Sprite>(string.Format("Texture/Overlays/{0:D4}", i + 1));
            if (req != null)
            {
                _resReqList.Add(req);
            }
        }
        return true;
    }

    // 終了待ち
    public override bool IsEndLoad()
    {
        if (_frameImage == null || _resFileNum <= 0) return true;

        int loadedNum = 0;
        foreach (var req in _resReqList)
        {
            if (req.isDone == true)
            {
                var sprite = req.asset as Sprite;
                if (sprite != null)
                {
                    // The same sprite can be seen again on later polls, so it is added only once;
                    // loadedNum counts every sprite that has arrived so far.
                    if( !_spriteList.Contains(sprite) )
                    {
                        _spriteList.Add(sprite);
                    }
                    loadedNum++;
                }
            }
        }

        // Loading finishes once one sprite per counted file has arrived, and the request list is
        // then dropped.
        if (loadedNum >= _resFileNum)
        {
            if (_resReqList != null)
            {
                _resReqList.Clear();
                _resReqList = null;
            }
            return true;
        }
        return false;
    }

    void OnDestroy()
    {
        if( _spriteList != null )
        {
            _spriteList.Clear();
            _spriteList = null;
        }
    }

    public void OnControlTimeStart()
    {
        if (_frameImage == null || _spriteList.Count <= 0 || _resFileNum <= 0) return;

        // _resIndex stays within 0 to _resFileNum - 1, which relies on IsEndLoad having collected
        // one sprite per file.
        _frameImage.sprite = _spriteList[ _resIndex ];
        _frameImage.color = new Color( _frameImage.color.r, _frameImage.color.g, _frameImage.color.b, 1.0f );

        if (_isReverse)
        {
            _resIndex = _resIndex - 1;
        }
        else
        {
            _resIndex = _resIndex + 1;
        }

        // Forward playback stays on the last frame once it passes it; e.g. with 10 frames, stepping
        // past index 9 pins it to 9.
        if (!_isReverse && _resIndex >= _resFileNum)
        {
            _resIndex = _resFileNum - 1;
            return;
        }

        if (_isReverse)
        {
            // Reverse playback wraps instead of stopping: with 10 frames, index 0 steps to -1, and
            // ((-1 % 10) + 10) % 10 gives 9.
            _resIndex = (_resIndex % _resFileNum + _resFileNum) % _resFileNum;
        }
    }

    /// <summary>
    /// This stays empty because the frame changes only when a clip starts.
    /// </summary>
    public void OnControlTimeStop()
    {

    }

    public void SetTime(double time)
    {

    }
}
