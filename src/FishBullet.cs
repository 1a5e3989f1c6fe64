/*
 * Moves a bullet made from a prefab out of a cannon's position and angle. Create instantiates the
 * prefab and calls Init, which reads the shared cannon config from FishManager and reparents the
 * bullet under the tool holder. Update then pushes it along its local up axis at the config's
 * bullet speed. On touching an object tagged fish, or a child of one, it spawns a net from
 * preFishNet and destroys itself.
 */
using UnityEngine;

public class FishBullet : MonoBehaviour {

    public GameObject preFishNet;
    private FishCannonConfig fishCannonConfig_;
    private GameObject cannonObj_;

    public static FishBullet Create(GameObject preFishCannon,GameObject cannonObj)
    { 
        GameObject fishBul = GameObject.Instantiate(preFishCannon);
        FishBullet bulComp = fishBul.GetComponent<FishBullet>();
        bulComp.Init(cannonObj);
        return bulComp;
    }

    void Init(GameObject cannonObj)
    {
        cannonObj_ = cannonObj;
        fishCannonConfig_ = FishManager.GetInstance().GetFishCannonConfig();
        var scale = transform.localScale; //change the parent will broken the transform
        transform.parent = FishManager.GetInstance().GetToolHolder();
        transform.localScale = scale;
        transform.position = cannonObj.transform.position;
        transform.localEulerAngles = new Vector3(0, 0, cannonObj.transform.localEulerAngles.z);
        var localPos = transform.localPosition;
        // Shifts the bullet one unit along the holder's local z after placement, so it sits at a
        // different depth from the cannon.
        localPos.z++;
        transform.localPosition = localPos;
    }

    // Use this for initialization
    public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
        transform.position += Time.deltaTime * fishCannonConfig_.bulletSpeed_ * transform.up;
	}

    public void OnTriggerEnter(Collider collision)
    {
        // && binds tighter than ||, so the parent's tag is only checked when a parent exists.
        if (collision.gameObject.CompareTag("fish") || collision.transform.parent!=null&&collision.transform.parent.gameObject.CompareTag("fish"))
        {
            FishNet.Create(preFishNet, this);
            Destroy(gameObject);
        }
    }
}
