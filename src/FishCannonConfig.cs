/*
 * Holds cannon and bullet settings whose defaults Init overwrites from JSON; the catch rate is
 * drawn once per Init between caughtRateBegin and caughtRateEnd, so 0.6 and 0.8 give a value in
 * that range.
 */
using UnityEngine;

public class FishCannonConfig {
	public float bulletSpeed_ = 1;
    public float cannonCD_;
    public int sceneId_;
    public int netScale_ = 1;
    public float caughtRate_ = 0.9f;

    public void Init(JsonValue json)
    {
        var caughtRateBegin = json.Get("caughtRateBegin").GetFloat();
        var caughtRateEnd = json.Get("caughtRateEnd").GetFloat();
        caughtRate_ = UnityEngine.Random.Range(caughtRateBegin,caughtRateEnd);
        netScale_ = json.Get("netScale").GetInt();
        sceneId_ = json.Get("sceneId").GetInt();
        cannonCD_ = json.Get("cannonCd").GetFloat();
        bulletSpeed_ = json.Get("bulletSpeed").GetFloat();
    }
}
