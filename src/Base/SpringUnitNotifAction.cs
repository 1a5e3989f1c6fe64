/*
 * Swaps the texture on the spring's nature object to match the "nature" value in the unit's extra
 * JSON. After the unit is built it applies the value, then reapplies it on each extra-info change.
 * The texture name is the "building_spring_" prefix followed by the NatureType enum name.
 */
using UnityEngine;

namespace Base
{
    public class SpringUnitNotifAction
    {
        const string NATURE_TEXTURE = "building_spring_";

        public GameObject natureObj;
        LSharpBehavior mBehavior;
        UnitController mUnit;

        /// <summary>
        /// Starting at -1 means the first valid nature always loads a texture.
        /// </summary>
        int mCurNature = -1;

        public SpringUnitNotifAction(LSharpBehavior behavior)
        {
            mBehavior = behavior;
            InitModel();
            ListenerEvent();
        }

        void InitModel()
        {
            mUnit = mBehavior.GetComponent<UnitController>();
            natureObj = mBehavior.GetCtrl("dragon_nature_obj");
        }

        void ListenerEvent()
        {
            mUnit.AddBuildingDele(OnUnitBuilding);
        }

        private void OnUnitBuilding()
        {
            mUnit.AddChangeUnitExtraDele(OnChangeUnitExtraInfo);
            RefreshNature();
        }

        void OnChangeUnitExtraInfo()
        {
            RefreshNature();
        }

        void RefreshNature()
        {
            JsonValue buildingExtraInfo = mUnit.GetUnitInfo().GetExtraJson();
            if (buildingExtraInfo == null)
            {
                return;
            }
            if (buildingExtraInfo.Get("nature").IsNull())
            {
                return;
            }
            // An unchanged nature returns early, so the same texture is not loaded again.
            if (mCurNature == buildingExtraInfo.Get("nature").GetInt())
            {
                return;
            }
            mCurNature = buildingExtraInfo.Get("nature").GetInt();
            RefreshNatureTexture();
        }

        void RefreshNatureTexture()
        {
            NatureType type = (NatureType)mCurNature;
            // For an int that matches no NatureType member, enum ToString yields the number
            // itself, which then becomes part of the texture name.
            string textureName = NATURE_TEXTURE + type.ToString();
            Texture texture = AssetBundleLoad.Instance.LoadObject<Texture>(textureName, ".tga");
            MeshRenderer meshRender = natureObj.GetComponent<MeshRenderer>();
            meshRender.material.mainTexture = texture;
        }
    }
}
