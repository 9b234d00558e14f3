/*
 * Plain holder for four on/off preferences: background audio, effect audio, game pad on the left
 * and vibration, all filled by the constructor.
 */
using UnityEngine;

public class Setting
{
    public bool BGAudio;
    public bool ParticalAudio;
    public bool GamePadInLeft;
    public bool Vibrate;

    public Setting(bool bgAudio, bool particalAudio, bool gamePadInLeft, bool vibrate)
    {
        BGAudio = bgAudio;
        ParticalAudio = particalAudio;
        GamePadInLeft = gamePadInLeft;
        Vibrate = vibrate;
    }
}
