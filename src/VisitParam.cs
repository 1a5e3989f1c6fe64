/*
 * Data bag describing which hero, eidolons and lands to show; every collection starts empty rather
 * than null.
 */
using System.Collections.Generic;

public class VisitParam
{
	private int mHeroId;
	public int HeroId{
		get{return mHeroId;}
		set{mHeroId = value;}
	}

	private Dictionary<string,List<int>> mCanPutMap = new Dictionary<string, System.Collections.Generic.List<int>>();
	public Dictionary<string,List<int>> CanPutMap{
		get{return mCanPutMap;}
		set{mCanPutMap = value;}
	}
	
	private List<int> mEidolonList = new List<int>();
	public List<int> EidolonList{
		get{return mEidolonList;}
		set{mEidolonList = value;}
	}
	
	private List<string> mLandData = new List<string>();
	public List<string> LandData{
		get{return mLandData;}
		set{mLandData = value;}
	}
	
	private Dictionary<string,LandController> mLandControllerMap = new Dictionary<string, LandController>();
	public Dictionary<string,LandController> LandControllerMap{
		get{return mLandControllerMap;}
		set{mLandControllerMap = value;}
	}

	private bool mIsVisit;
	/// <summary>
	/// When this is false, MainSceneLoadRole fills the hero, eidolons, lands and land controllers
	/// from the game managers instead of using the values set here.
	/// </summary>
	public bool IsVisit{
		get{return mIsVisit;}
		set{mIsVisit = value;}
	}
}
