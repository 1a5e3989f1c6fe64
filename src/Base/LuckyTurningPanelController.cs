/*
 * Builds the lucky wheel activity panel. Create instantiates the panel prefab under a parent and
 * calls Init, which asks the server for the event details. When the reply arrives, GetDiscSuccess
 * parses it into a TurningConfig, shows the activity date range and creates the wheel controller
 * sized by the number of rewards. It then starts a timer that redraws a countdown, in days plus
 * hh:mm:ss, to the event's end time. The explain button opens a rules dialog, and Close hides and
 * destroys the panel object.
 */
using UnityEngine;
using System;
using SystemDelegate;

namespace Base
{
	internal class LuckyTurningPanelController
	{
        private  const string EXPLAIN_PANEL_PATH = "ActivityExplainPanel";

		private  const string			PANEL_NAME                  = "LuckyTurningPanel";
		
		protected LSharpBehavior		mBehavior;
		
		private	  int					mEventId;
		
		private	  TurningDiscTypeController	mTurnDisc;
		
		private	  	  SystemDelegate.BoolIntDelegate	mCallBack;
		
		private	  TurningConfig			mConfig;
		
		private	  long					mPartEndTime;
		
		private	  UILabel					mTimeLab;
		
		private	  UILabel					mPartDayLab;

		private	  UILabel					mPartEndLab;

		private   UILabel                 mActiveCutOffValLab;

        private   GameObject              mExplainBtn;


		
		/// <summary>
		/// Looks up the labels and the explain button by their names in the prefab; AddListener
		/// runs last because it needs mExplainBtn to be assigned already.
		/// </summary>
		public LuckyTurningPanelController( LSharpBehavior behavior )
		{
			mBehavior 				    = behavior;
			mPartDayLab			        = mBehavior.GetLabel("holiday_act_part_day_time");
			mTimeLab			        = mBehavior.GetLabel("holiday_act_part_time");
			// The heading beside the countdown is localized once here; RefreshTime only writes the
			// day and clock labels.
			mTimeLab.text               = LanguageManager.GetInstance().GetText("activity_title_timer_des");
			mPartEndLab			        = mBehavior.GetLabel("holiday_act_part_time1");
			mActiveCutOffValLab         = mBehavior.GetLabel("active_cutoff_val_lab");
            mExplainBtn                 = mBehavior.GetCtrl("explain_btn");
            AddListener();
		}
		
		/// <summary>
		/// The clone is parented and then given a fixed local offset; Init runs only after the
		/// controller is taken from the clone, so the details request always has a controller to
		/// receive its reply.
		/// </summary>
		public static LuckyTurningPanelController Create( GameObject parent, SystemDelegate.BoolIntDelegate call )
		{
			GameObject clone            = AssetBundleLoad.Instance.CreateGameObject (PANEL_NAME );
			clone.transform.SetParent( parent.transform );

            clone.transform.localPosition = new Vector3(283f, -35f, 0);


			LuckyTurningPanelController controller        = BaseBehavior.GetControllerObj<LuckyTurningPanelController>( clone );
			
			controller.Init( call );
			return controller;
		}

        private void AddListener()
        {
            UIEventListener.Get( mExplainBtn ).onClick              = OnExplain;
        }
//规则说明
        private void OnExplain(GameObject go)
        {
            string title        = LanguageManager.GetInstance().GetText("lucky_turning_explain_title");
            string des          = LanguageManager.GetInstance().GetText("lucky_turning_explain_des");
            ArenaExplainController.Create(title, des, EXPLAIN_PANEL_PATH);
        }
		
		/// <summary>
		/// Sends the details request with the summer holiday type and event id 8, the same pair
		/// used by the wheel's draw request; the reply is handled asynchronously by GetDiscSuccess.
		/// </summary>
		private void Init( SystemDelegate.BoolIntDelegate call )
		{
			mCallBack               = call;
			SocketNetCommand cmd    = new SocketNetCommand( NetProtocol.OTHER_ACTIVITY_GET_VENT_DETAILS, GetDiscSuccess );
			cmd.AddField( "holidayType", (int)ActThemeType_.summerAct );
			cmd.AddField( "eventId", 8 );

			SocketManager.GetInstance().Send( cmd );


            JsonValue jv                        = BJUtility.ReadJsonFromFile("LuckyTurningData");
		}
		
		/// <summary>
		/// Both dates are formatted with the localized "normal_time_form" pattern. The reward count
		/// picks the wheel prefab, and only 8 or 12 produce a wheel. InitTimer runs last because it
		/// reads mConfig.endTime.
		/// </summary>
		private void GetDiscSuccess( JsonValue json )
		{
			mConfig                                   = new TurningConfig( json.Get( "eventJo" ) );
			mEventId                                  = mConfig.eventId;

            string startTime = BJUtility.ConvertLongDateTime(mConfig.startTime).ToString(LanguageManager.GetInstance().GetText("normal_time_form"));
            string endTime = BJUtility.ConvertLongDateTime(mConfig.endTime).ToString(LanguageManager.GetInstance().GetText("normal_time_form"));


			mActiveCutOffValLab.text = string.Format( "{0}-{1}",  startTime, endTime );
			
			mTurnDisc = LuckyTurningTypeController.Create( mConfig.mDataDic.Count, this.mBehavior.gameObject, mConfig );
			
			InitTimer();
		}
		
		private void InitTimer()
		{
			mPartEndTime                                = mConfig.endTime;
			
			// The timer is attached to the panel's own game object, and each tick calls
			// RefreshTime.
			Timer.Create(this.mBehavior.gameObject, RefreshTime ).StartTimer();
		}
		
		/// <summary>
		/// The remaining time is treated as seconds. For example, 90061 seconds left gives 1 day in
		/// the day label and "01:01:01" in the clock label. At or past the end time, the day label
		/// is cleared and the clock shows zeros.
		/// </summary>
		private void RefreshTime( float noUse )
		{
			string format                   = LanguageManager.GetInstance().GetText( "remain_days_format" );
			
			if(mPartEndTime - GameManager.GetInstance().GetCurrentTime() > 0)
			{
				long nTime                  = mPartEndTime - GameManager.GetInstance().GetCurrentTime();
				TimeSpan sp                 = TimeSpan.FromSeconds(nTime);
				mPartDayLab.text            = string.Format( format, sp.Days );
				mPartEndLab.text            = string.Format( "{0:D2}:{1:D2}:{2:D2}", sp.Hours, sp.Minutes, sp.Seconds );
			}
			else
			{
				mPartDayLab.text            = string.Empty;
				mPartEndLab.text            = "00:00:00";
			}
		}
		
		//关闭自己
		public void Close ()
		{
			// The null checks let Close be called after the object is gone. SetActive(false) hides
			// the panel at once, because Unity's Destroy only takes effect at the end of the
			// frame.
			if (mBehavior != null && mBehavior.gameObject != null)
			{
				mBehavior.gameObject.SetActive (false);
				UnityEngine.Object.Destroy (mBehavior.gameObject);
			}
		}

		/// <summary>
		/// Returns null when no behavior was attached.
		/// </summary>
		public GameObject GetGameObject ()
		{
			if(mBehavior != null)
			{
				return mBehavior.gameObject;
			}
			else
			{
				return null;
			}
		}
	}
}
