using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Login result box; it stays until the back key closes it.
/// </summary>
public class UITipBoxLoginSucceed : UIDialog
{
    public GameObject mSucceed;
    public GameObject mFail;
    public Text mText;

    /// <summary>
    /// An empty text keeps the text the box already shows.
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

    protected override void OnClose()
    {
        Close(true, null, true);
    }
}
