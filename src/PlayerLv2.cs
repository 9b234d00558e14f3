/*
 * Player tank that fires ShellLV2 shells, with its name and 3 HP set in Start.
 */
using UnityEngine;

public class PlayerLV2 : MyTank
{
    void Awake()
    {
        mShellName = "ShellLV2";
        mSide = Define.Side.player;
    }

    // Use this for initialization
    void Start()
    {
        mName = "PlayerLV2";
        mHP = 3;
    }
}
