/*
 * Holds an artifact's combat stats and skills, parsed from a JSON node. The JSON constructor reads
 * the numeric stats and snapshots them into orignInfo_ before it parses skills. It then splits the
 * skills array into one normal skill and a map of the rest keyed by id. When no normal skill is
 * given, a default one is built from the artifact id.
 */
using UnityEngine;
using System.Collections.Generic;

public class ArtifactAgentInfo {

    protected int artifactId_ = 880001;
    protected int attack_;
    protected int hp_;
    protected int armor_;
    protected int magicArmor_;
    protected bool isAttack_ = true;
    protected Dictionary<int, SkillInfo> skills_;
    protected SkillInfo normalSkill_;
    private int StarSkillHandCount = 0;

    public ArtifactAgentInfo orignInfo_;

    /// <summary>
    /// On a null JSON node every field keeps its default, and skills_, normalSkill_ and orignInfo_
    /// stay null.
    /// </summary>
    public ArtifactAgentInfo(JsonValue json)
    {
        if (!json.IsNull())
        {
            artifactId_ = JsonUtility.GetInt(json, "artifactId", 880001);
            attack_ = JsonUtility.GetInt(json, "attack", 0);
            hp_ = JsonUtility.GetInt(json, "hp", 0);
            armor_ = JsonUtility.GetInt(json, "armor", 0);
            magicArmor_ = JsonUtility.GetInt(json, "magicArmor", 0);
            // Clone copies no skills and runs before skills are parsed, so orignInfo_ holds only
            // the id, stats and star count.
            orignInfo_ = Clone();
            JsonValue skillJson = json.Get("skills");
            InitAgentSkillsInfo(skillJson);
        }
    }
    /// <summary>
    /// Only the stats get defaults here; skills_, normalSkill_ and orignInfo_ stay null.
    /// </summary>
    public ArtifactAgentInfo()
    {
        artifactId_ = 880001;
        attack_ = 0;
        hp_ = 0;
        armor_ = 0;
        magicArmor_ = 0;
    }
    public ArtifactAgentInfo Clone()
    {
        return new ArtifactAgentInfo
        {
            artifactId_ = artifactId_,
            attack_ = attack_,
            hp_ = hp_,
            armor_ = armor_,
            magicArmor_ = magicArmor_,
            StarSkillHandCount = StarSkillHandCount,
        };
    }

    protected void InitAgentSkillsInfo(JsonValue skillJson)
    {
        skills_ = new Dictionary<int, SkillInfo>();
        normalSkill_ = null;
        for (int i = 0; i < skillJson.GetLength(); ++i )
        {
            JsonValue node = skillJson.Get(i);
            SkillInfo skill = new SkillInfo(node);
            // If several normal skills appear, the last one wins.
            if (skill.IsNormal())
            {
                if (normalSkill_ != null)
                {
                }
                normalSkill_ = skill;
            }
            else
            {
                // Keyed by the node's id, so a repeated id replaces the earlier skill.
                skills_[node.Get("id").GetInt()] = skill;
            }
        }
        // The fallback uses SkillInfo(int, bool), which gives id artifactId_ * 1000 and isLong
        // true; the default id 880001 gives 880001000.
        if (normalSkill_ == null)
        {
            normalSkill_ = new SkillInfo(artifactId_, true);       
        }
    }
    public void SetStarCount(int count)
    {
        StarSkillHandCount = count;
    }
    public int GetID()
    {
        return artifactId_;
    }
    public int GetAttack()
    {
        return attack_;
    }
    public int GetHP()
    {
        return hp_;
    }
    public int GetArmor()
    {
        return armor_;
    }
    public int GetMagicArmor()
    {
        return magicArmor_;
    }
    public SkillInfo GetNormalSkill()
    {
        return normalSkill_;
    }
    public Dictionary<int, SkillInfo> GetSkillMap()
    {
        return skills_;
    }
    public int GetStartSkillCount()
    {
        return StarSkillHandCount;
    }
}
