/*
 * Runs the main screen header. The constructor stores the behaviour, publishes itself as the
 * static instance, looks up the widgets by name and fills them once from PlayerInfo, HeroManager,
 * KnapsackManager and MailManager. It then starts DoUpdate, which loops once per frame for as long
 * as the behaviour runs coroutines. Each pass compares every displayed value with its source and
 * writes only the ones that changed, while the unread-mail badge and experience slider are
 * rewritten on every pass. GetInstance returns whichever controller ran InitStart last.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
	public class MainBasePanelController
	{
	
		public UIGrid mainOffestObj						;
		public UILabel mainChatLabel					;
		public GameObject mainChatBtn					;
		public GameObject mainBottomBaseObj				;
		public GameObject mainBuildBaseObj				;
		public GameObject mainGiftBtn					;
		public GameObject mainCheatBtn					;
		public GameObject mainMailBtn					;
		public GameObject mainSignInBtn					;
		public GameObject mainTaskBtn					;
		public UISprite mainNoReadSprite				;
		public BJLanguageTextPair mainPlayerLvLabel		;
		public UILabel mainCoinNumLabel					;
		public UILabel mainDiamondNumLabel				;
		public UILabel mainPpNumLabel					;
		public UILabel mainNameLabel					;
		public UISlider mainExpSlider					;
		
		public UISprite mainPlayerIconSprite			;
		public UISprite mainNoSignInIconSprite			;
		public UISprite mainNewTaskIconSprite 			;
		
		/// <summary>
		/// Caches the level string last passed to mainPlayerLvLabel.Refresh; DoUpdate compares
		/// against it instead of reading the label.
		/// </summary>
		private string playerLevel_;
		
		public MainBasePanelController(LSharpBehavior behavior)
		{
			behavior_ = behavior;
			InitStart ();
		}
		public void InitStart()
		{
			instance_ = this;
			root_ = behavior_.gameObject.GetComponent<UIComponent>();
			ControlInit();	
			ShowInfo();
			behavior_.StartCoroutine(DoUpdate());
		}
		public static MainBasePanelController GetInstance()
		{
			return instance_;	
		}
		private void ControlInit()
		{
			mainBottomBaseObj			= behavior_.GetCtrl ("Main_BottomBase_Obj"		);
			mainBuildBaseObj			= behavior_.GetCtrl ("Main_BuildBase_Obj"		);
			mainChatLabel				= behavior_.GetLabel("Main_Chat_Label"			);
			mainGiftBtn					= behavior_.GetCtrl ("Main_Gift_Button"			);
			mainCheatBtn				= behavior_.GetCtrl ("Main_Cheat_Button"		);
			mainNoReadSprite			= behavior_.GetSprite("Main_NoRead_Sprite"		);
			mainSignInBtn				= behavior_.GetCtrl ("Main_SignIn_Button"		);
			mainTaskBtn					= behavior_.GetCtrl ("Main_Task_Button"			);
			mainOffestObj				= behavior_.GetGrid ("Main_offest_Obj"			);
			mainPlayerLvLabel			= behavior_.GetTextPair ("Main_lv_Label"		);
			mainNameLabel				= behavior_.GetLabel	("Main_name_Label"		);
			mainCoinNumLabel			= behavior_.GetLabel	("Main_Coin_Label"		);
			mainDiamondNumLabel			= behavior_.GetLabel	("Main_diamond_Label"	);
			mainPpNumLabel				= behavior_.GetLabel	("Main_PP_Label"		);
			mainCheatBtn				= behavior_.GetCtrl		("Main_Chatbg_Sprite"	);
			mainExpSlider				= behavior_.GetSlider	("Main_Exp_Slider"		);
			mainPlayerIconSprite		= behavior_.GetSprite	("Main_Player_Sprite"	);
			mainNoSignInIconSprite		= behavior_.GetSprite	("Main_NoSignIn_Sprite"	);	
			mainNewTaskIconSprite		= behavior_.GetSprite	("Main_NewTask_Sprite"	);
		}
		private void ShowInfo()
		{
			// The sprite name is the player's icon value as a string, so the atlas must hold
			// sprites named that way.
			mainPlayerIconSprite.spriteName = PlayerInfo.GetInstance().GetIcon().ToString();
			mainNameLabel.text = PlayerInfo.GetInstance().GetName();
			playerLevel_ = HeroManager.GetInstance().GetHeroInfo().GetLevel().ToString();
			mainPlayerLvLabel.Refresh(playerLevel_);	
			mainCoinNumLabel.text = KnapsackManager.GetInstance().GetCoin().ToString();
			mainDiamondNumLabel.text = KnapsackManager.GetInstance().GetDiamond().ToString();
			mainPpNumLabel.text = KnapsackManager.GetInstance().GetPp().ToString();
			RefreshMailNoRead();
			mainExpSlider.value = HeroManager.GetInstance().GetCurrentExpPercent();		
		}
		
		private IEnumerator DoUpdate()
		{
			while(true) {
				// yield return 0 waits a single frame, so the loop polls once per frame.
				yield return 0;
				// Each check rebuilds the source string and assigns only on a difference, so
				// unchanged labels are not rewritten.
				if(mainPlayerIconSprite.spriteName != PlayerInfo.GetInstance().GetIcon().ToString()) {
					mainPlayerIconSprite.spriteName = PlayerInfo.GetInstance().GetIcon().ToString();
				}				
				if(mainNameLabel.text != PlayerInfo.GetInstance().GetName()) {
					mainNameLabel.text = PlayerInfo.GetInstance().GetName();
				}
				if(playerLevel_ != HeroManager.GetInstance().GetHeroInfo().GetLevel().ToString()) {
					playerLevel_ = HeroManager.GetInstance().GetHeroInfo().GetLevel().ToString();
					mainPlayerLvLabel.Refresh(playerLevel_);	
				}
				if(mainCoinNumLabel.text != KnapsackManager.GetInstance().GetCoin().ToString()) {
					mainCoinNumLabel.text = KnapsackManager.GetInstance().GetCoin().ToString();
				}
				if(mainDiamondNumLabel.text != KnapsackManager.GetInstance().GetDiamond().ToString()) {
					mainDiamondNumLabel.text = KnapsackManager.GetInstance().GetDiamond().ToString();	
				}
				if(mainPpNumLabel.text != KnapsackManager.GetInstance().GetPp().ToString()) {
					mainPpNumLabel.text = KnapsackManager.GetInstance().GetPp().ToString();	
				}	
				// The badge and slider have no change check and are set again on every frame.
				RefreshMailNoRead();
				mainExpSlider.value = HeroManager.GetInstance().GetCurrentExpPercent();
			}
		}
		private void RefreshMailNoRead()
		{
			// The badge shows while at least one mail is unread, and is hidden at zero.
			if(MailManager.GetInstance().GetNoReadMailCount() > 0) {
				mainNoReadSprite.gameObject.SetActive(true);
			}
			else {
				mainNoReadSprite.gameObject.SetActive(false);
			}				
		}
		
		private UIComponent root_;		
		private static MainBasePanelController instance_;
		private LSharpBehavior behavior_;
	}
}
