/*
 * Shows a skill detail popup during battle. Create instantiates the SkillInfoPanel asset under the
 * UI anchor, copies the source object's local position and calls Init. Init looks up the widgets,
 * fills them from the skill proxy, the skill config and the buff config, and subscribes to
 * "battle_end_event". ExitPanel removes that listener and destroys the panel, whether a battle end
 * or an outside caller triggers it.
 */
using UnityEngine;
using System;
namespace BattleUI
{
public class BattleSkillShowInfoController
{
    protected GameObject skillIcon;
    protected GameObject buffIcon;
    protected GameObject buffObj;

    protected UILabel skillName;
    protected UILabel skillDesc;
    protected UILabel skillHurt;
    protected UILabel buffDesc;
    protected BJLanguageTextPair cdLabel;

    protected LSharpBehavior mBeh;
    /// <summary>
    /// Only the behaviour is stored here; every widget field stays null until Init runs from
    /// Create.
    /// </summary>
    public BattleSkillShowInfoController(LSharpBehavior behavior)
    {
        mBeh = behavior;
    }

    public static BattleSkillShowInfoController Create(MainSkillProxy mainSkill,GameObject position)
    {
        BattleSkillShowInfoController controller = null;
        GameObject panelObj = AssetBundleLoad.Instance.CreateGameObject("SkillInfoPanel");
        if (panelObj != null)
        {
            NGUIUtility.SetParent(panelObj, UIManager.GetInstance().GetUIAnchor());
            controller = panelObj.GetControllerObj<BattleSkillShowInfoController>();
            // The source's local position is copied as a value, relative to its own parent, onto
            // the panel now parented to the UI anchor.
            panelObj.transform.localPosition = position.transform.localPosition;
        }
        controller.Init(mainSkill);
        return controller;
    }

    protected void Init(MainSkillProxy mainSkill)
    {
        skillIcon = mBeh.GetCtrl("skill_info_icon");
        buffIcon = mBeh.GetCtrl("skill_info_buff_icon");
        buffObj = mBeh.GetCtrl("skill_info_bottom_buff_obj");
        skillName = mBeh.GetLabel("skill_info_name_label");
        skillDesc = mBeh.GetLabel("skill_info_desc_label");
        skillHurt = mBeh.GetLabel("skill_info_mid_label");
        buffDesc = mBeh.GetLabel("skill_info_buff_desc");
        cdLabel = mBeh.GetTextPair("skill_info_cd_time_label");
        RefreshSkillInfoText(mainSkill);
        // Registered after the text is filled and removed again in ExitPanel, which the battle end
        // calls through BattleIsEnd.
        EventNotificationCenter.GetInstance().AddListener("battle_end_event", BattleIsEnd);
    }

    void BattleIsEnd()
    {
        ExitPanel();
    }

    protected void RefreshSkillInfoText(MainSkillProxy mainSkill)
    {
        IconUtility.SetSkillIcons(skillIcon, mainSkill.GetSkillId());
        // The description key is built from the skill id; for example, id 1203 gives
        // "skill_1203_zhandou_desc".
        string descId = string.Format("skill_{0}_zhandou_desc",mainSkill.GetSkillId());
        skillDesc.text = LanguageManager.GetInstance().GetText(descId);
        SkillInfo skillInfo = mainSkill.GetSkillInfo();
        // The level from the skill info selects both the per-star detail text and the cooldown
        // value shown below.
        int skillLevel = skillInfo.GetLevel();
        skillName.text = skillInfo.GetName();
        SkillConfig skillConfig = SkillManager.GetInstance().GetSkillMapByID(mainSkill.GetSkillId());
        skillHurt.text = skillConfig.GetDetailDescByStar(skillLevel);
        cdLabel.Refresh(skillConfig.GetSkillCD(skillLevel).ToString());
        // With no buff type, the buff section is hidden. Otherwise it is shown and its icon
        // refreshed from the config's buff id. It is hidden again if no BuffConfig exists for that
        // id, leaving a refreshed but invisible icon.
        if (skillInfo.GetBuffType() == BuffType.none)
        {
            buffObj.SetActive(false);
        }
        else
        {
            buffObj.SetActive(true);
            int buffId = skillConfig.GetBuffId();
            KnapsackIconView buffView = buffIcon.GetComponent<KnapsackIconView>();
            buffView.Refresh(buffId);
            BuffConfig buffConfig = SkillManager.GetInstance().GetBuffByID(buffId);
            if (buffConfig != null)
            {
                buffDesc.text = buffConfig.GetBuffDesc();
            }
            else
            {
                buffObj.SetActive(false);
            }
        }
    }

    public void ExitPanel()
    {
        EventNotificationCenter.GetInstance().RemoveListener("battle_end_event", BattleIsEnd);
        // The object may already be gone, so it is destroyed only when still present.
        if (mBeh.gameObject != null)
        {
            GameObject.Destroy(mBeh.gameObject);
        }
    }


}
}
