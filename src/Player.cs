using UnityEngine;

public class Player : MyTank
{
    /// <summary>
    /// Sets the player shell, side, name and starting HP of 3.
    /// </summary>
    void Awake()
    {
        mShellName = "Shell_Normal_Player";
        mSide = Define.Side.player;
        mName = "Player";

        mHP = 3;
    }
}
