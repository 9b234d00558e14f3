using UnityEngine;

public class ParticleAutoDestruction : MonoBehaviour {

	//子粒子系统数组
	private ParticleSystem[] particleSystems;
	// Use this for initialization
	void Start () 
	{
		//获得子对象的所有粒子系统
		particleSystems = GetComponentsInChildren<ParticleSystem> ();
	}
	
	// Update is called once per frame
	void Update () 
	{
		//粒子系统是否已经播放完的标志
		bool isAllPlayFinish = true;
		// Start fills the array, so no frame checks before it runs.
		if(particleSystems != null)
		{
			foreach(ParticleSystem ps in particleSystems)
			{
				//粒子是否播放完
				if(ps.isStopped == false)
				{
					isAllPlayFinish = false;
				}
			}
			// The object is destroyed only once every child system has stopped.
			if(isAllPlayFinish == true)
			{
				//销毁游戏对象
				Destroy(gameObject);
			}
		}
	}
}
