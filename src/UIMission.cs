/*
 * Shows one level button in a level-select list. The prefab is picked by the current battle mode
 * (normal, hero or survival), and the button's locked, unplayed or completed state is drawn from
 * the Level data for that mode. Create instantiates and parents the prefab, calls Init, then
 * stores the click callback, which OnClick passes this component and its level to. Each mode reads
 * its own unlock flag, best-score field and star-count field. In each of the three modes, level
 * "1" gets its unlock flag set on display, so it is shown as open.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIMission : MonoBehaviour
{
    public Text uiLevelNumber;
    public GameObject uiUndone;
    public GameObject uiComplete;
    public GameObject uiNotOpen;
    public GameObject uiPressLight;

    public List<GameObject> uiStars;
    public List<GameObject> uiEmptyStars;

    private Level level;
    private String levelName = string.Empty;
    /// <summary>
    /// Assigned only in Create, after Init has run.
    /// </summary>
    private Callback<UIMission, Level> callback;

    /// <summary>
    /// OnClick does nothing while this is 0; it starts at 1 and nothing here changes it.
    /// </summary>
    public int costVit = 1;
    public static UIMission Create(Transform parent, Level level, Callback<UIMission, Level> callback)
    {
		BattleMode battleMode = Singleton<DataBattleMode>.Instance.GetBattleModeData ();

		GameObject obj = null;
		if (battleMode.mode == Define.Mode.normal) 
		{
			obj = GameObject.Instantiate (Resources.Load("Prefabs/UIMission")) as GameObject;
		} 
		else if (battleMode.mode == Define.Mode.hero) 
		{
			obj = GameObject.Instantiate (Resources.Load("Prefabs/UIMission_Hero")) as GameObject;
		} 
		else if (battleMode.mode == Define.Mode.survival) 
		{
			obj = GameObject.Instantiate (Resources.Load("Prefabs/UIMission_Survival")) as GameObject;
		}


        obj.transform.SetParent(parent);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localScale = Vector3.one;

        UIMission helper = obj.GetComponent<UIMission>();
        helper.Init(level);
        helper.callback = callback;
        return helper;
    }

    public void MissionDestroyItself()
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// 初始化关卡显示
    /// </summary>
    private void Init(Level level)
    {
        this.level = level;
        uiLevelNumber.text = level.ID;
        UIMissionStatus(level);
    }

    /// <summary>
    /// 控制关卡底板状态
    /// </summary>
    /// <param name="level"></param>
    public void UIMissionStatus(Level level)
    {
		BattleMode battleMode = Singleton<DataBattleMode>.Instance.GetBattleModeData ();

		if (battleMode.mode == Define.Mode.normal) 
		{
			// This writes into the Level object passed in, so the unlock of level "1" is kept in
			// that data, not only in this view.
			if (level.ID.Equals ("1") && !level.NormalUnLock) 
			{
				level.NormalUnLock = true;
			}

			// Locked: the lock overlay and the undone base show, and SetOnClickFalse disables the
			// press highlight image; stars are left as the prefab has them.
			if (!level.NormalUnLock) 
			{
				uiNotOpen.SetActive (true);
				uiUndone.SetActive (true);
				uiComplete.SetActive (false);
				SetOnClickFalse ();

			} 
			else 
			{
				// A best score of 0 counts as never completed, so the level shows as open but
				// undone, with the three empty-star slots turned on when the list has any.
				if (level.maxScore == 0) 
				{
					uiNotOpen.SetActive (false);
					uiUndone.SetActive (true);
					uiComplete.SetActive (false);
					if (uiEmptyStars.Count != 0)
					{
						for (int i = 0; i < 3; i++) 
						{
							uiEmptyStars [i].SetActive (true);
						}
					}
				} 
				else 
				{
					uiNotOpen.SetActive (false);
					uiUndone.SetActive (false);
					uiComplete.SetActive (true);

					// Stars are lit from index 0 up to maxRank, e.g. a maxRank of 2 activates
					// uiStars[0] and uiStars[1]; the empty-star slots are turned on as well.
					int rank = level.maxRank;
					for (int i = 0; i < rank;i++)
					{
						uiStars [i].SetActive (true);
					}

					if (uiEmptyStars.Count != 0)
					{
						for (int i = 0; i < 3; i++) 
						{
							uiEmptyStars [i].SetActive (true);
						}
					}
				}
			}
		} 
		else if (battleMode.mode == Define.Mode.hero) 
		{
			if (level.ID.Equals ("1") && !level.HeroUnLock) 
			{
				level.HeroUnLock = true;
			}

			if (!level.HeroUnLock) 
			{
				uiNotOpen.SetActive (true);
				uiUndone.SetActive (true);
				uiComplete.SetActive (false);
				SetOnClickFalse ();

			} 
			else 
			{
				if (level.maxHeroScore == 0) 
				{
					uiNotOpen.SetActive (false);
					uiUndone.SetActive (true);
					uiComplete.SetActive (false);
					if (uiEmptyStars.Count != 0)
					{
						for (int i = 0; i < 3; i++) 
						{
							uiEmptyStars [i].SetActive (true);
						}
					}
				}
				else 
				{
					uiNotOpen.SetActive (false);
					uiUndone.SetActive (false);
					uiComplete.SetActive (true);

					// Hero mode follows the same steps as normal mode but reads HeroUnLock,
					// maxHeroScore and maxHeroRank.
					int rank = level.maxHeroRank;
					for (int i = 0; i < rank;i++)
					{
						uiStars [i].SetActive (true);
					}

					if (uiEmptyStars.Count != 0)
					{
						for (int i = 0; i < 3; i++) 
						{
							uiEmptyStars [i].SetActive (true);
						}
					}
				}
			}
		} 
		else if (battleMode.mode == Define.Mode.survival) 
		{
			if (level.ID.Equals ("1") && !level.SurvivalUnLock) 
			{
				level.SurvivalUnLock = true;
			}

			if (!level.SurvivalUnLock) 
			{
				uiNotOpen.SetActive (true);
				uiUndone.SetActive (true);
				uiComplete.SetActive (false);
				SetOnClickFalse ();

			} 
			else 
			{
				if (level.maxSurvivalScore == 0) 
				{
					uiNotOpen.SetActive (false);
					uiUndone.SetActive (true);
					uiComplete.SetActive (false);
					if (uiEmptyStars.Count != 0)
					{
						for (int i = 0; i < 3; i++) 
						{
							uiEmptyStars [i].SetActive (true);
						}
					}
				}
				else 
				{
					uiNotOpen.SetActive (false);
					uiUndone.SetActive (false);
					uiComplete.SetActive (true);

					// Survival mode takes its star count from maxRemainHP, so the remaining HP
					// value sets how many stars light up.
					int rank = level.maxRemainHP;
					for (int i = 0; i < rank;i++)
					{
						uiStars [i].SetActive (true);
					}

					if (uiEmptyStars.Count != 0)
					{
						for (int i = 0; i < 3; i++) 
						{
							uiEmptyStars [i].SetActive (true);
						}
					}
				}
			}
		}
    }

    public void SetOnClickFalse()
    {
        uiPressLight.GetComponent<Image>().enabled = false;
    }

    /// <summary>
    /// Only costVit is checked here; the lock state is not tested before the callback is invoked.
    /// </summary>
    public void OnClick()
    {
        if(costVit == 0 )
        {
            return;
        }

        if (callback != null)
        {
            callback(this, level);
        }
    }
}
