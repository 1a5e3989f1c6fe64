/*
 * Draws one incoming chat bubble (icon, name, time, text) and sizes its background to the text.
 * When the prefab has a translate button, the bubble can fetch a translation over HTTP and switch
 * between the original text and the translation. The state is kept both in two flags and in the
 * message JSON (isShowTranslate, translateTxt), so a rebuilt bubble shows the same view again.
 * After a successful translation, the updated JSON is handed to FriendChatDataManager under the
 * parent's current contact id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace Base
{	
	public class FriendChatFriendDialogController {

		LSharpBehavior mBehvaior;

		KnapsackIconView userImg;
		UISprite dialogBg;
		UILabel timeLabel;
		UILabel nameLabel;
		RichDialogBaseNGUI dialog;
		
		/// <summary>
		/// MIN_WIDTH is the smallest background width. The two private offsets are added to the
		/// text's measured width and height to get the background size.
		/// </summary>
		public const int MIN_WIDTH				= 379;
		public const int ICON_FRAME_HEIGHT		= 92;
		public const int DIALOG_OFFSET			= 8;
		
		const int DIALOG_BG_WIDTH_OFFSET		= 43;
		const int DIALOG_BG_HEIGHT_OFFSET		= 64;

		GameObject mTranslateBtn;
		UILabel mTranslateBtnLab;
		UILabel mTranslateTip;
		public bool isShowTs = false;
		public bool isTranslated = false;

		string hadTranslateCon = string.Empty;

		JsonValue mDataJson;

		FriendChatFriendObjRightController mParentC;

		bool isOnClickTranslate = false;

		LanguageType lang;

		public FriendChatFriendDialogController(LSharpBehavior behavior)
		{
			mBehvaior = behavior;

			userImg = mBehvaior.GetCtrl("userImg").GetComponent<KnapsackIconView>();
			dialogBg = mBehvaior.GetSprite("dialog");
			timeLabel = mBehvaior.GetLabel("time");
			nameLabel = mBehvaior.GetLabel("nameLabel");
			dialog = mBehvaior.GetCtrl("msgLabel").GetComponent<RichDialogBaseNGUI>();

			mTranslateBtn = mBehvaior.GetCtrl ("translateBtn");
			mTranslateBtnLab = mBehvaior.GetLabel ("translateBtnLab");
			mTranslateTip = mBehvaior.GetLabel ("translatedTip");
			
			if (mTranslateBtn) 
			{
				mTranslateTip.gameObject.SetActive(false);
				UIEventListener.Get (mTranslateBtn).onClick = OnTranslate;
			}
		}

		/// <summary>
		/// Vertical space one bubble takes: the background height plus DIALOG_OFFSET.
		/// </summary>
		public int height
		{
			get
			{
				return DIALOG_OFFSET + dialogBg.height;
			}
		}

		public Transform transform
		{
			get
			{
				return mBehvaior.transform;
			}
		}

		public static FriendChatFriendDialogController Create(
			GameObject preItem, 
			GameObject parent,
			int icon,
			string name,
			JsonValue dialogInfo,
			FriendChatFriendObjRightController ctr)
		{
			GameObject gbj = NGUITools.AddChild(parent, preItem);
			gbj.SetActive(true);
			FriendChatFriendDialogController ctrl = BaseBehavior.GetControllerObj<FriendChatFriendDialogController>(gbj);
			ctrl.RefreshData(icon, name, dialogInfo);
			ctrl.mParentC = ctr;
			return ctrl;
		}
		
		/// <summary>
		/// Picks one of three states from the message JSON. With no isShowTranslate key, the bubble
		/// is untranslated and shows txt. With the value 1, it is translated and shows translateTxt
		/// with a tip. With any other value, it is translated but shows txt.
		/// </summary>
		public void RefreshData(
			int icon,
			string name, 
			JsonValue dialogInfo)
		{
			mDataJson = dialogInfo;
			userImg.Refresh(icon, 1, true);
			
			nameLabel.text = name;
			
			timeLabel.text = GetTimeString (dialogInfo.Get("time").GetLong());
			
			if (mTranslateBtn) 
			{	
				if(dialogInfo.HasKey("isShowTranslate"))
				{
					if(dialogInfo.Get("isShowTranslate").GetInt() == 1)
					{
						isShowTs = true;
						isTranslated = true;	
						
						dialog.realStr = dialogInfo.Get("translateTxt").GetString();
						mTranslateTip.gameObject.SetActive(true);
						mTranslateBtnLab.text = LanguageManager.GetInstance().GetText("re_language_translate");
						mTranslateTip.text = LanguageManager.GetInstance().GetText("language_translated_tip");
					}
					else
					{
						isShowTs = false;
						isTranslated = true;	
				
						dialog.realStr = dialogInfo.Get("txt").GetString();
						mTranslateBtnLab.text = LanguageManager.GetInstance().GetText("language_translate");
						mTranslateTip.gameObject.SetActive(false);
					}									
				}
				else
				{
					isShowTs = false;
					isTranslated = false;	
				
					dialog.realStr = dialogInfo.Get("txt").GetString();
					mTranslateBtnLab.text = LanguageManager.GetInstance().GetText("language_translate");
					mTranslateTip.gameObject.SetActive(false);
				}
			}
			else
			{		
				dialog.realStr = dialogInfo.Get("txt").GetString();
			}
			
			
			// Example: text 200 wide gives 243, below 379, so the background is 379; text 400 wide
			// gives 443.
			int dialogWidth = dialog.width + DIALOG_BG_WIDTH_OFFSET;
			if(dialogWidth > MIN_WIDTH)
			{
				dialogBg.width = dialogWidth;
			}
			else
			{
				dialogBg.width = MIN_WIDTH;
			}
			
			// The extra 40 leaves room for the translate button row when the prefab has one.
			dialogBg.height = DIALOG_BG_HEIGHT_OFFSET + dialog.height + (mTranslateBtn != null ? 40 : 0);
		}
		
		public void RefreshName(string name)
		{
			nameLabel.text = name;
		}
		
		public void RefreshIcon(int icon)
		{
			userImg.Refresh(icon, 1, true);
		}
		
		public void SetActive(bool newState)
		{
			mBehvaior.gameObject.SetActive(newState);
		}
		
		/// <summary>
		/// Finds local midnight of the message day and of today, and subtracts them. Example: a
		/// message sent yesterday at 23:00 and read today at 01:00 gives midnights one day apart,
		/// so Days is 1 and the day-ago text is used; same-day messages show HH:mm.
		/// </summary>
		private string GetTimeString(long timeSec)
		{
			System.DateTime time 			= BJUtility.ToDataTimeSec(timeSec).ToLocalTime();
			
			System.DateTime currentTime 	= BJUtility.ToDataTimeSec(GameManager.GetInstance().GetCurrentTime()).ToLocalTime();
			
			long zeroTime = timeSec - (time.Hour * 3600 + time.Minute * 60 + time.Second);
			
			zeroTime = GameManager.GetInstance().GetCurrentTime() - 
				(currentTime.Hour * 3600 + currentTime.Minute * 60 + currentTime.Second) - zeroTime;
			
			System.TimeSpan dialyTime 		= System.TimeSpan.FromSeconds(zeroTime);			

			if(dialyTime.Days > 0)
			{
				return string.Format(LanguageManager.GetInstance().GetText("guild_day_ago"), dialyTime.Days);
			}
			
			return time.ToString("HH:mm");
		}

		#region translate

		void UpDataJson()
		{

		}

		#region 点击翻译

		/// <summary>
		/// isOnClickTranslate blocks further clicks until a pending request ends. Once a
		/// translation exists, clicks just toggle the text; isShowTranslate is rewritten only when
		/// the key is already present.
		/// </summary>
		void OnTranslate(GameObject go)
		{
			if(isOnClickTranslate)
				return;							

			isOnClickTranslate = true;
			
			if(isTranslated)
			{
				if(isShowTs)
				{
					isShowTs = false;							
							
					if(mDataJson.HasKey("isShowTranslate"))
					{
						mDataJson.Remove("isShowTranslate");
						mDataJson.Add("isShowTranslate", 0);
					}
				
					dialog.realStr = mDataJson.Get("txt").GetString();
					mTranslateBtnLab.text = LanguageManager.GetInstance().GetText("language_translate");
					mTranslateTip.gameObject.SetActive(false);							
				}
				else
				{
					isShowTs = true;
					
					if(mDataJson.HasKey("isShowTranslate"))
					{
						mDataJson.Remove("isShowTranslate");
						mDataJson.Add("isShowTranslate",1);
					}		
					
					dialog.realStr = mDataJson.Get("translateTxt").GetString();
					mTranslateTip.gameObject.SetActive(true);
					mTranslateBtnLab.text = LanguageManager.GetInstance().GetText("re_language_translate");
					mTranslateTip.text = LanguageManager.GetInstance().GetText("language_translated_tip");
				}
				
				isOnClickTranslate = false;
				
			}
			else
			{			
				Translate();
			}			
		}
		#endregion

		/// <summary>
		/// The text with $ removed and every #hex# token stripped is checked first. If nothing
		/// remains, no request is made and translateTxt becomes a copy of txt. Otherwise the target
		/// language comes from parsing the current language name into the Language enum.
		/// </summary>
		void Translate()
		{
			string breakStr = mDataJson.Get("txt").GetString();
			string content_id = breakStr.Replace("$",string.Empty);
			string plainText = breakStr.Replace("$",string.Empty);
				
			// Matches tokens such as #ff00aa# or #1_2#. Each pass removes the first remaining
			// match, so every token found in content_id is removed.
			Regex reg = new Regex(@"(\#[0-9a-fA-F\_]*\#)");
			foreach (Match mat in reg.Matches(content_id)) 
			{		
				plainText = reg.Replace(plainText, string.Empty, 1);
			}
				
			if(string.IsNullOrEmpty(plainText))
			{
				isShowTs = true;				
					
				if(mDataJson.HasKey("isShowTranslate"))
				{
					mDataJson.Remove("isShowTranslate");
					mDataJson.Add("isShowTranslate",1);
				}	
					
				mDataJson.Add("translateTxt", mDataJson.Get("txt").GetString() );	
				return;														
			}
			
			string param = string.Empty;
			
			lang =  LanguageType.GetLangByType((Language)System.Enum.Parse(typeof(Language),LanguageManager.GetInstance().GetLanguage()));
				
			param =  lang.GetTranlateLang();
				
			mBehvaior.StartCoroutine(showWWW(param, mDataJson.Get("txt").GetString()));
		}
		

#region showWWW
		/// <summary>
		/// Sends a GET request to the Microsoft Translator HTTP API with an empty source language
		/// and reads the reply as text. On an error, only the click guard is released.
		/// </summary>
		IEnumerator showWWW(string param,string content)
		{
			Debug.Log("showWWW");
			string appId = "YOUR_TRANSLATOR_APP_ID";
			
			string urlEncode = "http://api.microsofttranslator.com/v2/Http.svc/Translate?appId=" + appId 
			+ "&text=" + ToUrlEncode(content)  + "&from=" + "&to=" + param  + string.Empty;
			Debug.Log("showWWW urlEncode:" + urlEncode.Replace(appId, "***"));
			WWW www = new WWW(urlEncode);
			
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{			
				string strResponse = www.text;
				www.Dispose(); 
				
				// Greedy match from the first > to the last <. Example: <string>Hola</string>
				// matches >Hola<, and removing the angle brackets leaves Hola.
				string  pattern = ">([\\S\\s]*)<";
				
				Regex r = new Regex(pattern);
				if(r.IsMatch(strResponse))
				{
					Match m = r.Match(strResponse);
					
					hadTranslateCon = m.Groups[0] +"";
					hadTranslateCon = hadTranslateCon.Replace("<", string.Empty);
					hadTranslateCon = hadTranslateCon.Replace(">", string.Empty);
					
					
					isShowTs = true;
					
					if(mDataJson.HasKey("isShowTranslate"))
					{
						mDataJson.Remove("isShowTranslate");
						mDataJson.Add("isShowTranslate",1);
					}
					
					mDataJson.Add("translateTxt",hadTranslateCon);
					dialog.realStr = hadTranslateCon;

                    // Stores the translated JSON in the manager's in-memory dialog, found by the
                    // message's time string.
                    FriendChatDataManager.GetInstance().
                        UpDataChatJson(mParentC.GetCurrentGpId(), mDataJson.Get("time").GetString(), mDataJson);		
				}		
				
				// These run even when the reply had no match, so the bubble counts as translated
				// without a translateTxt.
				isTranslated = true;
				mTranslateTip.gameObject.SetActive(true);
				mTranslateBtnLab.text = LanguageManager.GetInstance().GetText("re_language_translate");				
				mTranslateTip.text = LanguageManager.GetInstance().GetText("language_translated_tip");
				
				isOnClickTranslate = false;
			}
			else
			{				
				Debug.Log("@@@@@@@string.IsNullOrEmpty (www.error)");
				isOnClickTranslate = false;
			}
		}
		
		/// <summary>
		/// Percent-encodes each UTF-8 byte that is not an ASCII letter or digit, in lowercase hex.
		/// Example: a space becomes %20, and é (bytes C3 A9) becomes %c3%a9.
		/// </summary>
		public string ToUrlEncode(string strCode)
	    {
			System.Text.StringBuilder sb = new System.Text.StringBuilder(); 
			
			byte[] bytes=System.Text.Encoding.UTF8.GetBytes(strCode);  
			
			
			for (int i=0;i<bytes.Length;i++)
			{
				string strBt=System.Convert.ToChar(bytes[i]).ToString();
				Regex reg = new Regex(@"^[A-Za-z0-9]+$");
				if(reg.IsMatch(strBt))
				{
					sb.Append(strBt);
				}
				else
				{
					sb.Append("%"+System.Convert.ToString(bytes[i],16).PadLeft(2, '0'));
				}
			}
			return (sb.ToString());
        }
		#endregion

		#endregion
	}
}
