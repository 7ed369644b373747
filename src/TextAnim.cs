/*
 * Animates a TextMeshPro string one character at a time. StartAnim records the target text and
 * mode and prepares the starting display. Update then calls the matching per-frame routine, which
 * advances one character every _ChangeTime seconds and sets isEnd after the last one, for callers
 * polling IsAnimEnd. RANDOM flickers random letters in each slot before fixing the real character,
 * while FADEIN and FADEOUT wrap every character in TMP colour tags and ramp the alpha of the
 * current one.
 */
using UnityEngine;
using TMPro;

[AddComponentMenu("DemoSystem/GUI/TextAnim")]
[RequireComponent(typeof(TextMeshProUGUI))]
public class TextAnim : SceneBehaviour
{
    public enum ETextAnimType
    {
        RANDOM,
        FADEIN,
        FADEOUT,
    }

    public float _ChangeTime = 1.0f;
    public float _changeScale = 0.01f;

    public bool _IsScale = false;

    float changeTime;
    string outputText = "";
    string dispText = "";

    int currentIndex;
    int outputTextLen;
    bool isEnd;

    ETextAnimType animType;
    private Color currentColor;

    void Update()
    {
        // While _IsScale is set, the scale grows by _changeScale every frame, so its rate follows
        // the frame rate; StartAnim resets it to one for RANDOM and FADEIN.
        if( _IsScale )
        {
            RectTransform rt = GetComponent<RectTransform>();
            rt.localScale = new Vector3(rt.localScale.x + _changeScale, rt.localScale.y + _changeScale, rt.localScale.z + _changeScale);
        }

        // animType defaults to RANDOM, but while dispText is still empty the random routine
        // returns at once, so nothing happens until StartAnim is called.
        if ( animType == ETextAnimType.RANDOM)
        {
            Update_RandomTextAnim();
        }
        if (animType == ETextAnimType.FADEIN || animType == ETextAnimType.FADEOUT)
        {
            Update_FadeTextAnim();
        }
    }

    public void StartAnim(string text, ETextAnimType type)
    {
        outputText = text;
        changeTime = _ChangeTime;

        animType = type;

        // This runs before dispText is cleared, so it shows the previous run's dispText. The
        // RANDOM and FADEIN branches replace it, while FADEOUT keeps it, and after a finished
        // FADEIN that is the whole string fully opaque.
        GetComponent<TextMeshProUGUI>().text = dispText;
        currentIndex = 0;
        outputTextLen = outputText.Length;
        isEnd = false;

        dispText = "";

        if (animType == ETextAnimType.RANDOM)
        {
            GetComponent<TextMeshProUGUI>().text = "";
            GetComponent<RectTransform>().localScale = Vector3.one;
            // Spaces hold each slot the random pass has not revealed yet.
            for (int i = 0; i < outputText.Length; i++)
            {
                dispText += " ";
            }
        }

        if (animType == ETextAnimType.FADEIN)
        {
            GetComponent<TextMeshProUGUI>().text = "";
            GetComponent<RectTransform>().localScale = Vector3.one;
            currentColor = GetComponent<TextMeshProUGUI>().color;
            currentColor.a = 0.0f;
            Color32 color32 = currentColor;
            for (int i = 0; i < outputText.Length - 1; i++)
            {
                // Each tag gives the colour as RRGGBBAA, each byte as two hex digits, so white at
                // alpha 0 becomes FFFFFF00.
                dispText += string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", color32.r, color32.g, color32.b, color32.a
                    ) + outputText[i].ToString() + "</color>";
            }
        }

        if (animType == ETextAnimType.FADEOUT)
        {
            currentColor = GetComponent<TextMeshProUGUI>().color;
            Color32 color32 = currentColor;
            // The fade-out starts at the last character and works back towards index 0.
            currentIndex = outputText.Length - 1;
            for (int i = 0; i < outputText.Length - 1; i++)
            {
                dispText += string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", color32.r, color32.g, color32.b, color32.a
                    ) + outputText[i].ToString() + "</color>";
            }
        }
    }

    public bool IsAnimEnd()
    {
        return isEnd;
    }

    void Update_RandomTextAnim()
    {
        // An empty target leaves dispText empty, so this returns every frame and isEnd never
        // becomes true.
        if (isEnd || dispText.Length <= 0)
        {
            return;
        }

        char[] changeChars = dispText.ToCharArray();
        // Random.Range on ints excludes the upper bound, so the offset runs from 0 to 31 and the
        // flicker character from 'A' up to the backtick; an offset of 3 gives 'D'.
        char randomChar = (char)Random.Range(0, 32);
        changeChars[currentIndex] = (char)('A' + randomChar);

        string changeText = new string(changeChars);
        GetComponent<TextMeshProUGUI>().text = changeText;

        changeTime -= Time.deltaTime;
        // When the slot's time runs out, the real character is fixed into dispText and the next
        // slot begins, so "HELLO" with _ChangeTime 1 takes about 5 seconds.
        if (changeTime <= 0.0f)
        {
            char[] dispChars = dispText.ToCharArray();
            dispChars[currentIndex] = outputText[currentIndex];
            dispText = new string(dispChars);
            changeTime = _ChangeTime;
            currentIndex++;

            if (currentIndex >= outputTextLen)
            {
                GetComponent<TextMeshProUGUI>().text = dispText;
                isEnd = true;
            }
        }
    }

    void Update_FadeTextAnim()
    {
        if (isEnd)
        {
            return;
        }
        changeTime -= Time.deltaTime;

        // At each step boundary, dispText is rebuilt from the current text colour and currentIndex
        // moves one character, forward for FADEIN and back for FADEOUT.
        if (changeTime <= 0.0f)
        {
            currentColor = GetComponent<TextMeshProUGUI>().color;
            Color32 color32 = currentColor;
            changeTime = _ChangeTime;

            if (animType == ETextAnimType.FADEIN)
            {
                dispText = "";
                for (int i = 0; i < outputText.Length; i++)
                {
                    // Characters up to the one just faded in keep the text colour's alpha, and
                    // later ones are written with alpha 0.
                    if (i <= currentIndex)
                    {
                        dispText += string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", color32.r, color32.g, color32.b, color32.a
                            ) + outputText[i].ToString() + "</color>";
                    }
                    else
                    {
                        dispText += string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", color32.r, color32.g, color32.b, 0
                            ) + outputText[i].ToString() + "</color>";
                    }
                }
                currentIndex++;
                // Finishing leaves dispText on screen with every character visible, and a
                // following FADEOUT picks that up through StartAnim.
                if (currentIndex >= outputTextLen)
                {
                    GetComponent<TextMeshProUGUI>().text = dispText;
                    isEnd = true;
                    return;
                }
            }
            else if (animType == ETextAnimType.FADEOUT)
            {
                currentIndex--;
                dispText = "";
                for (int i = 0; i < outputText.Length; i++)
                {
                    // Characters from the new currentIndex onward are written transparent and
                    // earlier ones at the text alpha. Once the index drops below 0, every
                    // character has faded and the text is cleared.
                    if (i >= currentIndex)
                    {
                        dispText += string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", color32.r, color32.g, color32.b, 0
                            ) + outputText[i].ToString() + "</color>";
                    }
                    else
                    {
                        dispText += string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", color32.r, color32.g, color32.b, color32.a
                            ) + outputText[i].ToString() + "</color>";
                    }
                }
                if (currentIndex < 0)
                {
                    GetComponent<TextMeshProUGUI>().text = "";
                    isEnd = true;
                    return;
                }
            }
        }

        // This runs every frame: between steps, the character at currentIndex ramps while finished
        // and waiting characters hold fixed alphas.
        currentColor = GetComponent<TextMeshProUGUI>().color;
        Color32 currentColor32 = currentColor;

        float rate = 0.0f;
        byte doneAlpha = 0;
        byte waitAlpha = 0;

        if (animType == ETextAnimType.FADEIN)
        {
            // rate is the fraction of the current step already elapsed. With _ChangeTime 1 and
            // 0.25 left it is 0.75, giving alpha 191 for FADEIN, while FADEOUT inverts it to 0.25
            // and alpha 63.
            rate = (_ChangeTime - changeTime) / _ChangeTime;
            doneAlpha = 255;
            waitAlpha = 0;
        }
        else if (animType == ETextAnimType.FADEOUT)
        {
            rate = 1.0f - (_ChangeTime - changeTime) / _ChangeTime;
            doneAlpha = 0;
            waitAlpha = 255;
        }

        byte alpha = (byte)Mathf.Lerp(0.0f, 255.0f, rate);

        string changeText = "";
        if (animType == ETextAnimType.FADEIN)
        {
            for (int j = 0; j < outputText.Length; j++)
            {
                if (j < currentIndex)
                {
                    changeText += string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", currentColor32.r, currentColor32.g, currentColor32.b, doneAlpha
                        ) + outputText[j].ToString() + "</color>";
                }
                else if (j == currentIndex)
                {
                    changeText += string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", currentColor32.r, currentColor32.g, currentColor32.b, alpha
                        ) + outputText[j].ToString() + "</color>";
                }
                else
                {
                    changeText += string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", currentColor32.r, currentColor32.g, currentColor32.b, waitAlpha
                        ) + outputText[j].ToString() + "</color>";
                }
            }
        }
        else if (animType == ETextAnimType.FADEOUT)
        {
            for (int j = 0; j < outputText.Length; j++)
            {
                if (j < currentIndex)
                {
                    // For FADEOUT, characters before currentIndex are still waiting and stay
                    // opaque, while those after it are done and transparent.
                    changeText += string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", currentColor32.r, currentColor32.g, currentColor32.b, waitAlpha
                        ) + outputText[j].ToString() + "</color>";
                }
                else if (j == currentIndex)
                {
                    changeText += string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", currentColor32.r, currentColor32.g, currentColor32.b, alpha
                        ) + outputText[j].ToString() + "</color>";
                }
                else
                {
                    changeText += string.Format("<color=#{0:X2}{1:X2}{2:X2}{3:X2}>", currentColor32.r, currentColor32.g, currentColor32.b, doneAlpha
                        ) + outputText[j].ToString() + "</color>";
                }
            }

        }

        GetComponent<TextMeshProUGUI>().text = changeText;
    }
}
