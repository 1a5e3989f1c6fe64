/*
 * Prepares local data before bundle sync. When ZipConfig reports a pack update, it deletes the
 * local data directory, saves the config and fills the slider; in every case it then moves login
 * to SyncBundle and destroys the panel. Init caches LoginManager's label and slider and starts
 * LoadDataZip. Update drives the slider from mIndex/mCount when mIsStart is set, or from the
 * time-indexed table sliderZipValue while unfinished with mFzuz present.
 */
using UnityEngine;
using System.Collections;

public class GameBundleUnzipController : MonoBehaviour
{
    public static GameBundleUnzipController Create()
    {
		GameObject go = Resources.Load("GameBundleUnzipPanel") as GameObject;
		GameObject panelObj = GameObject.Instantiate(go);

		GameBundleUnzipController controller = panelObj.GetComponent<GameBundleUnzipController>();

        controller.Init();

        return controller;
    }

    private bool mIsDone;
    private bool mIsPackDone;
    private FileZipUnZip mFzuz;
    public float[] sliderZipValue;
    
    private UILabel mProgressTxt;
    private UISlider mProgress;
    private float mStartTime;
    private int mIndex;
    private int mCount;
    public void Init()
    {
        mIsDone = false;

        mProgressTxt = LoginManager.GetInstance().progressTxt;
        mProgress = LoginManager.GetInstance().progress;
        
        mProgressTxt.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.unzip_ab_intro.ToString());
        StartCoroutine(LoadDataZip());
    }

    private IEnumerator LoadDataZip()
    {
        // ZipConfig alone decides whether the existing local data must be wiped.
        bool isPackUpdate = ZipConfig.IsUpdate();
        
        if (isPackUpdate)
        {
            string targetDir = ResourceManager.LocalDataRootPath();
            Debug.Log("try to delete " + targetDir);
            if (System.IO.Directory.Exists(targetDir))
            {
                Debug.Log("delete " + targetDir);
                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(targetDir);  
                // Deletes the directory recursively, including every file and subdirectory beneath
                // it.
                dir.Delete(true);

            }

            // The config is saved after the delete, so the next IsUpdate check reflects the wipe.
            ZipConfig.SaveSysCfg();

            mProgress.value = 1f;
        }


        mIsDone = true;
        // NextState runs whether or not an update happened, and it destroys this object.
        NextState();

        yield return 1;
    }

    private void NextState()
    {
        LoginManager.GetInstance().UpdateState(LoginState.SyncBundle);
        End();
    }
    
    public bool IsDone()
    {
        return mIsDone;
    }

    private bool mIsStart;
    private void Update()
    {
        if (mIsStart)
        {
            mProgressTxt.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.unzip_ab_intro.ToString());
            mProgress.value = mIndex / (float)mCount;
        }
        else if (!mIsDone && mFzuz != null )
        {

            mProgressTxt.text = LanguageManager.GetInstance().GetText(LanguageBasicKey.unzip_ab_intro.ToString());

            // Whole seconds since mStartTime index the table: at 2.7 s the slider takes
            // sliderZipValue[2].
            int currentSec = (int)(Time.time - mStartTime);

            if (currentSec >= sliderZipValue.Length )
            {
                // Clamps to the last entry, so with 5 entries second 7 still reads index 4.
                currentSec = sliderZipValue.Length - 1;
            }
                
            mProgress.value = sliderZipValue[currentSec];
        }
    }
    
    public void End()
    {
        GameObject.Destroy(gameObject);
    }
}
