/*
 * On Awake, fills in the EnemyLV2 tank's shell name, side, name and Inspector HP, with 2 more HP
 * in hero mode.
 */
using UnityEngine;

public class EnemyLV2 : EnemyTank {

    public GameObject Shell;
    public int HP;

    void Awake()
    {
        this.mShellName = this.Shell.name;
        this.mSide = Define.Side.enemy;
        this.mName = "EnemyLV2";
        this.mHP = HP;

        if(Singleton<DataBattleMode>.Instance.GetBattleModeData().mode == Define.Mode.hero){
            this.mHP += 2;
        }
    }
}
