/*
 * Keeps one chat root alive across scene loads. Create loads the ChatRoot asset only while no
 * instance exists, and Awake records the instance and makes its parent persistent. A logout event
 * destroys that parent, and OnDestroy then unsubscribes.
 */
using UnityEngine;

public class ChatMain : MonoBehaviour
{
    #region MemberVariables
    static private ChatMain instance = null;
	private GameObject mParent;
    #endregion

    #region Method
    static public ChatMain GetInstance()
    {
        return instance;
    }

    static public GameObject GetParent()
    {
        if (instance != null)
        {
            return instance.mParent;
        }
        return null;
    }
    #endregion

    void Awake()
    {
        instance = this;
		// Requires a parent transform: the parent, not this object, is what persists, what
		// GetParent returns and what logout destroys.
		mParent = transform.parent.gameObject;
		DontDestroyOnLoad(transform.parent);

		EventNotificationCenter.GetInstance().AddListener("logout", DestorySelf);
    }

	private void DestorySelf()
	{  
        Destroy(instance.transform.parent.gameObject);
	}

	void OnDestroy()
	{
		EventNotificationCenter.GetInstance().RemoveListener("logout", DestorySelf);
	}

    static public void Create()
    {
        if (instance == null)
        {
            AssetBundleLoad.Instance.CreateGameObject("ChatRoot");
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
