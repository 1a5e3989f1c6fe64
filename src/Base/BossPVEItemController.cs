/*
 * Shows one world-boss entry in a list: its icon, the first-level monster's head, the daily open
 * hours and the open weekday, all filled in once by Init. Create builds the entry from a prefab
 * and then calls Init, which binds the child widgets before InitItem reads them. Clicking the
 * entry hands its config and the entry itself to the owning panel, which can then call Select to
 * switch the highlight. mLastIsSelect keeps the previous selection so the slide tween only plays
 * back when the entry was selected before.
 */
using UnityEngine;

namespace Base
{
	public class BossPVEItemController {

		private LSharpBehavior mBehaviour;
		
		private BossPVEConfig info_;
		
		private WorldBossPanelController bossC_;
		
		private GameObject mItemIcon;
		
		private GameObject mItemIconBg;

		private UISprite mItemHead;

		private GameObject mItemWeek;

		private TweenPosition tween;

		private bool mLastIsSelect = false;

		private GameObject mContent;
		
		public BossPVEItemController (LSharpBehavior behaviour)
		{
			mBehaviour = behaviour;
			GuidePause.SetReady(mBehaviour.gameObject, false);
		}

		public static BossPVEItemController Create(GameObject parent, GameObject preItem, BossPVEConfig info, WorldBossPanelController bossC)
		{
			GameObject go = NGUITools.AddChild(parent, preItem);

			go.SetActive(true);
			
			// The controller instance is taken from the new object's behaviour, so its constructor
			// has already run and bound mBehaviour by this point.
			BossPVEItemController c = BaseBehavior.GetControllerObj<BossPVEItemController>(go);
			
			c.Init(info, bossC);
			
			return c;
		}
		
		public void Init(BossPVEConfig info, WorldBossPanelController bossC)
		{
			info_ = info;

			bossC_ = bossC;

			mItemIcon = mBehaviour.GetCtrl("boss_list_item_icom_sprite");
						
			mItemIconBg = mBehaviour.GetCtrl("boss_list_item_time_label");

			mItemWeek = mBehaviour.GetCtrl("boss_list_item_week_label");

			mItemHead = mBehaviour.GetSprite("boss_list_item_head_sprite");

			// tween and mContent come from the same child; Select either animates it with the
			// tween or moves it directly.
			tween = mBehaviour.GetCtrl("story_pre_item_content").GetComponent<TweenPosition>();

			mContent = mBehaviour.GetCtrl("story_pre_item_content");

			UIEventListener.Get(mBehaviour.gameObject).onClick = OnThisItem;

			InitItem();
		}

		private void InitItem()
		{
			// The icon name is the config id appended to a fixed prefix; id 3 gives
			// "icon_sjboss_03".
			mItemIcon.GetComponent<UISprite>().spriteName = "icon_sjboss_0" + info_.GetId();

			// The config id is used as an index into the player's weekly boss list; the head shows
			// the monster of level 1 of that boss, looked up by the key "bossId_1", for example
			// "12_1".
			int curWeekBossId = PlayerInfo.GetInstance().GetWeekBossIdByIndex(info_.GetId());

			int monsterId = BossPVEManager.GetInstance().GetBossLevelInfoByBossLevel(curWeekBossId + "_" + 1).GetMonsterId();

			int monsterHead = MonsterManager.GetInstance().GetMonsterMapById(monsterId).GetConnectId();

			mItemHead.spriteName = monsterHead + string.Empty;

			// The hours come from global config; begin 20 and end 21 give "20:00~21:00".
			mItemIconBg.GetComponent<UILabel>().text = GlobalConfig.GetInstance().GetGameValueByKey("worldBossBeginHour").ToString() + ":00" + "~" + GlobalConfig.GetInstance().GetGameValueByKey("worldBossEndHour").ToString() + ":00";

			mItemWeek.GetComponent<UILabel>().text = string.Format(LanguageManager.GetInstance().GetText("week_day_title"),info_.GetOpenWeekDay()); 
		}
		
		private void OnThisItem(GameObject go)
		{
			bossC_.ClickEidolonModelByBossId(info_, this);
		}

		public void Select(bool select)
		{
			mItemIcon.GetComponent<UISprite>().alpha = select ? 1f : 0.5f;
			mItemHead.alpha = select ? 0.8f :0.45f;

			// The tween is stopped first so a new play starts cleanly rather than continuing a
			// previous run.
			tween.enabled = false;

			if(select)
			{
				tween.PlayForward();
			}
			else if(mLastIsSelect)
			{
				tween.PlayReverse();
			}
			else
			{
				mContent.transform.localPosition = new Vector3(select ? 65f : 0f, mContent.transform.localPosition.y, mContent.transform.localPosition.z);
			}

			mLastIsSelect = select;
		}

		public GameObject GetGameObject()
		{
			return mBehaviour.gameObject;
		}
	}
}
