/*
 * Player tank that fires ShellLV3 shells, with its name and 3 HP set in Start.
 */
using UnityEngine;

public class PlayerLv3 : MyTank
{
    void Awake()
    {
        mShellName = "ShellLV3";
        mSide = Define.Side.player;
    }

    // Use this for initialization
    void Start()
    {
        mName = "PlayerLV3";
        mHP = 3;
    }
}
