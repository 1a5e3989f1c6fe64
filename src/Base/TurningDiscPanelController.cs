/*
 * Builds the free-draw wheel panel for event id 3. Create instantiates the prefab and Init
 * requests the event details. GetDiscSuccess fills the labels for total top-up, free draws, rule
 * message and date range. It then builds the wheel with the raw reply and RefreshFreeCount as its
 * callback, and starts the countdown timer. Each time the wheel calls back, RefreshFreeCount
 * spends one free draw, clamps the count at zero, updates the label and the wheel, and tells
 * mCallBack whether any free draws remain, together with the event id.
 */
using UnityEngine;
using System;
using SystemDelegate;

namespace Base
{
	public class TurningDiscPanelController : OtherActContentBaseCtrl
	{
		private  const string 			PANEL_NAME                  = "turningDiscPanel";
		
		private	  int					mEventId;

		private   int					mFreeCount;
		
		private   long					mPartEndTime;

		private	  TurningDiscTypeController	mTurnDisc;

		
		private   UILabel					mCumulativeChargeLab;
		private   UILabel					mCumulativeChargeValLab;
		private   UILabel					mFreeCountAllLab;
		private   UILabel					mFreeCountAllValLab;
		private   UILabel					mFreeCountSurplusLab;
		private   UILabel					mFreeCountSurplusValLab;
		private   UILabel					mActiveMessageLab;
		private   UILabel					mActiveMessageValLab;
		private   UILabel					mActiveCutOffLab;
		private   UILabel					mActiveCutOffValLab;

		private	  	  SystemDelegate.BoolIntDelegate	mCallBack;
		
		private   UILabel					mPartDayLab;

		private	  UILabel					mTimeLab;
		
		private	  UILabel					mPartEndLab;
		
		/// <summary>
		/// mBehavior is inherited from OtherActContentBaseCtrl. The title labels get their
		/// localized text here, while the value labels are filled once the details arrive.
		/// </summary>
		public TurningDiscPanelController( LSharpBehavior behavior ) : base(behavior)
		{
			mCumulativeChargeLab              = mBehavior.GetLabel("cumulative_charge_lab");
			mCumulativeChargeValLab           = mBehavior.GetLabel("cumulative_charge_val_lab");
			mFreeCountAllLab                  = mBehavior.GetLabel("free_count_all_lab");
			mFreeCountAllValLab               = mBehavior.GetLabel("free_count_all_val_lab");
			mFreeCountSurplusLab              = mBehavior.GetLabel("free_count_surplus_lab");
			mFreeCountSurplusValLab           = mBehavior.GetLabel("free_count_surplus_val_lab");
			mActiveMessageLab                 = mBehavior.GetLabel("active_message_lab");
			mActiveMessageValLab              = mBehavior.GetLabel("active_message_val_lab"); // 个数
			mActiveCutOffLab                  = mBehavior.GetLabel("active_cutoff_lab");
			mActiveCutOffValLab               = mBehavior.GetLabel("active_cutoff_val_lab");
			
			mPartDayLab			= mBehavior.GetLabel("holiday_act_part_day_time");
			mTimeLab			= mBehavior.GetLabel("holiday_act_part_time");
			mTimeLab.text = LanguageManager.GetInstance().GetText("activity_title_timer_des");
			mPartEndLab			= mBehavior.GetLabel("holiday_act_part_time1");
			
			mCumulativeChargeLab.text         = LanguageManager.GetInstance().GetText("other_active_cumulative_charge_title");
			mFreeCountAllLab.text              = LanguageManager.GetInstance().GetText("other_active_circle_all_free_count_title");
			mFreeCountSurplusLab.text            = LanguageManager.GetInstance().GetText("other_active_circle_now_free_count_title");
			mActiveMessageLab.text            = LanguageManager.GetInstance().GetText("other_active_circle_message_title");
			mActiveCutOffLab.text             = LanguageManager.GetInstance().GetText("other_active_circle_cut_time_title");
		}
		
		/// <summary>
		/// Uses the same fixed local offset as the lucky wheel panel; Init runs after the
		/// controller is taken from the clone.
		/// </summary>
		public static TurningDiscPanelController Create( GameObject parent, SystemDelegate.BoolIntDelegate call )
		{
			GameObject clone            = AssetBundleLoad.Instance.CreateGameObject (PANEL_NAME );
			clone.transform.SetParent( parent.transform );

            clone.transform.localPosition = new Vector3(283f, -35f, 0);

			TurningDiscPanelController controller        = BaseBehavior.GetControllerObj<TurningDiscPanelController>( clone );
			
			controller.Init( call );
			return controller;
		}
		
		/// <summary>
		/// The request uses the summer holiday type and event id 3, and the reply goes to
		/// GetDiscSuccess.
		/// </summary>
		private void Init( SystemDelegate.BoolIntDelegate call )
		{
			mCallBack               = call;
			SocketNetCommand cmd    = new SocketNetCommand( NetProtocol.OTHER_ACTIVITY_GET_VENT_DETAILS, GetDiscSuccess );
			cmd.AddField( "holidayType", (int)ActThemeType_.summerAct );
			cmd.AddField( "eventId", 3);

			SocketManager.GetInstance().Send( cmd );
		}
		
		private void GetDiscSuccess( JsonValue json )
		{
			mEventId                                  = json.Get("eventJo").Get("eventId").GetInt();
			// Free draws left are the total allowed minus those used; for example, 5 allowed with
			// 2 used leaves 3.
			mFreeCount                                = json.Get("eventJo").Get("fetchFreeCount").GetInt() - json.Get("eventJo").Get("hasFetchFreeNum").GetInt();
			
			// Here endTime holds the formatted begin time and startTime the end time, so the range
			// text receives the begin date first.
			string endTime                            = BJUtility.ToDataTimeSec(json.Get("eventJo").Get("beginTime").GetInt()).ToString("yyyy-MM-dd");
			
			string startTime                          = BJUtility.ToDataTimeSec(json.Get("eventJo").Get("endTime").GetInt()).ToString("yyyy-MM-dd");
			
			// Read as a long and compared with the current time in seconds by RefreshTime.
			mPartEndTime                              = json.Get("eventJo").Get("endTime").GetLong();
			
			mActiveCutOffValLab.text                  = string.Format(LanguageManager.GetInstance().GetText("other_active_circle_cut_time_val"), endTime, startTime);

			mFreeCountSurplusValLab.text                = string.Format(LanguageManager.GetInstance().GetText("other_active_free_count_val"), mFreeCount);

			// The total label shows the full allowance, while the surplus label above shows what
			// remains.
			mFreeCountAllValLab.text                    = string.Format(LanguageManager.GetInstance().GetText("other_active_free_count_val"), json.Get("eventJo").Get("fetchFreeCount").GetInt());

			mCumulativeChargeValLab.text                = string.Format(LanguageManager.GetInstance().GetText("other_active_cumulative_charge_val"), json.Get("eventJo").Get("payNum").GetInt());

			// The rule message gets the top-up amount per draw and the cost per draw from the
			// reply.
			mActiveMessageValLab.text                   = string.Format(LanguageManager.GetInstance().GetText("other_active_circle_message_val"),  json.Get("eventJo").Get("perPayNum").GetInt(), json.Get("eventJo").Get("perCostMoney").GetInt());


    JsonValue turningJsonValue                      = json.Get("eventJo").Get("targets");
    
    int count                               = turningJsonValue.GetLength();
    
    // The wheel size is the raw length of "targets", without removing repeated hit ids. The wheel
    // gets the whole reply and calls RefreshFreeCount after each draw.
    mTurnDisc                               = TurningDiscTypeController.Create( count, this.mBehavior.gameObject, RefreshFreeCount , json );
    
    
    InitTimer();
		}
		
		/// <summary>
		/// Runs after mPartEndTime has been set, so the first tick already has the end time.
		/// </summary>
		private void InitTimer()
		{
			Timer.Create(this.mBehavior.gameObject, RefreshTime ).StartTimer();
		}
		
		/// <summary>
		/// For example, 3725 seconds left gives 0 days and "01:02:05". At or past the end time, the
		/// day label is cleared and the clock shows zeros.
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
		
		/// <summary>
		/// The count never drops below zero. For example, going from 1 free draw to 0 sets the
		/// label to 0, tells the wheel 0 and calls mCallBack(false, mEventId); any count still
		/// above zero reports true.
		/// </summary>
		private void RefreshFreeCount()
		{
			mFreeCount -- ;
			if(mFreeCount <= 0)
			{
				mFreeCount = 0;
			}
			
			mFreeCountSurplusValLab.text            = string.Format(LanguageManager.GetInstance().GetText("other_active_free_count_val"), mFreeCount);

			mTurnDisc.RefreshIsFree( mFreeCount );
			
			if( mFreeCount <= 0 )
			{
				mCallBack( false, mEventId );
			}
			else
			{
				mCallBack( true, mEventId );
			}
		}
		
		//关闭自己
		public void Close ()
		{
			// The null checks let Close be called after the object is gone. SetActive(false) hides
			// the panel before Unity's deferred Destroy runs at the end of the frame.
			if (mBehavior != null && mBehavior.gameObject != null)
			{
				mBehavior.gameObject.SetActive (false);
				UnityEngine.Object.Destroy (mBehavior.gameObject);
			}
		}

	}
}
