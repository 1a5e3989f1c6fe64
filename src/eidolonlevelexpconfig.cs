/*
 * Holds one experience row keyed by an eidolon's initial star and level, read through three
 * getters that return the matching properties unchanged.
 */
using UnityEngine;

public class EidolonLevelExpConfig {
    public EidolonLevelExpConfig () {}

    public int eidolonInitStar {
        get;
        set;
    }
    public int level {
        get;
        set;
    }
    public int exp {
        get;
        set;
    }

    public int GetInitStar () {
        return eidolonInitStar;
    }

    public int GetLevel () {
        return level;
    }

    public int GetExp () {
        return exp;
    }
}
