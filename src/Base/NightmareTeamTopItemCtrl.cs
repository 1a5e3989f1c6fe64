/*
 * Controls one entry of the nightmare selector: a story type in the left column, or a floor or the
 * "all" entry in the right column. The static Create helpers clone a template under a parent and
 * call InitLeft or InitRight, which set the side, data and callback before Init fills the labels.
 * A click on an unlocked right-side item reports to the owner's callback and then lights its own
 * selection icon.
 */
using UnityEngine;

namespace Base
{
	public class NightmareTeamTopItemCtrl 
	{
        public NightmareTeamTopItemDelegate mCallBack;
        public delegate void NightmareTeamTopItemDelegate(bool isLeft, int type, NightmareConfig config, bool isTotal);
         
		private LSharpBehavior mBehavior; 

		private UILabel nameLabel; 
		private GameObject selectObj;
		private GameObject selectIconObj;
		private UILabel consumePpLabel; 
		private GameObject lockObj;

		private bool mIsLeft;
		private NightmareConfig mConfig;
		private int mType; 
		private bool mIsTotal; 
		private bool mIsRightFloorLock; 

		private const string REFRESH_ICON_STATE = "refresh_icon_state"; 
		 
		public NightmareTeamTopItemCtrl(LSharpBehavior behavior)
		{ 
			mBehavior = behavior; 

			nameLabel = mBehavior.GetLabel("cur_desc_label"); 
			selectIconObj = mBehavior.GetCtrl("select_state_icon"); 
			consumePpLabel = mBehavior.GetLabel("battle_consume_num_label");
			lockObj = mBehavior.GetCtrl("select_lock_state");

			lockObj.gameObject.SetActive(false); 
            UIEventListener.Get(mBehavior.gameObject).onClick = OnItemSelect;
		}

		/// <summary>
		/// Instantiates the template and attaches it under parent with NGUIUtility.SetParent before
		/// obtaining the controller for the clone.
		/// </summary>
		public static NightmareTeamTopItemCtrl Create(GameObject preObj, GameObject parent)
		{
			GameObject obj = GameObject.Instantiate(preObj);
			NGUIUtility.SetParent(obj, parent);
			NightmareTeamTopItemCtrl ctrl = BaseBehavior.GetControllerObj<NightmareTeamTopItemCtrl>(obj);
			return ctrl;
		}

        public static NightmareTeamTopItemCtrl CreateLeft(GameObject preObj, GameObject parent, int type, NightmareTeamTopItemDelegate callback)
		{
			NightmareTeamTopItemCtrl ctrl = Create(preObj, parent);
			ctrl.InitLeft(type, callback);
			return ctrl;
		}

        public static NightmareTeamTopItemCtrl CreateRight(GameObject preObj, GameObject parent, NightmareConfig config, NightmareTeamTopItemDelegate callback, bool isTotal = false)
		{
			NightmareTeamTopItemCtrl ctrl = Create(preObj, parent);
			ctrl.InitRight(config, callback, isTotal);
			return ctrl;
		}

		public GameObject GetBehavior()
		{
			return mBehavior.gameObject; 
		}

        public void InitLeft(int type, NightmareTeamTopItemDelegate callback)
		{
			mIsLeft = true;
			mType = type; 
			mCallBack = callback; 
			mIsTotal = false; 
			Init(); 
		} 

        /// <summary>
        /// Also used to refill items that are reused; mType is not set here and keeps its earlier
        /// value.
        /// </summary>
        public void InitRight(NightmareConfig config, NightmareTeamTopItemDelegate callback, bool isTotal = false)
		{
			mIsLeft = false;
			mConfig = config; 
			mCallBack = callback; 
			mIsTotal = isTotal;
			Init(); 
		}

		private void Init()
		{
			if (mIsLeft)
			{
				string id = string.Format("nightmare_story_name_{0}", mType); 
				nameLabel.text = LanguageManager.GetInstance().GetText(id);
				consumePpLabel.gameObject.SetActive(false); 
			} 
			else
			{
				if (mIsTotal)
				{
					nameLabel.text = LanguageManager.GetInstance().GetText("nature_all"); 
				}
				else
				{
					nameLabel.text = LanguageManager.GetInstance().GetText(string.Format("floor_name_{0}", mConfig.GetStoryLevel())); 
                    // A floor is unlocked only when its story id is at most the current story id
                    // for its type and its open level is at most the hero level; the lock overlay
                    // shows the opposite.
                    if (((mConfig.GetStoryId()) <= NightmareManager.GetInstance().GetCurStoryIdByType(mConfig.GetStoryType())) && mConfig.GetOpenLevel() <= HeroManager.GetInstance().GetLevel())
						mIsRightFloorLock = false; 
					else
						mIsRightFloorLock = true; 

					lockObj.gameObject.SetActive(mIsRightFloorLock);
				}
			}
		}

		/// <summary>
		/// Left items return at once; a locked right floor shows a tip and reports nothing.
		/// </summary>
		private void OnItemSelect(GameObject go)
		{
			if (mIsLeft)
			{ 
				return; 
			} 
			
			if (!mIsLeft)
			{
				if (mIsRightFloorLock)
				{
					WeakTipController.Create(LanguageManager.GetInstance().GetText("heroStory_difficulity_no_clear"), true); 
					return;
				};
			}
			
			// The callback runs first because the owner clears every right-side icon in response;
			// turning this one on afterwards leaves it as the only one lit.
			if (mCallBack != null)
			{
				mCallBack(mIsLeft, mType, mConfig, mIsTotal);
			}
			selectIconObj.SetActive(true); 
		}

		public void SetIconState(bool state)
		{
			selectIconObj.SetActive(state); 
		}
	}
}
