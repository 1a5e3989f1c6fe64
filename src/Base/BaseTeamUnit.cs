/*
 * Manages one team slot in a scene. Init names the slot by position and its model holder by unit
 * index. RefreshCharactor clears the holder and loads a character model into it as a coroutine.
 * The local player's own hero is loaded with its suit equipment and finished by SetHero, which
 * also fires the callback set through SetCallBack and caches the hero. Any other id is finished by
 * SetEidolon. Both paths run SetCharactor, which spawns an effect, attaches the shadow to the
 * model and keeps the model hidden briefly so the effect shows first.
 */
using UnityEngine;
using System.Collections;

namespace Base
{
	public class BaseTeamUnit
    {
        public const string UNITI_INDEX = "unitIndex";
        public const string POS_INDEX = "posIndex";
        public const string EFFECT_PATH = "mainScenedenglurenw_effect";

        private const float WAIT_EFFECT_TIME = 0.25f;

        public GameObject unitIndexObj;
        public GameObject shadowObj;
        /// <summary>
        /// Id of the character now shown, or 0 for an empty slot. It starts at 0, so
        /// RefreshCharactor(0) on a fresh unit returns at once.
        /// </summary>
        private int mCurPlayer;

        /// <summary>
        /// Invoked only on the hero path (SetHero), never for other characters, so it must be set
        /// before RefreshCharactor starts a hero load.
        /// </summary>
        private SystemDelegate.GoDelegate mGoCallBack;

        private LSharpBehavior mBehavior;

        public BaseTeamUnit(LSharpBehavior behavior)
        {
            mBehavior = behavior;

            InitModel();
        }

        private void InitModel()
        {
            unitIndexObj = mBehavior.GetCtrl("UnitIndex");
            shadowObj = mBehavior.GetCtrl("shadow");
        }

        /// <summary>
        /// Clones the template under the parent, activates it and returns the controller that
        /// BaseBehavior attaches to the clone.
        /// </summary>
        public static BaseTeamUnit Create(GameObject parent, GameObject unit)
        {
            GameObject obj = GameObject.Instantiate(unit);

            NGUIUtility.SetParent(obj, parent);
            obj.SetActive(true);

            BaseTeamUnit comp = BaseBehavior.GetControllerObj<BaseTeamUnit>(obj);

            return comp;
        }

        /// <summary>
        /// 给自己定值
        /// </summary>
        public void Init(int posIndex, int unitIndex)
        {
            // For example, posIndex 2 and unitIndex 5 give the names "posIndex2" and "unitIndex5".
            mBehavior.gameObject.name = POS_INDEX + posIndex;
            unitIndexObj.name = UNITI_INDEX + unitIndex;
        }

        /// <summary>
        /// 设置英雄加载完之后的回调方法
        /// </summary>
        public void SetCallBack(SystemDelegate.GoDelegate callBack)
        {
            mGoCallBack = callBack;
        }

        public IEnumerator RefreshCharactor(int playerId)
        {
            // The same id keeps the current model. mCurPlayer is only updated after a load
            // finishes.
            if (mCurPlayer == playerId)
            {
                yield break;
            }

            //清空对应的数据
            NGUIUtility.SetParent(shadowObj, mBehavior.gameObject);
            // SetCharactor parents the shadow under the previous model, so it is moved back to the
            // slot first. Otherwise clearing the holder's children could take it with the old
            // model.
            shadowObj.SetActive(false);
            BJUtility.PurgeChildren(unitIndexObj);

            // Zero or negative ids leave the slot cleared and mark it empty.
            if (playerId <= 0)
            {
                mCurPlayer = 0;
                yield break;
            }

            if (playerId == HeroManager.GetInstance().GetHeroInfo().GetCharactorId())
            {
                yield return mBehavior.StartCoroutine(CharactorFactory.GetInstance().LoadHeroAsnyc(
                    playerId, 
                    HeroManager.GetInstance().GetSuitEquipIds(), 
                    unitIndexObj, 
                    SetHero
                ));
            }
            else
            {
                yield return mBehavior.StartCoroutine(CharactorFactory.GetInstance().LoadCharactorAsync(
                    playerId, 
                    unitIndexObj, 
                    SetEidolon
                ));
            }

            // Recorded only after the load coroutine has completed.
            mCurPlayer = playerId;
        }

        private IEnumerator SetCharactor(GameObject go)
        {
            GameObject effectObj = AssetBundleLoad.Instance.CreateGameObject(EFFECT_PATH);
            NGUIUtility.SetParent(effectObj, unitIndexObj);
            CharactorFactory.GetInstance().AdaptToParentShow(go, false);

            NGUIUtility.SetParent(shadowObj, go);
            // The shadow goes under the model's "mainSceneShadowPos" child when the model has one,
            // and directly under the model when it doesn't.
            Transform sp = go.transform.Find("mainSceneShadowPos");
            if (sp != null)
            {
                NGUIUtility.SetParent(shadowObj, sp.gameObject);
            }
            else
            {
                NGUIUtility.SetParent(shadowObj, go);
            }
            
            shadowObj.SetActive(true);

            //特效出现早于英雄出现
            go.SetActive(false);
            // The model stays inactive for 0.25 s while the effect already plays.
            yield return new WaitForSeconds(WAIT_EFFECT_TIME);
            go.SetActive(true);
        }

        public void HideMe()
        {
            mBehavior.gameObject.SetActive(false);
        }

        private void SetHero(GameObject go)
        {
            // StartCoroutine runs SetCharactor up to its first yield, so the model is already
            // inactive when the callback below receives it.
            mBehavior.StartCoroutine(SetCharactor(go));
            if (mGoCallBack != null)
            {
                mGoCallBack.Invoke(go);
            }

            // Caches the hero model under the current hero id and equipment ids.
            CharactorFactory.GetInstance().CachedHero(HeroManager.GetInstance().GetHeroInfo().GetCharactorId(), HeroManager.GetInstance().GetSuitEquipIds());
        }

        private void SetEidolon(GameObject go)
        {
            mBehavior.StartCoroutine(SetCharactor(go));
        }
	}
}
