/*
 * Lazily created singleton whose methods each forward to a static Create on a dialog, tip or
 * effect controller. Most return the GameObject that controller produces. Overloads differ only in
 * which options they pass on, such as callbacks, colour, font size or whether the tip shows
 * immediately. CreateBattleBrokenScreenPanel returns nothing and ignores any result. The class
 * adds no state of its own beyond the instance.
 */
using UnityEngine;
using Base;
using TalraTo;
using BattleUI;

public class BasicWidgetFactory
{
    private BasicWidgetFactory()
    {

    }

    /// <summary>
    /// The constructor is private, so this is the only way to get the instance, created on first
    /// call.
    /// </summary>
    public static BasicWidgetFactory GetInstance()
    {
        if (instance_ == null)
        {
            instance_ = new BasicWidgetFactory();
        }
        return instance_;
    }

    public GameObject CreateInfoDlg(string text)
    {
        return ConfirmDlg.CreateInfo(text);
    }

    public GameObject CreateInfoDlg(UIEventListener.VoidDelegate closeFun, string text)
    {
        return ConfirmDlg.CreateInfo(closeFun, text);
    }

    public GameObject CreateConfirmDlg(UIEventListener.VoidDelegate confirmFun, UIEventListener.VoidDelegate closeFun, string text)
    {
        return ConfirmDlg.CreateConfirm(confirmFun, closeFun, text);
    }

    /// <summary>
    /// Font size defaults to 35 when only text and point are given.
    /// </summary>
    public GameObject CreateLightTip(string text, Vector3 point, int fontSize = 35)
    {
        return LightTipController.Create(text, point, fontSize);
    }

    public GameObject CreateLightTip(string text)
    {
        return LightTipController.Create(text);
    }

    /// <summary>
    /// Weak tips show immediately by default, unlike knapsack and eidolon experience tips, whose
    /// flag defaults to false.
    /// </summary>
    public GameObject CreateWeakTip(string text, bool isShowImmediately = true)
    {
        return WeakTipController.Create(text, isShowImmediately);
    }

    public GameObject CreateWeakTip(string text, Color colorVal)
    {
        return WeakTipController.Create(text, colorVal);
    }

    public GameObject CreateWeakTip(string text, SystemDelegate.GoDelegate callback)
    {		
        return WeakTipController.Create (text, callback);
    }
	
    public GameObject CreateWeakTip(string text, SystemDelegate.GoDelegate callback, Color colorVal, bool isShowImmediately = true)
    {
        return WeakTipController.Create (text, callback, colorVal, isShowImmediately);
    }

    public GameObject CreateKnapsackTip(KnapsackItem knapsackItem, bool isCost = false, bool isShowImmediately = false)
    {
        return KnapsackTipController.Create(knapsackItem, isCost, isShowImmediately);
    }

    public GameObject CreateRewardTip(RewardInfo reward)
    {
        return RewardTipController.Create(reward);
    }

    public GameObject CreateRobRewardTip(RewardInfo reward)
    {
        return RobRewardTipController.Create(reward);
    }

    /// <summary>
    /// parentTh defaults to null and isIncrease to true.
    /// </summary>
    public GameObject CreateHeroPropTip(string content, Transform parentTh = null, bool isIncrease = true)
    {
        return HeroPropWeakTipController.Create(content, parentTh, isIncrease);
    }

    public GameObject CreateEidolonExpTip(int expVal, int eidolonId, bool isShowImmediately = false)
    {
        return EidolonExpTipController.Create(expVal, eidolonId, isShowImmediately);
    }

    public GameObject CreateBattleValTip(int oldVal, int newVal)
    {
        return BattleValTipController.Create(oldVal, newVal);
    }

    public GameObject CreateEidolonLotHintTip(JsonValue json)
    {
        return EidolonLotHintController.Create(json);
    }

    public GameObject CreateEisolonLeveUpTip(int level)
    {
        return EidolonLvEffectController.Create(level);
    }

    public GameObject CreateEidolonStepEffect(GameObject parent)
    {
        return EidolonStepEffectController.Create(parent);
    }

    public GameObject CreateEidolonStepMoveEffect(Transform from, Transform to)
    {
        return EidolonStepMoveEffectController.Create(from, to);
    }

    public GameObject CreateEidolonInfoTip(int eidolonId, bool isTransition = false)
    {
        return EidolonInfoController.Create(eidolonId, isTransition);
    }

    public void CreateBattleBrokenScreenPanel(string name)
    {
        BattleBrokenScreenPanelController.Create(name);
    }

    /// <summary>
    /// The constants below hold namespace-qualified controller type names matching the using
    /// directives.
    /// </summary>
    private static BasicWidgetFactory instance_ = null;
    private const string confirmDlgModuleName_ = "TalraTo.ConfirmDlg";
    private const string lightTipModuleName_ = "Base.LightTipController";
    private const string weakTipModuleName_ = "Base.WeakTipController";
    private const string knapsackTipModuleName_ = "Base.KnapsackTipController";
    private const string playerInfoModuleName_ = "Base.PlayerInfoController";
    private const string heroPropModeleName_ = "Base.HeroPropWeakTipController";
    private const string rewardInfoModelName_ = "Base.RewardTipController";
    private const string robRewardTipController = "Base.RobRewardTipController";
    private const string eidolonExpTipModelName_ = "Base.EidolonExpTipController";
    private const string battleValTipModelName_ = "Base.BattleValTipController";
    private const string eidolonLotHintModelName_ = "Base.EidolonLotHintController";
    private const string eidolonLevelUpModelName_ = "Base.EidolonLvEffectController";
    private const string eidolonStepEffectName_ = "Base.EidolonStepEffectController";
    private const string eidolonStepMoveEffectName_ = "Base.EidolonStepMoveEffectController";
    private const string eidolonInfoName_ = "Base.EidolonInfoController";
    private const string battleBrokenScreenPanel_ = "BattleUI.BattleBrokenScreenPanelController";
}
