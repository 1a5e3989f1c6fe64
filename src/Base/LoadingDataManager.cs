/*
 * A lazily built singleton that reads two JSON configs: GameConfigLoading rows go into mDesDic
 * keyed by id, and the GameConfigBattleScene root array is kept for scene lookups. GetLoadingValu
 * returns either a random tip key or a loading image name. The image choice mixes special images
 * with random config images, weighted by the player's account age and VIP score.
 * GetBattleSceneName scans the battle scene rows for a matching type and index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Base
{
	public class LoadingDataManager
	{
		public const string LOADING_DES_PREFIX_CONFIG_NAME="GameConfigLoading";
		public const string LOADING_BATTLE_SCENE = "GameConfigBattleScene";
		
		public static LoadingDataManager GetInstance()
		{
			if (sInstance==null) 
			{
				sInstance=new LoadingDataManager();
				// Init runs only on the first GetInstance; Clear empties the dictionary but keeps
				// sInstance, so later GetInstance calls do not reload it.
				sInstance.Init();
			}
			
			return sInstance;
		}
		public LoadingDataManager()
		{
			
		}
		public void Clear()
		{
			mDesDic.Clear();
		}
		public void Init()
		{
			string filePath = LOADING_DES_PREFIX_CONFIG_NAME;
			JsonValue json = BJUtility.LoadJsonConfig(filePath);
			json = json.Get("root");
			int length=json.GetLength();
			for (int index = 0; index < length; index++) 
			{
				JsonValue childJson = json.Get(index);
				LoadingConfig item=new LoadingConfig(childJson);
				// A repeated id overwrites the earlier row.
				mDesDic[item.GetId()]=item;
			}

			// 这段代码来自LoadBasePanelController, 作用是打开加载界面的时候，随机瞄加载界面里的
			filePath = LOADING_BATTLE_SCENE;
			battleSceneJson = BJUtility.LoadJsonConfig(filePath); 
			battleSceneJson = battleSceneJson.Get("root");
		}

		// 返回提示还是图片的随机字符串
		public string GetLoadingValu(bool isGetTip)
		{
			int num=mDesDic.Count;
			// Integer Random.Range excludes the upper bound, so 5 rows give a key from 1 to 5.
			// Lookups expect ids 1 to count, and an empty dictionary still asks for key 1, which
			// throws KeyNotFoundException.
			int index=num>1 ? UnityEngine.Random.Range(1,num+1) : 1;
			if(isGetTip)
				return mDesDic[index].GetKey();
			else
				return GetLoadingImage();
		}
		// 得到随机一个加载图片, 从加载表中得到,并且剔除特殊的
		private string GetNormalLoadingImage()
		{
			int num=mDesDic.Count;
			int index=num>1 ? UnityEngine.Random.Range(1,num+1) : 1;
			return mDesDic[index].GetImage();
		}
		private string GetLoadingImage()
		{
			long currentTime = GameManager.GetInstance().GetCurrentTime();
			// Account age is the current time minus the player's creation time, compared against
			// the tier thresholds below.
			long infoTime = currentTime - PlayerInfo.GetInstance().GetCreateTime() ;
			int randnum = 0;
			//小于1天
			if(infoTime < 86400) {
				// With no VipManager or a positive VIP score, Range(1,3) yields 1 or 2: half the
				// time the tier image, half a config image. Otherwise Range(1,5) yields 1 to 4: a
				// quarter each for the tier image and l_loading_new1, half for a config image.
				if(VipManager.GetInstance() == null || VipManager.GetInstance().GetVipScore() > 0) {
					randnum = UnityEngine.Random.Range(1,3);
					if(randnum == 1) {
						return "l_loading_new2";
					}
					else if(randnum == 2) {
						return GetNormalLoadingImage();
					}
				}
				else {
					randnum = UnityEngine.Random.Range(1,5);
					if(randnum == 1) {
						return "l_loading_new2";
					}
					else if(randnum == 2) {
						return "l_loading_new1";
					}
					else if(randnum == 3 || randnum == 4) {
						return GetNormalLoadingImage();
					}			
				}
			}
			//1-2天
			else if(infoTime < 172800) {
				if(VipManager.GetInstance() == null || VipManager.GetInstance().GetVipScore() > 0) {
					randnum = UnityEngine.Random.Range(1,3);
					if(randnum == 1) {
						return "l_loading_new3";
					}
					else if(randnum == 2) {
						return GetNormalLoadingImage();
					}
				}
				else {
					randnum = UnityEngine.Random.Range(1,5);
					if(randnum == 1) {
						return "l_loading_new3";
					}
					else if(randnum == 2) {
						return "l_loading_new1";
					}
					else if(randnum == 3 || randnum == 4) {
						return GetNormalLoadingImage();
					}			
				}
			}
			//2-9天
			else if(infoTime < 583200) {
				if(VipManager.GetInstance() == null || VipManager.GetInstance().GetVipScore() > 0) {
					randnum = UnityEngine.Random.Range(1,3);
					if(randnum == 1) {
						return "l_loading_new4";
					}
					else if(randnum == 2) {
						return GetNormalLoadingImage();
					}
				}
				else {
					randnum = UnityEngine.Random.Range(1,5);
					if(randnum == 1) {
						return "l_loading_new4";
					}
					else if(randnum == 2) {
						return "l_loading_new1";
					}
					else if(randnum == 3 || randnum == 4) {
						return GetNormalLoadingImage();
					}			
				}
			}
			//大于9天
			else {
				// In the oldest tier, VIP players get a config image every time; others get
				// l_loading_new1 one time in four.
				if(VipManager.GetInstance() == null || VipManager.GetInstance().GetVipScore() > 0) {
					return GetNormalLoadingImage();
				}
				else {
					randnum = UnityEngine.Random.Range(1,5);
					if(randnum == 1) {
						return "l_loading_new1";
					}
					else if(randnum == 2 || randnum == 3 || randnum == 4) {
						return GetNormalLoadingImage();
					}				
				}
			}
			// Reached when no tier branch returned, and falls back to a random config image.
			return GetNormalLoadingImage();
		}
		// 根据类型和索引返回战斗场景名字
		public string GetBattleSceneName(int battleType, int index)
		{
			if(battleSceneJson != null || !battleSceneJson.IsNull())
			{
				// Rows are checked in order, and the first row matching both type and index
				// supplies the name.
				for(int i = 0; i < battleSceneJson.GetLength(); i ++)
				{
					if(battleType == battleSceneJson.Get(i).Get("type").GetInt() &&
						index == battleSceneJson.Get(i).Get("index").GetInt())
					{
						return battleSceneJson.Get(i).Get("name").GetString();
					}
				}
			}
			// Any type and index pair with no matching row gets this default scene.
			return "battle_greenforest";
		}	
		
		protected static LoadingDataManager sInstance=null;
		protected Dictionary<int, LoadingConfig> mDesDic=new Dictionary<int, LoadingConfig>();
		public const string LOADTIPS="{0}_{1}";
		public const string LOADIMAGE="{0}_{1}_image";
		private const string LOADING_TIPS_START="loading_tip_start";
		private const string LOADING_IMAGE_START="loading_image_start";
		
		protected JsonValue battleSceneJson;
	}
}
