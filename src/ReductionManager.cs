/*
 * Singleton that holds one pending navigation path as JSON and reopens it when the main scene
 * starts. The private constructor subscribes StartNewScene to "start_new_scene2" and Logout to
 * "logout", so listeners exist from the first GetInstance call. Logout and a successful reopen
 * clear the path. mLastGuideId starts at -1, meaning no guide id is set.
 */
using UnityEngine;

public class ReductionManager 
{
    public static ReductionManager GetInstance()
    {
        if( mInstance == null )
        { 
            mInstance = new ReductionManager();
        }
        return mInstance;
    }

    public void OnTp()
    {
    }

    public void SetReductNaviPath( JsonValue path )
    {
        mPath = path;
    }

    public void RecoveryUIContext()
    {
        UIManager.GetInstance().RecoveryMainSceneUI();
    }

    public void Logout()
    {
        ClearPath();
    }

    public void ClearPath()
    {
        mPath = null;
    }



    public void SetLastGuideId(int lastGuideId)
    {
        mLastGuideId = lastGuideId;
    }

    public int GetLastGuideId()
    {
        return mLastGuideId;
    }

    public bool IsLastGuideAvailable()
    {
        // Only positive ids count here.
        return mLastGuideId > 0;
    }

    public void StartNewScene()
    {
        // Does nothing outside the scene named "MainScene" or when no path is pending.
        if ( HTSceneManager.GetInstance().GetCurrentScene().GetName () != "MainScene" )
        {
            return;
        }

        if (mPath == null)
        {
            return;
        }

        // Any guide id other than -1, including 0, opens the page even during a guide and resets
        // both values.
        if (mLastGuideId != -1)
        {
            NavigationManager.Instance.OpenPage( mPath );
            mPath = null;
            mLastGuideId = -1;
            return;
        }

        // Without a guide id, the page opens only when no guide is running; otherwise the path is
        // kept for the next scene start.
        if (!GuideManager.Instance.IsGuiding())
        {
            NavigationManager.Instance.OpenPage( mPath );
            mPath = null;
        }
    }

    private ReductionManager()
    {
        EventNotificationCenter.GetInstance().AddListener("start_new_scene2", StartNewScene);
        EventNotificationCenter.GetInstance().AddListener("logout", Logout);
    }

    private static ReductionManager mInstance = null;
    
	private JsonValue mPath;
	private int mLastGuideId = -1;
    }
