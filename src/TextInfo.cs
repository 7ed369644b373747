/*
 * Plays a CSV-driven sequence of captions through the TextAnim on the same GameObject.
 * ResourceLoad starts reading Csv/ plus _CsvName, and IsEndLoad polls the reader and copies its
 * rows into _textInfoList once it is done. OnEnable then starts a coroutine that walks those rows
 * in order, so the list has to be filled before the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;

public class TextInfo : SceneBehaviour
{
    /// <summary>
    /// Each CSV row holds the text to show, the pause after each animation and the animation to
    /// use.
    /// </summary>
    private class TextInfoData
    {
        [CsvColumn(0, "NAME")]
        public string name;

        [CsvColumn(1, 1.0f)]
        public float waitTime;

        [CsvColumn(2, TextAnim.ETextAnimType.RANDOM)]
        public TextAnim.ETextAnimType animType;
    }

    public string _CsvName = "";

    CSVReader<TextInfoData> _textReader = new CSVReader<TextInfoData>();
    List<TextInfoData> _textInfoList;

    private IEnumerator startAnim()
    {
        // A RANDOM row reveals its text once and then waits. A FADEIN or FADEOUT row fades in,
        // waits, fades out and waits again, so "HI" with TextAnim's _ChangeTime 1 and a waitTime
        // of 1 lasts about 6 seconds.
        foreach (var info in _textInfoList)
        {
            switch (info.animType)
            {
                case TextAnim.ETextAnimType.RANDOM:

                    GetComponent<TextAnim>().StartAnim(info.name, TextAnim.ETextAnimType.RANDOM);
                    while( !GetComponent<TextAnim>().IsAnimEnd() )
                    {
                        yield return null;
                    }
                    yield return new UnityEngine.WaitForSeconds(info.waitTime);

                    break;

                case TextAnim.ETextAnimType.FADEIN:
                case TextAnim.ETextAnimType.FADEOUT:

                    GetComponent<TextAnim>().StartAnim(info.name, TextAnim.ETextAnimType.FADEIN);
                    while (!GetComponent<TextAnim>().IsAnimEnd())
                    {
                        yield return null;
                    }
                    yield return new UnityEngine.WaitForSeconds(info.waitTime);

                    GetComponent<TextAnim>().StartAnim(info.name, TextAnim.ETextAnimType.FADEOUT);
                    while (!GetComponent<TextAnim>().IsAnimEnd())
                    {
                        yield return null;
                    }
                    yield return new UnityEngine.WaitForSeconds(info.waitTime);

                    break;
            }
        }
    }

    void OnEnable()
    {
        // Each enable starts a fresh pass from the first row.
        StartCoroutine("startAnim");
    }

    void OnDestroy()
    {
        _textReader.Dispose();
    }

    override public bool ResourceLoad()
    {
        _textReader.Loading(string.Format("Csv/{0}", _CsvName) );

        return true;
    }

    override public bool IsEndLoad()
    {
        if (_textReader.IsEndLoad())
        {
            _textInfoList = _textReader.ToList();
            return true;
        }
        return false;
    }
}
