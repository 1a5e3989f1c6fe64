/*
 * Drives the promotion area of the hero info panel. Create instantiates the prefab, parents it,
 * fetches the controller from the object and calls Init. The constructor looks up the widgets,
 * holds the tutorial pause as not ready, and subscribes to the hero data refresh event. Init
 * reloads the promotion data and then either shows the can-do panel at max star or builds the
 * promoting sub-panel, after which it releases the tutorial pause. RefreshPromotePanel makes the
 * same choice whenever the event fires.
 */
using UnityEngine;
namespace Base
{
    public class HeroPromoteController
    {
        private const string HERO_PROMOTE_PATH = "HeroInfo_RightPromote_Obj";
        private const string HERO_REFRESH_DATA = "refresh_hero_data";
        /// <summary>
        /// Kept as an array so BJUtility.RefreshTextPair can refresh every listed text pair in one
        /// call.
        /// </summary>
        public BJLanguageTextPair[] texts = new BJLanguageTextPair[1];
        public BJLanguageTextPair promoteTitle;
        public GameObject canDoPromoteObj;
        public GameObject promotingObj;
        private HeroPromotingController mPromoting;
        private LSharpBehavior mBehavior;
        
        public HeroPromoteController(LSharpBehavior behavior)
        {
            mBehavior = behavior;
			
			//设置一个暂停状态，对应教程的暂停
			GuidePause.SetReady(mBehavior.gameObject,false);
			
            InitModel();
            BJUtility.RefreshTextPair(texts);
            // OnDestroy removes this same listener; without that call the registration would
            // outlive the panel.
            EventNotificationCenter.GetInstance().AddListener(HERO_REFRESH_DATA, RefreshPromotePanel);
        }
        private void InitModel()
        {
            texts[0] = mBehavior.GetTextPair("HeroInfo_RightPromoteTitle_Label");
            // The title label is looked up but kept hidden.
            texts[0].label.gameObject.SetActive(false);
            
            canDoPromoteObj = mBehavior.GetCtrl("HeroInfo_CanDoPromote_Obj");
            promotingObj = mBehavior.GetCtrl("HeroInfo_Promoting_Obj");
        }
        /// <summary>
        /// Init is called here, after the controller has been built and its widgets found, so the
        /// data refresh and panel choice always see initialized fields.
        /// </summary>
        public static HeroPromoteController Create(GameObject parent)
        {
            GameObject uiGameObject = AssetBundleLoad.Instance.CreateGameObject(HERO_PROMOTE_PATH);
            NGUIUtility.SetParentToIdentity(uiGameObject, parent);
            HeroPromoteController controller = BaseBehavior.GetControllerObj<HeroPromoteController>(uiGameObject);
            controller.Init();
            return controller;
        }
        private void Init()
        {
            HeroInfo info = HeroManager.GetInstance().GetHeroInfo();
            // The BLL model is rebuilt before the panel is chosen, so whichever sub-panel is
            // created reads current promotion data.
            HeroDataManager.GetInstance().GetHeroPromoteBLL().RefreshPromoteData();
            if (info.GetStar() >= HeroManager.GetInstance().GetHeroMaxStar())
            {
                ShowCanDoPromotePanel();
            }
            else
            {
                mPromoting = HeroPromotingController.Create(promotingObj);
            }
			
			//对应教程的暂停
			GuidePause.SetReady(mBehavior.gameObject,true);
        }
        public void OnDestroy()
        {
            EventNotificationCenter.GetInstance().RemoveListener(HERO_REFRESH_DATA, RefreshPromotePanel);
        }
        /// <summary>
        /// At max star, every call creates another HeroCanDoPromoteController. Below max, only an
        /// existing promoting sub-panel is refreshed, so if Init took the max-star branch nothing
        /// happens.
        /// </summary>
        public void RefreshPromotePanel()
        {
            HeroInfo info = HeroManager.GetInstance().GetHeroInfo();
            if (info.GetStar() >= HeroManager.GetInstance().GetHeroMaxStar())
            {
                ShowCanDoPromotePanel();
            }
            else
            {
                RefreshPromotingPanel();
            }
        }
        private void ShowCanDoPromotePanel()
        {
            HeroCanDoPromoteController.Create(canDoPromoteObj);
            promotingObj.SetActive(false);
        }
        private void RefreshPromotingPanel()
        {
            if (mPromoting != null)
            {
                mPromoting.RefreshInfo();
            }
        }
    }
}
