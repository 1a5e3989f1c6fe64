/*
 * Runs the trusteeship panel. Create instantiates the panel and returns its controller. The
 * constructor caches widgets, sets localized button texts, builds the message through animText and
 * wires three buttons. For the "_zh" or "_tw" language suffix, animText spawns one label per
 * character under MessageLabel; other languages simply show the whole message in MessageLabel.
 * Continue hides bg and shows the message, Close does the reverse, and Stop clears
 * BattlePanelController.isTrusteeship and ends the panel.
 */
using UnityEngine;
using System.Collections;
using BattleUI;
using System.Collections.Generic;

namespace Base
{
    public class TrusteeshipController
    {
        protected const string GUI_PATH = "TrusteeshipPanel";
        protected LSharpBehavior mBehavior;


        /// <summary>
        /// Static, so each new controller overwrites the root used by OnClickStop.
        /// </summary>
        public static UIComponent mRoot;
        protected GameObject continueBtn;
        protected GameObject stopBtn;
        protected GameObject closeBtn;
        protected UILabel bg;
        protected UILabel MessageLabel;

        private UILabel startTrusteeshipContinue;
        private UILabel startTrusteeshipExit;
        
        protected string message;
        /// <summary>
        /// Each index matches a character position in message.
        /// </summary>
        private List<GameObject> label = new List<GameObject>();
        
         public TrusteeshipController(LSharpBehavior behavior)
        {
            this.mBehavior = behavior;
            mRoot = mBehavior.gameObject.GetComponent<UIComponent>();
            
            bg=mBehavior.GetLabel("bg");
            continueBtn = mBehavior.GetCtrl("continueTrusteeship_btn");
            stopBtn = mBehavior.GetCtrl("stopTrusteeship_btn");
            closeBtn = mBehavior.GetCtrl("Close_Btn");
            MessageLabel = mBehavior.GetLabel("Message_Label");
            // animText runs before the button labels are filled and the handlers wired.
            animText();

            mBehavior.GetLabel("startTrusteeship_continue").text = LanguageManager.GetInstance().GetText("startTrusteeship_continue");
            mBehavior.GetLabel("startTrusteeship_exit").text = LanguageManager.GetInstance().GetText("startTrusteeship_exit");
            
            UIEventListener.Get(continueBtn).onClick = OnClickContinue;
            UIEventListener.Get(stopBtn).onClick = OnClickStop;
            UIEventListener.Get(closeBtn).onClick = OnClickClose;
     
            
        }
        public static TrusteeshipController Create()
        {
            GameObject storyUIPanel = AssetBundleLoad.Instance.CreateGameObject(GUI_PATH);
            return BaseBehavior.GetControllerObj<TrusteeshipController>(storyUIPanel);
        }
        
        
        private void animText ()
        {
            message = LanguageManager.GetInstance().GetText("trusteeship_label");
            BJDebug.Log(message);
            if (LanguageManager.GetInstance().GetLanguageSuffix() == "_zh" || LanguageManager.GetInstance().GetLanguageSuffix() == "_tw")
            {
                for (int i = 0; i < message.Length; i++)
                {
                    //动态加载
                    label.Add(AssetBundleLoad.Instance.CreateGameObject("MessageLabel"));


                    //设置label组件 
                    label[i].GetComponent<UILabel>().text = message.Substring(i, 1);

                    //设置位置
                    label[i].transform.parent =MessageLabel.transform;
                    // Characters are spaced 0.15 world units apart, with index 3 at MessageLabel's
                    // x, e.g. i = 0 sits at x - 0.45.
                    label[i].transform.position = new Vector3(MessageLabel.transform.position.x+0.15f * (i - 3), MessageLabel.transform.position.y, MessageLabel.transform.position.z);
                    label[i].transform.localScale = new Vector3(1f, 1f, 1f);

                    Debug.Log(label[i].GetComponent<UILabel>().text);

                    //开启协程
                    mBehavior.StartCoroutine(anim());
                 
                }
            }
            else
            {
                MessageLabel.gameObject.SetActive(true);
                MessageLabel.text = message;
            }
        }


        public void OnDestroy ()
        {
            BJDebug.LogCG("--------------------------------");
        }
        

        //设置动画效果

       
        IEnumerator anim()
        {
            // Loops forever, enlarging each character to 85 for 1.2 s and then back to 70, through
            // every character except the last.
            while(true) 
            {
                for (int i = 0; i < message.Length-1; i++)
                {
                    label[i].GetComponent<UILabel>().fontSize = 85;
                    yield return new WaitForSeconds(1.2f);
                    label[i].GetComponent<UILabel>().fontSize = 70;
                }
            }
        }





        private void OnClickClose (GameObject go)
        {
            bg.gameObject.SetActive(true);
            MessageLabel.gameObject.SetActive(false);
        }

        private void OnClickStop (GameObject go)
        {
            // The static flag is cleared before the panel is ended.
            BattlePanelController.isTrusteeship = false;
            Debug.Log(BattlePanelController.isTrusteeship);
            mRoot.End();
        }

        private void OnClickContinue (GameObject go)
        {
            bg.gameObject.SetActive(false);
            MessageLabel.gameObject.SetActive(true);
        }

    }
}
