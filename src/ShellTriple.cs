/*
 * Sets up a shell with 1 HP and a name by side; enemy shells in hero mode gain 0.05 speed.
 */
using UnityEngine;

/// <summary>
/// 三向炮弹
/// </summary>
public class ShellTriple : Shell
{
    void Awake()
    {
        mMaxHP = 1;
        if (mSide == Define.Side.player)
        {
            mName = "Shell_Triple_Player";
        }
        else
        {
            mName = "Shell_Triple";
            if (Singleton<DataBattleMode>.Instance.GetBattleModeData().mode == Define.Mode.hero)
            {
                mSpeed += 0.05f;
            }
        }
    }
}
