/*
 * Drives one guild-point tile on a map. Create adds a copy of the prefab under a parent, gets its
 * controller and binds it to a point id and config, leaving the tile hidden. RefreshPoint shows
 * the tile, updates the config from JSON, and turns on one of three panels: locked, monster or
 * unlocked. It then hides the tile again based on the state of earlier points in the chain. Clicks
 * open a panel or show a tip, depending on the same config. Protected points count down through a
 * shared timer, and when the countdown ends the status is worked out again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using SystemDelegate;
using Base;

namespace Base
{
public class GuildPointItemController {
	private LSharpBehavior mBehavior;
	protected  VoidDelegate mRefreshCountCall;
	/// <summary>
	/// Filled in by Init, not the constructor, so it is only valid after Create has finished.
	/// </summary>
	private int mPointId;
	private bool mIsMine;
	private bool mIsSameGuild;

	private GameObject mLockStatus;
	private GameObject mMonsterStatus;
	private GameObject mUnLockedStatus;

	private GameObject mLockStatusOfVip;
	private GameObject mLockStatusOfGuild;
	private GameObject mMonsterParent;
	private GameObject mUnLockedStatusOfNormal;
	private GameObject mUnLockedStatusOfInvade;
	private GameObject mProtectEffect;
	
	private UILabel mLockVipLevel;
	private UILabel mLockVipMessage;
	private UILabel mLockGuildLevel;
	private UILabel mLockGuildMessage;
	private UISprite mGuildFlag;
	private UISlider mResourcePrograss;
	private UISprite mResourceProgressForeground;
	private GameObject mResourcePrograssFull;

	private UILabel mProtectLab;

	private GuildPointInfoConfig mGuildPointConfig;

	/// <summary>
	/// Seconds of protection left; the timer lowers it by one each time it fires.
	/// </summary>
	private float mProtectTime;
	private Timer mTimer;
	
	/// <summary>
	/// Passed to the monster panel, while mRefreshCountCall goes to the look panel.
	/// </summary>
	public  VoidDelegate del_;

	public GuildPointItemController (LSharpBehavior behavior)
	{
		mBehavior = behavior;
		InitModel();
	}

	public static GuildPointItemController Create(int id,GameObject parent,GameObject item, VoidDelegate call)
	{
		GameObject go = NGUITools.AddChild(parent,item);
		GuildPointItemController ctrl = BaseBehavior.GetControllerObj<GuildPointItemController>(go);
		// Init runs after the controller is built, so InitModel's control lookups have already
		// finished when the config is bound.
		ctrl.Init(id,go,call);

		return ctrl;
	}

	private void InitModel()
	{
		mLockStatus = mBehavior.GetCtrl ("lock_status");
		mMonsterStatus = mBehavior.GetCtrl ("has_monster_status");
		mUnLockedStatus = mBehavior.GetCtrl ("unlocked_status");

		mLockStatusOfVip = mBehavior.GetCtrl ("lock_status_vip");
		mLockStatusOfGuild = mBehavior.GetCtrl ("lock_status_guild");
		mMonsterParent = mBehavior.GetCtrl ("monster_mondel_obj");
		mUnLockedStatusOfNormal = mBehavior.GetCtrl ("normal_status");
		mUnLockedStatusOfInvade = mBehavior.GetCtrl ("invade_status");
		mProtectEffect = mBehavior.GetCtrl ("gonghuijudian_baohu_effect");
		
		mLockVipLevel = mBehavior.GetLabel ("lock_vip_level");
		mLockVipMessage = mBehavior.GetLabel ("lock_vip_message");
		mLockGuildLevel = mBehavior.GetLabel ("lock_guild_level");
		mLockGuildMessage = mBehavior.GetLabel ("lock_guild_message");
		mGuildFlag = mBehavior.GetSprite ("guild_flag");
		mResourcePrograss = mBehavior.GetSlider ("resource_progress");

		mResourceProgressForeground = mBehavior.GetSprite("jindu_spr");

		mResourcePrograssFull = mBehavior.GetCtrl ("resource_progress_full");

		mProtectLab = mBehavior.GetLabel ("normal_protect_lab");
		
		UIEventListener.Get (mBehavior.gameObject).onClick = OnClickPoint;
	}

	private void Init(int id,GameObject item,VoidDelegate call)
	{
		mPointId = id;
		mGuildPointConfig = GuildManager.GetInstance().GetGuildPointInfo(id);
		mRefreshCountCall = call;
		
		// Stays hidden until the first RefreshPoint call.
		mBehavior.gameObject.SetActive (false);
	}

	public void RefreshPoint(JsonValue json)
	{
		mBehavior.gameObject.SetActive (true);
		mGuildPointConfig.RefreshPointConfig (json);
		SetPointStatus ();

		// Point 1 has no predecessor check, so it is always shown once refreshed.
		if (mPointId == 1) {
			return;
		}

		// A point is hidden if its predecessor is still locked. It is also hidden if both its
		// predecessor and that point's own predecessor hold monsters, unless the predecessor is
		// point 1. For example, point 3 with locked point 2 is hidden; point 3 with monster points
		// 2 and 1 stays visible.
		int preId = GuildManager.GetInstance().GetGuildPointInfo(mPointId).GetPreId();
		if(!GuildManager.GetInstance().GetGuildPointInfo(preId).IsUnClocked()){
			mBehavior.gameObject.SetActive(false);
			return;
		}
		if(GuildManager.GetInstance().GetGuildPointInfo(preId).IsMonster()){
			if(preId == 1){
				return;
			}
			int prepreId = GuildManager.GetInstance().GetGuildPointInfo(preId).GetPreId();
			if(GuildManager.GetInstance().GetGuildPointInfo(prepreId).IsMonster()){
				mBehavior.gameObject.SetActive(false);
			}
		}

	}

	public void SetFlag(int flagId)
	{
		mGuildFlag.spriteName = flagId.ToString ();
	}

	private void SetClockedStatus()
	{
		mLockStatus.SetActive (true);
		mMonsterStatus.SetActive (false);
		mUnLockedStatus.SetActive (false);
		// VIP points and guild points show the same lock level, formatted into different localized
		// texts.
		if (mGuildPointConfig.IsVipPoint ()) {
			mLockStatusOfVip.SetActive(true);
			mLockStatusOfGuild.SetActive(false);
			mLockVipLevel.text = string.Format(LanguageManager.GetInstance().GetText("vip_level_intro"),mGuildPointConfig.GetLockLevel());
			mLockVipMessage.text = LanguageManager.GetInstance().GetText("guild_point_immediately_open_lab");
		} else {
			mLockStatusOfGuild.SetActive(true);
			mLockStatusOfVip.SetActive(false);
			mLockGuildLevel.text = string.Format(LanguageManager.GetInstance().GetText("guild_point_level_limit_lab"),mGuildPointConfig.GetLockLevel());
			mLockGuildMessage.text = LanguageManager.GetInstance().GetText("guild_point_unclock_lab");
		}
	}

	private void SetPointStatus()
	{
		// The checks run in order: locked first, then monster, then unlocked. The monster branch
		// only runs for unlocked points.
		if (!mGuildPointConfig.IsUnClocked ()) {
			SetClockedStatus ();
		} else if (mGuildPointConfig.IsMonster ()) {
			mMonsterStatus.SetActive (true);
			mLockStatus.SetActive (false);
			mUnLockedStatus.SetActive (false);
			// Removes any earlier model first, so repeated refreshes do not stack monsters under
			// the same parent.
			BJUtility.PurgeChildren(mMonsterParent,false,false);
			mBehavior.StartCoroutine(LoadMonsterModel(mGuildPointConfig.GetMonsterId()));
		} else {
			mUnLockedStatus.SetActive (true);
			mMonsterStatus.SetActive (false);
			mLockStatus.SetActive (false);
			
			// A progress of 1 or more replaces the slider with the full marker. Lower values go on
			// the slider.
			if (mGuildPointConfig.GetResourseProgress() >= 1f) {
				mResourcePrograssFull.SetActive(true);
				mResourcePrograss.gameObject.SetActive(false);
			} else {
				mResourcePrograssFull.SetActive(false);
				mResourcePrograss.gameObject.SetActive(true);
				mResourcePrograss.value = mGuildPointConfig.GetResourseProgress ();
			}
			if (mGuildPointConfig.IsInvade()) {
				mUnLockedStatusOfInvade.SetActive(true);
				mUnLockedStatusOfNormal.SetActive(false);
				
				
			} else {
				mUnLockedStatusOfNormal.SetActive(true);
				mUnLockedStatusOfInvade.SetActive(false);
			}
			
			if (mGuildPointConfig.IsProtect()) {
				mProtectEffect.SetActive(true);
				SetProtectTime(mGuildPointConfig.GetProtectTime());
			} else {
				mProtectEffect.SetActive(false);
				// mTimer is null until the point has been protected once, so it is checked before
				// stopping.
				if(mTimer != null){
					mTimer.StopTimer();
				}
				mProtectTime = 0;
				mProtectLab.text = string.Empty;
			}
		}
	}

	public void SetDel(VoidDelegate refreshPanel)
	{
		del_ = refreshPanel;
	}

	IEnumerator LoadMonsterModel(int id)
	{
		yield return GameManager.GetInstance().StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(id,mMonsterParent,(chGo)=>{
			CharactorFactory.GetInstance().AdaptToUIShow(chGo,false);
			UnityEngine.Object.Destroy(chGo.GetComponent<Collider>());
			// Only monsters of another guild are restyled after loading.
			if(!mGuildPointConfig.IsSameGuild()){
				FinishLoadingDragon(chGo);
			}
		}));
	}

	/// <summary>
	/// The checks run in order: locked points show a tip; monsters of another guild show a tip;
	/// other monsters open the monster panel. Points that are protected and belong to another guild
	/// show a tip, and all other points open the look panel.
	/// </summary>
	private void OnClickPoint(GameObject go)
	{
		if(!mGuildPointConfig.IsUnClocked()){
			WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_is_clock_tip"),true);
			return;
		}
		if (mGuildPointConfig.IsMonster ()) {
			if(!mGuildPointConfig.IsSameGuild()){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_is_other_guild_tip"),true);
				return;
			}
			GuildPointMonsterPanelController.Create(mGuildPointConfig,null,del_);
		} else {
			if(mGuildPointConfig.IsProtect() && !mGuildPointConfig.IsSameGuild()){
				WeakTipController.Create(LanguageManager.GetInstance().GetText("guild_point_is_protected_tip"),true);
				return;
			}
			GuildPointLookPanelController.Create(mGuildPointConfig,mRefreshCountCall,this);
		}
	}
	
	public GuildPointInfoConfig GetGuildPointConfig()
	{
		return mGuildPointConfig;
	}

	private void SetProtectTime( float time)
	{
		mProtectTime = time;
		// A timer is created on the first call and reused after that. It is stopped and restarted
		// so the countdown begins fresh from the new time.
		if (mTimer == null) {
			mTimer = Timer.Create (mBehavior.gameObject, RefreshProtectTime);
		}
		mTimer.StopTimer ();
		mTimer.StartTimer ();
	}
	
	private void RefreshProtectTime( float time)
	{
		// If the count goes below zero, the timer stops, the label clears, and SetPointStatus
		// works out the display again from the config.
		mProtectTime--;
		if (mProtectTime < 0) {
			mTimer.StopTimer ();
			mProtectTime = 0;
			mProtectLab.text = string.Empty;
			SetPointStatus();
			return;
		}
		// The remaining seconds are formatted as a time of day. For example, 3724 becomes
		// "01:02:04". Values of a day or more show only the hours past the whole day: 90000 shows
		// "01:00:00".
		System.DateTime dt = new System.DateTime(0);
		dt = dt.AddSeconds (mProtectTime);
		mProtectLab.text = string.Format (dt.ToString ("HH:mm:ss"), new object[] { });
	}

	/// <summary>
	/// Swaps materials that use either named shader for the loaded material, but only if that
	/// material loaded. It also hides the "Bip001" child if one exists, then starts CloseAnimator.
	/// </summary>
	private void FinishLoadingDragon(GameObject go)
	{
		Shader unlitShader = Shader.Find("player/player in battle");
		Material unlitMat = AssetBundleLoad.Instance.LoadObject<Material>("gary_mat_test",".mat");
		if(unlitMat != null)
		{
			MaterialReplaceByShader.CreateMatToReplaced(go,unlitShader,unlitMat);
		}
		
		unlitShader = Shader.Find("Galrotra/Rim_Light");
		if(unlitMat != null)
		{
			MaterialReplaceByShader.CreateMatToReplaced(go,unlitShader,unlitMat);
		}
		
		Transform transWeapen = go.transform.Find("Bip001");
		if(transWeapen != null)
		{
			transWeapen.gameObject.SetActive(false);
		}
		mBehavior.StartCoroutine(CloseAnimator(go));
	}
	
	/// <summary>
	/// Turns off every child object that has a particle system, then waits three frames before
	/// ending. A null object ends at once.
	/// </summary>
	IEnumerator CloseAnimator(GameObject go)
	{
		if(go == null)
		{
			yield break;
		}
		ParticleSystem[] particleSystems = go.GetComponentsInChildren<ParticleSystem>() ;
		foreach(ParticleSystem particleSystem in particleSystems)
		{
			particleSystem.gameObject.SetActive(false);
		}

		yield return 1;
		yield return 1;
		yield return 1;
	}
	
}
}
