/*
 * Main-screen panel holder, reachable as a singleton while alive, that swaps the bottom bar:
 * ChangeBottomPanel hides the default bar and makes a caller's panel current, and ResetBottomPanel
 * destroys that panel and shows the default bar again.
 */
using UnityEngine;

public class BasePanelController : MonoBehaviour
{
    public GameObject offset;
    public UITable leftTable;
    public GameObject bottomContainer;
    public GameObject defaultBottomPanel;
    public OpAnimation opAnimation;
    public InterludeOtherPlayerPanel InterludeOtherPlayer = new InterludeOtherPlayerPanel();

    /// <summary>
    /// Set in Awake and cleared in OnDestroy only if it still points here, so an older instance
    /// being destroyed does not unset a newer one.
    /// </summary>
    private static BasePanelController instance_;
    private GameObject curBottomPanel_;

    public static BasePanelController GetInstance()
    {
        return instance_;
    }

    void Awake()
    {
        instance_ = this;
    }

    // The main screen's bottom bar: the base functions, with no unit selected.
    void Start()
    {
        // Start overwrites any defaultBottomPanel set in the inspector.
        defaultBottomPanel = UnitUIModel.Create(string.Empty).gameObject;
    }

    void OnDestroy()
    {
        if (instance_ == this)
        {
            instance_ = null;
        }
    }

    public OpAnimation GetOpAnimation()
    {
        return opAnimation;
    }

    public GameObject GetBottomContainer()
    {
        return bottomContainer;
    }

    public void ChangeBottomPanel(GameObject panel)
    {
        // Passing the current panel again keeps it alive; any other current panel is destroyed
        // first.
        if (curBottomPanel_ != null && curBottomPanel_ != panel)
        {
            Destroy(curBottomPanel_);
        }
        curBottomPanel_ = panel;
        if (defaultBottomPanel != null)
        {
            defaultBottomPanel.SetActive(false);
        }
    }

    public void ResetBottomPanel()
    {
        if (curBottomPanel_ != null)
        {
            Destroy(curBottomPanel_);
            curBottomPanel_ = null;
        }
        if (defaultBottomPanel != null)
        {
            defaultBottomPanel.SetActive(true);
        }
    }

    [System.Serializable]
    public class InterludeOtherPlayerPanel
    {
        public GameObject mObj;
        public UILabel mNameLabel;
        public UILabel mGuildLabel;
        public FriendInfo mInfo;

        /// <summary>
        /// info must not be null; labels left unassigned are skipped.
        /// </summary>
        public void Refresh(FriendInfo info)
        {
            mInfo = info;
            if (mNameLabel != null)
            {
                mNameLabel.text = info.nickName;
            }
            if (mGuildLabel != null)
            {
                mGuildLabel.text = info.mGuildName;
            }
        }
    }
}
