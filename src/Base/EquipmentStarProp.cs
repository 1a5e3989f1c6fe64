/*
 * Builds the strengthen or breakthrough property panel of an equipment tip. Create instantiates
 * the prefab and the constructor looks up its widgets by name through the behavior. Init(equipId)
 * then loads the item's data, fills the additive property list and shows the star rating, and
 * finally fills the master property list. Ids that HeroManager knows as hero equipment get a star
 * string in a label; any other id is looked up as a medal, and its stars are shown by toggling
 * child objects. Init must run before RefreshPithyProp, because that method reads mEquipmentBll
 * and mEquipmentId, which Init sets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Base
{
    /** 强化或者突破属性*/
    public class EquipmentStarProp
    {
        /// <summary>
        /// Asset name of the prefab that Create instantiates.
        /// </summary>
        public const string EQUIP_INTENSIFY_PROP = "EquipIntensifyProp";
        /** 装备显示BLL*/
        private HeroEquipTipBLL mEquipTipBLL;
        private EquipmentBLL mEquipmentBll;
        /** 装备信息*/
        private HeroEquipmentInfo mEquipInfo;
        private string mEquipmentId;
        private LSharpBehavior mBehavior;
        /**进阶阶级*/
        private UILabel mAdvLab;
        /**大师露珠*/
        private UILabel mStarMasterLab;
        private UILabel mStarMasterVal;
        /** 属性对象*/
        private GameObject mPropItem;
        /** 属性列表*/
        private GameObject mPropSite;
        /** 露珠大师属性*/
        private GameObject mPithyPropSite;
        private GameObject mBg;
        private GameObject mBg1;
        /// <summary>
        /// 奖章星星
        /// </summary>
        private GameObject mMedalStars;

        /// <summary>
        /// Widget lookups happen here, so the behavior must already carry the prefab's named
        /// controls.
        /// </summary>
        public EquipmentStarProp(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
        }

        public void InitModel()
        {
            mBg = mBehavior.GetCtrl("EquipmentTip_IntensifyPR_sprite");
            mBg1 = mBehavior.GetCtrl("EquipmentTip_IntensifyPR_sprite1");
            mStarMasterLab = mBehavior.GetLabel("EquipmentTip_starMaster_lab");
            mStarMasterVal = mBehavior.GetLabel("StarMaster_Val");
            mPropItem = mBehavior.GetCtrl("EquipmentTip_IntensifyProp_Obj");
            mPropSite = mBehavior.GetCtrl("EquipmentTip_IntensifyList_Table");
            mPithyPropSite = mBehavior.GetCtrl("PithyProp_Site");
            mAdvLab = mBehavior.GetLabel("EquipmentTip_TopBaseStar_Obj");
            mMedalStars = mBehavior.GetCtrl("MedalTip_Stars");
            // The master caption stays hidden until RefreshPithyProp finds the id among hero
            // equipment.
            mStarMasterLab.gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns the controller attached to the new object, and the caller still has to call Init
        /// to fill it.
        /// </summary>
        public static EquipmentStarProp Create(GameObject parent)
        {
            GameObject obj = AssetBundleLoad.Instance.CreateGameObject(EQUIP_INTENSIFY_PROP);
			NGUIUtility.SetParent(obj, parent);
            EquipmentStarProp starProp = BaseBehavior.GetControllerObj<EquipmentStarProp>(obj);

            return starProp;
        }

        public void Init(string equipId)
        {
            mEquipmentId = equipId;
            mEquipTipBLL = new HeroEquipTipBLL();
            mEquipTipBLL.RefreshData(equipId);
            mEquipmentBll = new EquipmentBLL();
            mEquipmentBll.RefreshData(equipId);

            // Old rows are purged first so that repeated Init calls don't stack rows. mPropItem is
            // handed to each created row as its template.
            BJUtility.PurgeChildren(mPropSite, false, false);
            foreach (KeyValuePair<string, string> kvp in mEquipmentBll.GetAdditiveProp())
            {
                HeroIntensifyItemController.Create(mPropItem, mPropSite, kvp.Key, kvp.Value, string.Empty);
            }
            // Layout runs now and again two frames later through Repostion, so rows created in
            // this call are positioned once more after they have had a frame to update.
            mPropSite.GetComponent<UITable>().Reposition();
            mBehavior.StartCoroutine(Repostion(mPropSite));

            // A hero equipment id gets a star string. Otherwise the id is read as a medal: a medal
            // with 3 stars and five star children shows the first child of children 0–2 and hides
            // it on children 3–4.
            int star = 0;
            if (HeroManager.GetInstance().GetHeroInfoById(equipId) != null)
            {
                star = HeroManager.GetInstance().GetHeroInfoById(equipId).GetStar();
                mAdvLab.gameObject.SetActive(true);
                mMedalStars.SetActive(false);
                mAdvLab.text = BJUtility.CreateStar(star, "xx|");
            }
            else
            {

                star = MedalManager.GetInstance().GetMedalInfoById(equipId).GetStar();
                mAdvLab.gameObject.SetActive(false);
                mMedalStars.SetActive(true);
                for (int i = 0; i < mMedalStars.transform.childCount; i++)
                {
                    mMedalStars.transform.GetChild(i).GetChild(0).gameObject.SetActive(i < star);
                }
            }
            RefreshPithyProp();
        }

        /// <summary>
        /// 刷新露珠属性
        /// </summary>
        public void RefreshPithyProp()
        {
            // Only ids found as hero equipment reveal the caption; the value label is written in
            // every case.
            if (HeroManager.GetInstance().GetHeroInfoById(mEquipmentId) != null)
            {
                mStarMasterLab.gameObject.SetActive(true);
            }
            // The master level belongs to the role wearing this piece. The result of
            // FindRoleByEquip is passed straight to GetHeroPithyLevel.
            int charactorId = HeroManager.GetInstance().FindRoleByEquip(mEquipmentId);
            int level = HeroManager.GetInstance().GetHeroPithyLevel(charactorId);
            string stringText = LanguageManager.GetInstance().GetText("strengthenMasterlevel");
            // The localized template is formatted with the level and wrapped in parentheses, e.g.
            // level 3 with a template such as "Lv{0}" gives "(Lv3)".
            stringText = "(" + string.Format(stringText, level) + ")";
            mStarMasterVal.text = stringText;
            mStarMasterLab.text = LanguageManager.GetInstance().GetText("pithy_Master") + "：";
            // At level 0 the method returns before purging, so any rows already in mPithyPropSite
            // stay as they were.
            if (level == 0)
            {
                return;
            }
            BJUtility.PurgeChildren(mPithyPropSite, false, false);
            foreach (KeyValuePair<string, string> kvp in mEquipmentBll.GetPithyMasterProp(level))
            {
                HeroIntensifyItemController.Create(mPropItem, mPithyPropSite, kvp.Key, kvp.Value, string.Empty);
            }
            mPithyPropSite.GetComponent<UITable>().repositionNow = true;
            mBehavior.StartCoroutine(Repostion(mPithyPropSite));
        }

        /// <summary>
        /// Each yield of 0 defers by one frame. After two frames the table is flagged to reposition
        /// on its next update.
        /// </summary>
        private IEnumerator Repostion(GameObject go)
        {
            yield return 0;
            yield return 0;
            go.GetComponent<UITable>().repositionNow = true;
        }

        public void ShowUnDress()
        {
            // Moves the panel to a fixed local position and swaps which background sprite is
            // shown, for the undress layout.
            mBehavior.gameObject.transform.localPosition = new Vector3(368.5f, -151.4f, 0);
            mBg.SetActive(false);
            mBg1.SetActive(true);
        }
    }
}
