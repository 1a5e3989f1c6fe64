/*
 * Shows one arena entry with its rank, name, power, lucky-rank tip and 3D model; the entry is the
 * local player when Init gets null and an opponent otherwise. Init must run first, because it
 * stores the opponent JSON and the rank text that the model loaders, SetVipEffect and OnClickModel
 * read later. SetDragonModel shows a dragon when the dragon id is positive and otherwise falls
 * back to SetHeroModel. Both start LoadHeroModel or LoadCharactorModel on mBehavior. Each loader
 * first clears both parents and places the base effect, and the load callback then adapts the
 * model for UI and adds the rank effect for the top three.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Base{

public class ArenaModelController{
	#region modelResView
	/// <summary>
	/// Prefab created by SetOther under mModelParent on every model load, after both parents are
	/// cleared.
	/// </summary>
	public const string EFFECT_PATH = "denglurenw_effect";	//特效路径
	/// <summary>
	/// Prefix joined with the rank number in SetVipEffect; rank 2 gives "arena_model_effect_2".
	/// </summary>
	public const string VIP_EFFECT_PATH = "arena_model_effect_";
	/// <summary>
	/// Used by Init for entries whose gpId differs from the local player's; LUCKY_SPRITE_NAME is
	/// used for the player's own entries.
	/// </summary>
	public const string NORMAL_SPRITE_NAME = "di_paiming_lan";
	public const string LUCKY_SPRITE_NAME = "di_paiming_zi";

	private GameObject mModelParent;
	private GameObject mEffectParent;
	/// <summary>
	/// Its UIWidget is the render-queue reference passed to WidgetRenderQueueModifier for both the
	/// base effect and the rank effect.
	/// </summary>
	public GameObject mShadowObj;
	#endregion modelResView


	private UILabel mRank;
	private UILabel mName;
	private UILabel mPower;
	private BJLanguageTextPair mItemRankLabel1;
	private BJLanguageTextPair mItemRankLabel2;


	private int vipLv;
	private JsonValue mOpponentInfo;
	private HeroModelInfoBLL mModelBll;
    private ArenaController mArenaC;
    private LSharpBehavior mBehavior;
	private GameObject luckyTip;
	private UISprite luckyBg;
    /// <summary>
    /// Set from the rank text in both branches of Init.
    /// </summary>
    private int mArenaRank;

    public ArenaModelController(LSharpBehavior behavior)
    {
        mBehavior = behavior;
		luckyBg = mBehavior.GetSprite ("lucky_sprite_bg");
        mModelParent = mBehavior.GetCtrl("arena_model_parent");
        mEffectParent = mBehavior.GetCtrl("arena_effect_parent");
        mItemRankLabel1 = mBehavior.GetTextPair("arena_panel_item_rank_text1");
        mItemRankLabel2 = mBehavior.GetTextPair("arena_panel_item_rank_text2");
        mRank = mBehavior.GetLabel("arena_opponentrankvalue_label");
        mName = mBehavior.GetLabel("arena_opponentname_label");
		mShadowObj = mBehavior.GetCtrl ("shadowObj");
		luckyTip = mBehavior.GetCtrl ("arena_model_lucky_tip");
        mPower = mBehavior.GetLabel("arena_opponent_power_value_label");
    }

    public void Init(ArenaController arenaC, JsonValue opponentInfo)

    {
        mArenaC = arenaC;
		// Null means the local player's own entry, and every later method branches on this.
		mOpponentInfo = opponentInfo;

		mItemRankLabel1.Refresh ();
		mItemRankLabel2.Refresh ();
        //玩家自己的头像
        if (opponentInfo == null)
        {
            mRank.text = ArenaManager.GetInstance().GetArenaHeroInfo().GetHeroRank();
            // Only parsed for the player's own entry; the opponent branch reads the int straight
            // from the JSON.
            mArenaRank = int.Parse(ArenaManager.GetInstance().GetArenaHeroInfo().GetHeroRank());
            mName.text = ArenaManager.GetInstance().GetArenaHeroInfo().GetHeroName();
            mPower.text = ArenaManager.GetInstance().GetArenaHeroInfo().GetCombatPower().ToString();
        }
        else // 对方的头像
        {
            mRank.text = mOpponentInfo.Get("arenaRank").ToString();
            mArenaRank = mOpponentInfo.Get("arenaRank").GetInt();
            mName.text = mOpponentInfo.Get("name").ToString();
            mPower.text = mOpponentInfo.Get("battleCombat").ToString();
            // Only set for opponents, so for the player's own entry vipLv keeps whatever value it
            // already had.
            vipLv = mOpponentInfo.Get ("vipLevel").GetInt ();
        }
		// The player's own display (mOpponentInfo null) uses the same sprite as the player's own gpId.
		luckyBg.spriteName = (mOpponentInfo == null || mOpponentInfo.Get("gpId").ToString () == PlayerInfo.GetInstance().GetGpId ()) ? LUCKY_SPRITE_NAME : NORMAL_SPRITE_NAME;

		// int.Parse throws on non-numeric rank text, and the catch then just hides the lucky tip.
		try{
			luckyTip.SetActive(ArenaManager.GetInstance().CheckRankLuckyOrNot (int.Parse (mRank.text)));
		}	
		catch(Exception){
			luckyTip.SetActive (false);
		}

    }

	public void OnClickModel()
	{

		// IsCanBattle already shows any needed tip, so this just stops.
		if (!IsCanBattle ()) {
			return;
		}

		ArenaEmbattleController arenaEmbattleController = ArenaEmbattleController.Create(mArenaC);
		arenaEmbattleController.SetTargetGpId(mOpponentInfo.Get ("gpId").ToString ());
		arenaEmbattleController.SetTargetRank(mOpponentInfo.Get ("arenaRank").ToString ());
		// Init is called after both setters so the embattle controller already has its target.
		arenaEmbattleController.Init ();
	}

    private bool IsCanBattle()
    {
        // The player's own entry (null data) is not clickable, and no tip is shown.
        if (mOpponentInfo == null)
        {
            return false;
        }
        // An opponent row carrying the player's own gpId gets a weak tip instead of a battle.
        if (mOpponentInfo.Get("gpId").ToString() == PlayerInfo.GetInstance().GetGpId())
        {
			string str = LanguageManager.GetInstance ().GetText ("arena_battle_self_tip");
			WeakTipController.Create (str, true);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only starts the loading coroutine on mBehavior and yields once, so finishing this enumerator
    /// does not mean the model has loaded.
    /// </summary>
    public IEnumerator SetHeroModel()
    {
        if (mOpponentInfo == null)
        {
            mModelBll = new HeroModelInfoBLL();
            // RefreshData must come before the equipment list and hero id are read.
            mModelBll.RefreshData();
            List<int> equips = mModelBll.GetEquipList();
            int heroId = mModelBll.GetHeroCharactorId();
            mBehavior.StartCoroutine(LoadHeroModel(heroId, equips));
        }
        else
        {
            int connectId = mOpponentInfo.Get("connectId").GetInt();
            List<int> equips = new List<int>();
            switch (connectId)
            {
                // connectId 1 or 2 loads a hero with its equipment list, and any other value is
                // loaded as a character model by that id.
                case 1:
                case 2:
                    // A null equipmentIds field leaves equips empty, so the hero loads with no
                    // equipment.
                    if (!mOpponentInfo.Get("equipmentIds").IsNull())
                    {
                        for (int i = 0; i < mOpponentInfo.Get("equipmentIds").GetLength(); i++)
                        {
                            equips.Add(mOpponentInfo.Get("equipmentIds").Get(i).GetInt());
                        }
                    }
                    mBehavior.StartCoroutine(LoadHeroModel(connectId, equips));
                    break;
                default:
                    mBehavior.StartCoroutine(LoadCharactorModel(connectId));
                    break;
            }
        }
        yield return 0;
    }

	/// <summary>
	/// 设置龙形象
	/// </summary>
	/// <returns>The dragon model.</returns>
	public IEnumerator SetDragonModel()
	{
		int dragonId =0;
		if (mOpponentInfo == null)
		{
			// The player's own dragon comes from the embattle info with argument 0.
			dragonId = EmbattleManager.GetInstance().GetEmbattleInfo().GetDragonId(0);
		}
		else
		{
			dragonId = mOpponentInfo.Get("dragonId").GetInt();
			
		}
		// A dragon id of 0 or less falls back to the hero model; for example, dragonId 0 leads to
		// SetHeroModel.
		if(dragonId > 0)
		{
            mBehavior.StartCoroutine(LoadCharactorModel(dragonId));
		}
        else
        {
            mBehavior.StartCoroutine(SetHeroModel());
        }

		yield return 0;
	}


	/// <summary>
	/// 加载英雄
	/// </summary>
	/// <returns>The hero model.</returns>
	/// <param name="id">Hero identifier.</param>
	private IEnumerator LoadHeroModel(int id, List<int> darkEquips)
	{
		// SetOther clears the old model and effects before loading, so repeated calls don't stack
		// models.
		SetOther ();
		
		yield return GameManager.GetInstance().StartCoroutine (CharactorFactory.GetInstance ().
				LoadHeroAsnyc (id ,darkEquips , mModelParent, (chGo)=>{
					CharactorFactory.GetInstance().AdaptToUIShow(chGo,false);
					UnityEngine.Object.Destroy (chGo.GetComponent<Collider>());

					SetVipEffect();
				}));
	}

	/// <summary>
	/// 加载配置配置的龙
	/// </summary>
	/// <returns>The dragon model.</returns>
	/// <param name="id">Charactor identifier.</param>
	private IEnumerator LoadCharactorModel(int id)
	{
		// Same sequence as LoadHeroModel, but it loads by character id alone with no equipment.
		SetOther ();
		yield return GameManager.GetInstance().StartCoroutine (CharactorFactory.GetInstance ().
			LoadCharactorAsync (id, mModelParent, (chGo)=>{
					CharactorFactory.GetInstance().AdaptToUIShow(chGo,false);
					UnityEngine.Object.Destroy(chGo.GetComponent<Collider>());

					SetVipEffect();
				}));

	}

	/// <summary>
	/// 设置描边效果
	/// </summary>
	private void SetOther()
	{
		// Both parents are emptied here, so the rank effect from a previous model is removed as
		// well.
		BJUtility.ClearChild(mModelParent);
		BJUtility.ClearChild(mEffectParent);
		GameObject effectObj = AssetBundleLoad.Instance.CreateGameObject(EFFECT_PATH);
		NGUIUtility.SetParent(effectObj, mModelParent);
		// Ties the effect's render order to mShadowObj's widget with an offset argument of 2.
		WidgetRenderQueueModifier.AddIfNull(effectObj, mShadowObj.gameObject.GetComponent<UIWidget>(), 2);
	}

	private void SetVipEffect()
	{
        //前三名特效
        int rank = int.Parse(mRank.text);
        // Only ranks below 4 get an effect; rank 3 loads "arena_model_effect_3", and rank 10 loads
        // nothing.
        if (rank <4)
		{

			GameObject VIPEffect = AssetBundleLoad.Instance.CreateGameObject(VIP_EFFECT_PATH + rank);		
			NGUIUtility.SetParent(VIPEffect, mEffectParent);
			WidgetRenderQueueModifier.AddIfNull(VIPEffect, mShadowObj.gameObject.GetComponent<UIWidget>(), 2);
		}
	}

}
}
