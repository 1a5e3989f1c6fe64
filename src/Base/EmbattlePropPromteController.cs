/*
 * Shows the team attribute bonus earned by fielding several eidolons of one nature. The
 * constructor binds the widgets and loads the bonus table, which is keyed by the matching-nature
 * count. It then builds one description row per table entry and wires the buttons that open and
 * close the detail panel. Show takes the current team and dragon ids and counts the largest
 * same-nature group, plus the dragon. It looks that count up in the table and shows either the
 * bonus text and tier sprites or a not-enough message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Base
{
    public class EmbattlePropPromteController
    {
        /// <summary>
        /// Sprite-name prefix; the matching-nature count is appended to it, so a count of 3 selects
        /// the sprite whose name ends in 3.
        /// </summary>
        public const string PROP_SPRITE_PR = "bz_sxjc_0";
        public GameObject propBtn;
        public GameObject detailObj;
        public UISprite propValSp;
        public UISprite propTipTitleSp;
        public GameObject propNullObj;

        /// <summary>
        /// 队伍属性加成表
        /// </summary>
        private Dictionary<int, BattleProp> mTeamPropPromtConfig = new Dictionary<int, BattleProp>();
        private LSharpBehavior mBehavior;
        private BJLanguageTextPair prop_promt_now_title_label;
        private UILabel prop_promt_title_lab;
        private UILabel prop_promt_now_prom_label;
        private GameObject mItemPre;
        private GameObject mCloesBtn;
        private UIGrid mGrid;
        /// <summary>
        /// Localized row-title format; InitUI passes the count as its only argument.
        /// </summary>
        private string mConfigDesString;
        /// <summary>
        /// Localized bonus format taking the attribute name and the percentage produced by
        /// ConverseRate.
        /// </summary>
        private string mConfigPromValueString;
        private DragonConfig mDragonConfig =null;  // 龙的配置信息，用于确定共鸣属性加成
      

        public EmbattlePropPromteController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            prop_promt_now_title_label = mBehavior.GetTextPair("prop_promt_now_title_label");
            prop_promt_now_title_label.Refresh();

            prop_promt_title_lab = mBehavior.GetLabel("prop_promt_title_lab");
            prop_promt_title_lab.text = LanguageManager.GetInstance().GetText("prop_promt_title_lab");

            prop_promt_now_prom_label = mBehavior.GetLabel("prop_promt_now_prom_label");

            mGrid = mBehavior.GetGrid("prop_promt_obj_Grid"); ;
            mCloesBtn = mBehavior.GetCtrl("prop_promt_obj_close");
            mItemPre = mBehavior.GetCtrl("prop_promt_des_title_label");
            propBtn = mBehavior.GetCtrl("prop_promt_btn");
            detailObj = mBehavior.GetCtrl("prop_tip_obj");

            propValSp = mBehavior.GetSprite("prop_val");
            propTipTitleSp = mBehavior.GetSprite("prop_promt_now_val_sprite");
            propNullObj = mBehavior.GetCtrl("prop_null");

            mConfigDesString = LanguageManager.GetInstance().GetText("prop_promt_des_title_label");
            mConfigPromValueString = LanguageManager.GetInstance().GetText("prop_promt_now_prom_label");            
            //数据加载


            mTeamPropPromtConfig = EmbattleManager.GetInstance().GetTeamStrengthenConfig();
            // InitUI builds its rows from the table loaded just above, so the load must come
            // first; the rows are built once, here.
            InitUI();
            //事件初始化
            UIEventListener.Get(mCloesBtn).onClick = OnClose;
            UIEventListener.Get(propBtn).onClick = OnClickPropProm;     
           
        }

        /// <summary>
        /// Opens the detail panel; OnClose hides it again.
        /// </summary>
        public void OnClickPropProm(GameObject go)
        {
            detailObj.SetActive(true);
        }
      

        /// <summary>
        /// The returned count names the sprite even when the table has no entry for it; in that
        /// case RefreshNowValueUI has already hidden propValSp.
        /// </summary>
        public void Show(int[] teamId, int dragonId)
        {
            int propId = RefreshNowValueUI(teamId, dragonId);
            propValSp.spriteName = PROP_SPRITE_PR + propId;

        }

        /// <summary>
        /// Computes rate / parm * 100, rounds it to two decimals and prints it with "G", so
        /// trailing zeros drop. With parm 1000, a rate of 125 gives "12.5" and a rate of 50 gives
        /// "5".
        /// </summary>
        public static string ConverseRate(float rate , float parm)
        {
            double percent = Math.Round(rate / parm * 100, 2);
            return percent.ToString("G");
        }

        /// <summary>
        /// The dragon config is loaded first because GetSameNatureNum reads mDragonConfig for its
        /// tie-break and its bonus. A count with a table entry shows the bonus and tier sprites and
        /// hides the empty marker; any other count shows the not-enough text and hides both
        /// sprites.
        /// </summary>
        private int RefreshNowValueUI(int[] teamId, int dragonId)
        {
            mDragonConfig = DragonManager.GetInstance().GetConfigById(dragonId);
            int id = GetSameNatureNum(teamId, dragonId);
            if (mTeamPropPromtConfig.ContainsKey(id))
            {
                Dictionary<string,string>.KeyCollection keys = mTeamPropPromtConfig[id].GetPropMap().Keys;
                // Each key rewrites the same label, so when an entry holds several attributes the
                // text left is the one for the last key enumerated.
                foreach (var item in keys)
                {
                    prop_promt_now_prom_label.text = string.Format(mConfigPromValueString, BattleProp.GetPropName(item), ConverseRate(float.Parse(mTeamPropPromtConfig[id].GetPropMap()[item]), 1000));
                 }

                propTipTitleSp.spriteName = PROP_SPRITE_PR + id;
                propTipTitleSp.gameObject.SetActive(true);
                propNullObj.SetActive(false);
                propValSp.gameObject.SetActive(true);


            }
            else
            {
                prop_promt_now_prom_label.text = LanguageManager.GetInstance().GetText("prop_promt_no_enough");
                propNullObj.SetActive(true);
                propValSp.gameObject.SetActive(false);
                propTipTitleSp.gameObject.SetActive(false);
            }
            return id;
        }

        /// <summary>
        /// For each eidolon in the team, counts how many members share its nature, itself included;
        /// ids of 0, non-eidolons and ids without config are skipped in both loops. The largest
        /// count wins, and a tie goes to the group whose nature matches the dragon's. If the
        /// winning nature is the dragon's, one is added. Example: two fire eidolons, one water and
        /// a fire dragon give counts 2, 2, 1, so fire wins with 2 and the result is 3.
        /// </summary>
        private int GetSameNatureNum(int[] teamId, int curDragonId)
        {
            int iCount = 0;
            int iNature = -1;
            for (int i = 0; i < teamId.Length; i++)
            {
                if (teamId[i] == 0 || !GlobalConfig.GetInstance().IsEidolonById(teamId[i]))
                {
                    continue;
                }

                EidolonConfig eidoConfig = EidolonManager.GetInstance().GetEidolonConfig(teamId[i]);
                if (eidoConfig == null)
                {
                    continue;
                }
                int iTmp = 0;
                int nature = -1;
                nature = eidoConfig.GetNature();

                foreach (int item in teamId)
                {
                    if (item == 0 || !GlobalConfig.GetInstance().IsEidolonById(item))
                    {
                        continue;
                    }

                    EidolonConfig otherEido = EidolonManager.GetInstance().GetEidolonConfig(item);
                    if (otherEido == null)
                    {
                        continue;
                    }
                    if (nature == otherEido.GetNature())
                    {
                        iTmp++;
                    }
                }

                // && binds tighter than ||, so this reads: a strictly larger group, or an equal
                // group whose nature is the dragon's.
                if (iCount < iTmp || iCount == iTmp && mDragonConfig != null && nature == mDragonConfig.GetNature())
                {
                    iCount = iTmp;
                    iNature = nature;
                }
                iTmp = 1;
            }

            if (mDragonConfig != null && mDragonConfig.GetNature() == iNature)
            {
                iCount = iCount + 1;
            }
            return iCount;
        }
        /// <summary>
        /// Checks the fixed counts 0 to 9; only counts present in the table produce a row, and rows
        /// are added under the grid in ascending order.
        /// </summary>
        private void InitUI()
        {
            for (int i = 0; i < 10; i++)
            {
                if (mTeamPropPromtConfig.ContainsKey(i))
                {
                    GameObject item = NGUITools.AddChild(mGrid.gameObject, mItemPre);                   
                    // All attributes of one count share a single row, so its text and sprite end
                    // up describing the last attribute enumerated.
                    foreach (KeyValuePair<string, string> kvp in  mTeamPropPromtConfig[i].GetPropMap()) {                         
                        item.GetComponent<UILabel>().text = string.Format(mConfigDesString, i);
                        item.transform.Find("prop_promt_des_prom_label").GetComponent<UILabel>().text = " " + string.Format(mConfigPromValueString, BattleProp.GetPropName(kvp.Key), ConverseRate(float.Parse(kvp.Value), 1000));
                        item.transform.Find("prop_promt_des_val_sprite").GetComponent<UISprite>().spriteName = PROP_SPRITE_PR + i;
                        item.SetActive(true);
                    }
                }
            }
            // Asks the grid to lay out the new rows on its next update.
            mGrid.repositionNow = true;
        }
        private void OnClose(GameObject go)
        {
            detailObj.SetActive(false);
        }


    }
}
