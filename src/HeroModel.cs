/*
 * Manages the equipment slots of a hero model, where each slot holds at most one attached object.
 * A slot's default object, registered here only for the weapon, is hidden while the slot is filled
 * and shown again when it is emptied. Awake records the default weapon and indexes every transform
 * under skeletonRoot by name. SwitchEquip attaches skinned parts by rebinding their bones through
 * that index, and it attaches rigid weapons by parenting them to weaponBone.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroModel : MonoBehaviour
{
    public Transform weaponBone;

    public GameObject skeletonRoot;

    public Transform equipsMount;

    public string name;

    public GameObject defaultWeapon;

    Dictionary<HeroEquipmentEnum, GameObject> mDefaultEquipMap = new Dictionary<HeroEquipmentEnum, GameObject>(new FastEnumIntEqualityComparer<HeroEquipmentEnum>());

    Dictionary<HeroEquipmentEnum, GameObject> mEquipMap = new Dictionary<HeroEquipmentEnum, GameObject>(new FastEnumIntEqualityComparer<HeroEquipmentEnum>());

    /// <summary>
    /// Bone name to transform; when names repeat, the last transform found wins.
    /// </summary>
    private Dictionary<string, Transform> mBonesMap = new Dictionary<string, Transform>();

    void Awake()
    {
        mDefaultEquipMap[HeroEquipmentEnum.weapon] = defaultWeapon;
        RefreshBones();
    }

    public void RefreshBones()
    {
        Transform[] allBones = skeletonRoot.GetComponentsInChildren<Transform>();
        foreach (Transform bone in allBones)
        {
            mBonesMap[bone.gameObject.name] = bone;
        }
    }

    /// <summary>
    /// Replacing a slot destroys the object it held, so the caller hands ownership of equipObj to
    /// this model. this == null uses Unity's destroyed-object check, so calls on a destroyed model
    /// do nothing.
    /// </summary>
    public void SwitchEquip(HeroEquipmentEnum equipType, GameObject equipObj)
    {
        if (equipType == HeroEquipmentEnum.all) { return; }

        if (this == null) { return; }
                
        if (mEquipMap.ContainsKey(equipType))
        {
            GameObject srcObj = mEquipMap[equipType];
            srcObj.SetActive(false);
            GameObject.Destroy(srcObj);
        }

        // if equip object is null, show origin object
        if (equipObj == null)
        {
            mEquipMap.Remove(equipType);
            if (mDefaultEquipMap.ContainsKey(equipType))
            {
                mDefaultEquipMap[equipType].SetActive(true);
            }
            return;
        }

        if (mDefaultEquipMap.ContainsKey(equipType))
        {
            mDefaultEquipMap[equipType].SetActive(false);
        }

        mEquipMap[equipType] = equipObj;

        //this is a weapon
        if (equipType == HeroEquipmentEnum.weapon)
        {
            // A weapon with EquipModel is a skinned mesh: its root bone is set to weaponBone and
            // its bones are rebound. A weapon without one is a rigid object parented to the weapon
            // bone.
            if (equipObj.GetComponent<EquipModel>() != null)
            {
                SkinnedMeshRenderer smr = equipObj.GetComponent<SkinnedMeshRenderer>();
                smr.rootBone = weaponBone;
                SwitchBone(equipType, equipObj);
            }
            //this is a bone
            else
            {
                SwitchWeapon(equipObj);
            }
        }
        else
        {
            SwitchBone(equipType, equipObj);
        }
    }

    /// <summary>
    /// Empties every slot except all and shows each default object.
    /// </summary>
    public void Naked()
    {
        foreach (HeroEquipmentEnum equipType in System.Enum.GetValues(typeof(HeroEquipmentEnum)))
        {
            if (equipType == HeroEquipmentEnum.all) { continue; }

            if (mEquipMap.ContainsKey(equipType))
            {
                GameObject srcObj = mEquipMap[equipType];
                srcObj.SetActive(false);
                GameObject.Destroy(srcObj);
                mEquipMap.Remove(equipType);
            }

            if (mDefaultEquipMap.ContainsKey(equipType))
            {
                mDefaultEquipMap[equipType].SetActive(true);
            }
        }
    }

    private void SwitchWeapon(GameObject weaponObj)
    {
        weaponObj.transform.parent = weaponBone;
        SetWeaponProps(weaponObj.transform);
    }

    private void SwitchBone(HeroEquipmentEnum equipType, GameObject boneObj)
    {
        if (equipType == HeroEquipmentEnum.weapon)
        {
            boneObj.transform.parent = weaponBone;
        }
        else
        {
            boneObj.transform.parent = equipsMount;
        }

        SetNormalProps(boneObj.transform);

        SkinnedMeshRenderer equipSmr = boneObj.GetComponent<SkinnedMeshRenderer>();
        EquipModel equip = boneObj.GetComponent<EquipModel>();

        List<Transform> boneList = new List<Transform>();
        foreach (string boneName in equip.equipBoneNames)
        {
            // Missing bone names are logged and skipped, so the bones array can end up shorter
            // than equipBoneNames.
            if (!mBonesMap.ContainsKey(boneName))
            {
                Debug.LogError(boneName + "could not find ");
                continue;
            }

            Transform t = mBonesMap[boneName];
            boneList.Add(t);
        }

        equipSmr.bones = boneList.ToArray();
    }

    public void SetDirty()
    {
        // Turning the object off and on runs OnDisable and OnEnable on its components after the
        // equipment has changed.
        if (this.gameObject == null) { return; }

        this.gameObject.SetActive(false);
        this.gameObject.SetActive(true);
    }

    private void SetNormalProps(Transform trans)
    {
        trans.localPosition = new Vector3(0f, 0f, 0f);
        // Skinned parts get -90 degrees about x, whereas SetWeaponProps gives rigid weapons 180
        // about y.
        trans.localEulerAngles = new Vector3(-90f, 0f, 0f);
        trans.localScale = new Vector3(1f, 1f, 1f);
    }

    private void SetWeaponProps(Transform trans)
    {
        trans.localPosition = new Vector3(0f, 0f, 0f);
        trans.localEulerAngles = new Vector3(0f, 180f, 0f);
        trans.localScale = new Vector3(1f, 1f, 1f);
    }
}
