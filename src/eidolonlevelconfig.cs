/*
 * Holds one row of combat stats for a hero or eidolon at a given star and level, set through
 * auto-properties and read through getter methods. GetBattlePro copies the nine flat stats into a
 * new BattleProp, both as fields and as string entries in its prop map. The four growth values are
 * never copied there and are reached only through their own getters.
 */
using UnityEngine;

public class EidolonLevelConfig {
    public EidolonLevelConfig () {}

    public int heroId {
        get;
        set;
    }
    public int eidolonId {
        get;
        set;
    }
    public int star {
        get;
        set;
    }
    public int level {
        get;
        set;
    }
    public int hp {
        get;
        set;
    }
    public int magicArmor {
        get;
        set;
    }
    public int speed {
        get;
        set;
    }
    public int armor {
        get;
        set;
    }
    public int dodge {
        get;
        set;
    }
    public int hit {
        get;
        set;
    }
    public int crit {
        get;
        set;
    }
    public int attack {
        get;
        set;
    }
    public int defyCrit {
        get;
        set;
    }
    public float attackGrowth {
        get;
        set;
    }
    public float hpGrowth {
        get;
        set;
    }
    public float armorGrowth {
        get;
        set;
    }
    public float magicArmorGrowth {
        get;
        set;
    }

    public BattleProp GetBattlePro () {
        BattleProp battlePro = new BattleProp ();
        battlePro.hp = hp;
        battlePro.magicArmor = magicArmor;
        battlePro.speed = speed;
        battlePro.armor = armor;
        battlePro.dodge = dodge;
        battlePro.hit = hit;
        battlePro.crit = crit;
        battlePro.attack = attack;
        battlePro.defyCrit = defyCrit;

        // Each stat is also written into the prop map under its property name as a decimal string,
        // so hp 1200 is stored as "1200" under "hp"; the map and the fields carry the same values.
        battlePro.GetPropMap () ["hp"] = hp.ToString ();
        battlePro.GetPropMap () ["magicArmor"] = magicArmor.ToString ();
        battlePro.GetPropMap () ["speed"] = speed.ToString ();
        battlePro.GetPropMap () ["armor"] = armor.ToString ();
        battlePro.GetPropMap () ["dodge"] = dodge.ToString ();
        battlePro.GetPropMap () ["hit"] = hit.ToString ();
        battlePro.GetPropMap () ["crit"] = crit.ToString ();
        battlePro.GetPropMap () ["attack"] = attack.ToString ();
        battlePro.GetPropMap () ["defyCrit"] = defyCrit.ToString ();

        return battlePro;
    }

    public int GetSpeed () {
        return speed;
    }

    /// <summary>
    /// A positive heroId wins; zero or a negative heroId falls back to eidolonId, so heroId 0 with
    /// eidolonId 305 gives 305.
    /// </summary>
    public int GetRoleID () {
        if (heroId > 0) {
            return heroId;
        }
        return eidolonId;
    }

    public int GetStar () {
        return star;
    }

    public int GetLevel () {
        return level;
    }
    public int GetATK () {
        return attack;
    }
    public int GetHP () {
        return hp;
    }
    /// <summary>
    /// DEF maps to the armor property and MagicDEF to magicArmor.
    /// </summary>
    public int GetDEF () {
        return armor;
    }
    public int GetMagicDEF () {
        return magicArmor;
    }

    public float GetATKGrowth () {
        return attackGrowth;
    }

    public float GetHPGrowth () {
        return hpGrowth;
    }

    public float GetDEFGrowth () {
        return armorGrowth;
    }

    public float GetMagicDEFGrowth () {
        return magicArmorGrowth;
    }
}
