/*
 * Handles one fish's capture. ComputeCatch rolls against the configured catch rate times the scene
 * rate, and on success starts Caught, which moves the fish under the manager's holder keeping its
 * world pose, swaps swimming for a struggle animation, removes it from FishManager, shows a score
 * tip after one second and destroys the fish once the struggle ends.
 */
using UnityEngine;
using System.Collections;

// 单条鱼的逻辑
public class Fish : MonoBehaviour
{
	static float delayEffectTime = 1.0f;

	public int id_;
	public GameObject struggle_;
	public GameObject normal_;
	
	bool isCaught_ = false;
	
	// 计算是否鱼要被抓了, true表示鱼被抓了
	public bool ComputeCatch(FishNet net)
	{
		// A caught fish answers true without rolling again, so Caught starts only once.
		if( isCaught_ == true )
		{
			return isCaught_;
		}

		float randomValue = Random.value;
		FishConfig fishConfig = FishManager.GetInstance().GetFishConfig(id_);
		// A catch rate of 0.5 in a scene rate of 0.4 gives 0.2, so Random.value below 0.2 catches.
		float probability = fishConfig.caughtRate_ * FishManager.GetInstance().GetSceneRate();
		if ( randomValue < probability )
		{
			isCaught_ = true;
			
			StartCoroutine( Caught() );
		}
		
		return isCaught_;
	}
	
	IEnumerator Caught()
	{
		Vector3 fishPos = this.transform.position;
		Vector3 fishScale = this.transform.lossyScale;
		Vector3 angles = this.transform.eulerAngles;

		// 换父节点
		this.transform.parent = FishManager.GetInstance().GetFishHolder();
		this.transform.position = fishPos;
		this.transform.localScale = fishScale;
		this.transform.eulerAngles = angles;
		
		// 播放挣扎的动画
		GameObject struggleObj = BJUtility.BuildPrefab( struggle_, this.transform );
		BJAnimController animController = struggleObj.GetComponent<BJAnimController>();

		// 移除游动动画
		iTween.Stop ( this.gameObject );

		// 删除鱼的游动模式
		GameObject.Destroy( normal_ );

		// FishManager内也要删除这条鱼
		FishManager.GetInstance().CaughtFish( this );

		// 延迟播放提示信息
		StartCoroutine( DelayPlayEffect() );

		// 播放动画
		animController.Start();
		while( animController.IsFinish()==false )
		{
			yield return 2;
		}
		
		// 删除自己
		GameObject.Destroy( this.gameObject );
	}
	
	IEnumerator DelayPlayEffect()
	{
		yield return new WaitForSeconds(delayEffectTime);

		GameObject fishTipEffectObj = BJUtility.BuildPrefab( FishManager.GetInstance().GetPreFishTipEffect(), null );
		//返回GameObject对应FishTipEffect
		FishTipEffect fishTipEffect = fishTipEffectObj.GetComponent<FishTipEffect>();
		FishConfig fishConfig = FishManager.GetInstance ().GetFishConfig (id_);
		//参数 得分  场景
		fishTipEffect.Init( fishConfig.score_, FishManager.GetInstance().GetSceneId() );
		// 位置
		fishTipEffectObj.transform.position = this.transform.position;
		Vector3 pos = fishTipEffectObj.transform.position;
		pos.y = -1.0f;
		fishTipEffectObj.transform.position = pos;
	}
	
	// 提供一个外部可访问的接口是否鱼被抓住了
	public bool IsCaught()
	{
		return isCaught_;
	}
}
