using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Floating result tip; it closes itself about a second after it is shown.
/// </summary>
public class UITipFloatSucceed : UIDialog
{
    public GameObject mSucceed;
    public GameObject mFail;
    public Text mText;

    private int showCount;

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(AutoClose(++showCount));
    }

    /// <summary>
    /// Only the latest Show closes the tip, so a second tip gets its own second.
    /// </summary>
    IEnumerator AutoClose(int count)
    {
        yield return new WaitForSeconds(1f);
        if (count == showCount)
        {
            Close(true, null, true);
        }
    }

    /// <summary>
    /// An empty text keeps the text the tip already shows.
    /// </summary>
    public void SetContent(bool success, string text)
    {
        mSucceed.SetActive(success);
        mFail.SetActive(!success);
        if (!string.IsNullOrEmpty(text))
        {
            mText.text = text;
        }
    }
}
