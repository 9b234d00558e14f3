using UnityEngine;
using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void MenuStarts()
    {
        EngineHost.LoadScene("MenuSence");
        EngineHost.Run(1);
        Assert.True(CtrlMenuUIController.uiMainMenu.gameObject.activeSelf);
    }
}
