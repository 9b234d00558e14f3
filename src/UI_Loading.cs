using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading screen shown over every other dialog while a scene is loaded.
/// </summary>
public class UI_Loading : UIDialog
{
    public Slider slider;

    public void SetSlider(float value)
    {
        slider.value = value;
    }

    public void DoGoToScence(string name)
    {
        SceneManager.LoadScene(name);
    }
}
