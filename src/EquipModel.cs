/*
 * Tags an equipment object with its slot and the ordered bone names of its skinned mesh, which
 * HeroModel.SwitchBone maps onto the hero's skeleton.
 */
using UnityEngine;

public class EquipModel : MonoBehaviour
{
    public HeroEquipmentEnum equipType;

    public string[] equipBoneNames = new string[0];

    //for debug
    public void RefreshBone()
    {
        // Rebuilds equipBoneNames from the SkinnedMeshRenderer's bones, keeping their order.
        SkinnedMeshRenderer mesh = this.gameObject.GetComponent<SkinnedMeshRenderer>();
        equipBoneNames = new string[mesh.bones.Length];

        int idx = 0;
        foreach (Transform bone in mesh.bones)
        {
            equipBoneNames[idx++] = bone.gameObject.name;
        }
    }
}
