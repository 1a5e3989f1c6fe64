using System;
using UnityEngine;

//子弹
public class TBDBattleBullet : MonoBehaviour
{
	protected bool isFinish_ = false;

	protected TBDViewAgent target_;
	public Vector3 targetOffset;
	public float maxTime_ = 3;
	public float offsetTime = 0;

	public GameObject preExplosion;
	public float delayTime = -0.1f;
	public GameObject ball;

	public bool isLine = true;
	public Vector3 ctrlOnePointOffSet;
	public Vector3 ctrlTwoPointOffSet;

	protected Vector3 startPos;
	protected Vector3 endPos;
	protected float moveTime = 0;
	private float speed_;

	protected Bezier mBezier;

	public bool isUseSelfAnim = false;

	/******************************************
	 * 初始化飞行容器
	 * **************************************/
	public static TBDBattleBullet Create(GameObject shotPointObj, Vector3 offset, float shotTime, TBDViewAgent target, GameObject preBullet)
	{
		// The prefab must carry TBDBattleBullet. EffectDelayActive hides its children until the
		// frame after Init has placed the bullet.
		GameObject bulletObj = UnityEngine.Object.Instantiate(preBullet);
		TBDBattleBullet battleBullet = bulletObj.GetComponent<TBDBattleBullet>();
		bulletObj.AddComponent<EffectDelayActive>();

		//初始化
		battleBullet.Init(shotPointObj, offset, shotTime, target);
		return battleBullet;
	}

	public static TBDBattleBullet Create(GameObject shotPointObj, Vector3 offset, float shotTime, Vector3 targetPoint, GameObject preBullet)
	{
		GameObject bulletObj = UnityEngine.Object.Instantiate(preBullet);
		TBDBattleBullet battleBullet = bulletObj.GetComponent<TBDBattleBullet>();
		bulletObj.AddComponent<EffectDelayActive>();
		//初始化
		battleBullet.Init(shotPointObj, offset, shotTime, targetPoint);
		return battleBullet;
	}

	/*****************************************
	 * 初始化飞行前向量，父容器，位置等
	 * ***************************************/	
	protected void Init(GameObject shotPointObj, Vector3 offset, float shotTime, TBDViewAgent target)
	{
		target_ = target;
		
		NGUITools.SetLayer(gameObject, shotPointObj.layer);
		Init(shotPointObj, offset, shotTime, target_.GetModel().GetShotPoint() + targetOffset);
	}

	protected void Init(GameObject shotPointObj, Vector3 offset, float shotTime, Vector3 inEndPos)
	{
	
		// A shot point turned more than 10 degrees in y counts as facing the other way, so the z
		// of targetOffset is mirrored.
		if(shotPointObj.transform.localEulerAngles.y > 10)
		{
			this.targetOffset.z = -this.targetOffset.z;
		}
		
		endPos = target_ != null ? target_.GetModel().GetShotPoint() + targetOffset : inEndPos;
		this.transform.position = shotPointObj.transform.position + offset;
		// Parenting lets the offset be added again along the shot point's own axes. startPos is
		// the result of both additions.
		this.transform.parent = shotPointObj.transform;		
		this.transform.localPosition = this.transform.localPosition + offset;
		
		startPos = transform.position;
		
		// Detached so the bullet no longer follows the shot point. The position is put back to
		// startPos after unparenting.
		this.transform.parent = null;
		this.transform.position = startPos;
		
		this.transform.forward = endPos - startPos;
		
		//speed_m/s   distance_m    time_s = distance_m / speed_m/s
		speed_ = Vector3.Distance(endPos, startPos) / shotTime;
		// Example: 6 m over a shotTime of 2 s gives a speed_ of 3 m/s. With offsetTime 0.5, a
		// straight bullet flies 1.5 m past the end point unless a trigger hit ends it first.
		this.maxTime_ = shotTime + offsetTime;
		
		if (isUseSelfAnim)
		{
			// Straight-line movement stops; only the lifetime still counts down.
			this.speed_ = 0f;
		}

		if(!isLine)
		{
			// The curve's control points are offsets from the start and end points.
			mBezier = new Bezier(startPos, startPos + ctrlOnePointOffSet, 
			                     endPos + ctrlTwoPointOffSet, endPos);
		}
	}

	void Awake()
	{
	}

	void OnDestroy()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// Movement stops once isFinish_ is set, whether by timeout or by a trigger hit.
		if(!isFinish_)
		{
			if(isLine)
			{
				transform.position = transform.position + transform.forward * speed_ * Time.deltaTime;
				
				maxTime_ -= Time.deltaTime;
				
				if (maxTime_ < 0.0f)
				{
					isFinish_ = true;
					Explode();
				}
			}
			else
			{
				moveTime += Time.deltaTime;
				// The curve parameter runs 0..1 over maxTime_; 0.3 s into a 1.5 s flight samples
				// the curve at 0.2.
				transform.position = mBezier.GetPointAtTime(moveTime / maxTime_, true);
				
				if(moveTime > maxTime_)
				{
					isFinish_ = true;
					Explode();
				}
			}
		}
	}

	public void OnTriggerEnter(Collider collision)
	{
		//飞行到目标，爆炸停止飞行
		if(target_ != null && collision.gameObject == target_.GetPlayerObj())
		{
			// Hitting the target's player object ends the flight early. Point-targeted bullets
			// have no target_ and end only by time.
			isFinish_ = true;
			Explode();
		}
	}

	/**********************************
	 * 播放爆炸结束后销毁
	 * ******************************/
	protected System.Collections.IEnumerator TriggerExplode()
	{
		if(this.delayTime > 0.0f)
		{
			yield return new WaitForSeconds(this.delayTime);
		}
		// The explosion spawns at endPos rather than at the bullet's position, and the bullet is
		// destroyed right after. The default delayTime is negative, so there is no wait.
		GameObject explosion = UnityEngine.Object.Instantiate(preExplosion);
		explosion.transform.position = endPos;
		
		UnityEngine.Object.Destroy(this.gameObject);
		yield return 0;
	}
	
	private void Explode()
	{	
		StartCoroutine(TriggerExplode());
	}

	public bool IsFinish()
	{
		return isFinish_;
	}
}	
