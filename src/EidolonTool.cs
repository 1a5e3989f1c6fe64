/*
 * Static helpers that turn an eidolon's quality number into a step, using GlobalConfig's threshold
 * list read in order until the first threshold that has not been reached. GetQualityStep returns
 * the 1-based position of the last threshold reached, and GetQualityStepLv returns that
 * threshold's value. CreateQualityPoint uses both to draw quality minus threshold star icons under
 * an NGUI border sprite, cloned from a template child. A shared "clearObj" holder collects the old
 * stars before BJUtility.ClearChild removes them.
 */
using System.Collections.Generic;
using UnityEngine; 
/// <summary>
/// 召唤兽工具类
/// </summary>
public class EidolonTool{

    private static GameObject clearParent = null;

		//获取召唤兽品阶
		//召唤兽的阶级跟外框是同步的。所以直接通过品质获取外框。
		public static string GetQualityName(int quality_)
	    {
             // The border sprite name comes from the step; step 2 gives "2_star_border".
             return GetQualityStep(quality_) + "_star_border";
	    }
	
		//创建星图
		public static void CreateQualityPoint(UISprite broderSprite, int quality_) {
            if (broderSprite == null)
            {
                return;
            }
			UISprite tmpSprite = broderSprite;
			int stepQuality = 0 ;
			stepQuality = quality_ ;
			// Qualities below 1 are treated as 1.
			if (stepQuality < 1)
			{
				stepQuality = 1 ;
			}
			
			//原始品质
			int originQuality = GetQualityStepLv(stepQuality) ;
			//星级数量
			int starCount = stepQuality - originQuality ;
			//星阶用的父节点  如果没有创建，查找是否有创建
			GameObject qualityParent ;
		    // The existing parent is reused. A new one is instantiated and loses its "(Clone)"
		    // suffix so that this Find matches it on the next call.
		    if (tmpSprite.transform.Find ("eidolon_quality_point_parent") == null)
			{
				
			   qualityParent = AssetBundleLoad.Instance.CreateGameObject ("eidolon_quality_point_parent") ;
				 qualityParent.name = qualityParent.name.Replace ("(Clone)", string.Empty) ;
				NGUIUtility.SetParent(qualityParent, broderSprite.gameObject);
			}else
			{
				qualityParent = tmpSprite.transform.Find ("eidolon_quality_point_parent").gameObject ;
			}
			
			
			// Template star that is cloned for every star and kept through ClearChild.
			UISprite baseSprite = qualityParent.transform.Find ("eidolon_tx_box_jieji_item").GetComponent <UISprite>() ;
			
			ClearChild(qualityParent) ;
			// The template is changed before cloning so that every clone inherits the sprite.
			baseSprite.spriteName = "tx_box_jieji" + GetQualityStep (stepQuality) ;
			
			//显示位置
			baseSprite.depth = broderSprite.depth + 4 ;	
			
			for(int i = 0; i < starCount; ++i)
			{
				GameObject insItem = NGUITools.AddChild (qualityParent, baseSprite.gameObject) ;
				insItem.SetActive (true) ;
				insItem.name = insItem.name.Replace ("(Clone)", string.Empty) ;
                if (qualityParent.transform.parent.GetComponent<UISprite>() != null) {
                    // Stars are sized relative to a 152-wide border: at width 76 the scale is 0.5,
                    // each star is 15 px and the grid cellHeight is 9.
                    float starScale = qualityParent.transform.parent.GetComponent<UISprite>().localSize.x / 152f;
                    insItem.GetComponent<UISprite>().width = (int)(starScale * 30f);
                    insItem.GetComponent<UISprite>().height = (int)(starScale * 30f);
                    // Each clone draws one depth above the one before it.
                    insItem.GetComponent<UISprite>().depth = insItem.GetComponent<UISprite>().depth + i;
                    qualityParent.GetComponent<UIGrid>().cellHeight = (int)(starScale * 30f) * 0.6f;
                }
			}			
			
			Vector3 pos = qualityParent.transform.localPosition ;
			// Moves the grid half a cell up and half the border's width to the right.
			pos.y = qualityParent.GetComponent <UIGrid>().cellHeight * 0.5f ;
			pos.x = broderSprite.GetComponent <UISprite> ().localSize.x * 0.5f ;
			qualityParent.transform.localPosition = pos ;
			// Asks UIGrid to lay out the new stars.
			qualityParent.GetComponent<UIGrid>().repositionNow = true;

			
	    }

    private static void ClearChild(GameObject obj)
    {
        if (clearParent == null)
        {
            clearParent = new GameObject("clearObj");
        }

        int childCount = obj.transform.childCount;
        int childIndex = 0;
        for (int i = 0; i < childCount; ++i)
        {
            // Inactive children are stepped over and stay in place. With children [template
            // (inactive), A, B], A and B are moved to clearParent and only the template remains.
            if (!obj.transform.GetChild(childIndex).gameObject.activeSelf)
            {
                ++childIndex;
            }

            if (childIndex <= i)
            {
                obj.transform.GetChild(childIndex).SetParent(clearParent.transform);
            }
        }

        // Destroys whatever has been collected under the shared holder.
        BJUtility.ClearChild(clearParent);
    }
	
		//根据品质获取召唤兽星阶
		public static int GetQualityStep(int quality_)
		{		
			 int tmpQuality = 0 ;
			tmpQuality = quality_ ;
			if (tmpQuality < 1)
			{
				tmpQuality = 1 ;
			} 
			List<int > qualityStep = GlobalConfig.GetInstance().GetRuneQualityStep();			
			int index = 0;			
			// The result is 1-based, so a quality below the first threshold still returns step 1.
			for(int i = 0; i < qualityStep.Count; ++i)
			{
				if (tmpQuality >= qualityStep[i])
				{
					index = i;
				}else
				{
					break ;
				}
			}
			index += 1;
			
			return index ;
		}
		
		//根据品质阶级获取品质阶级等级
	public static int GetQualityStepLv(int quality_)
	{
			 // Unlike GetQualityStep there is no clamp: the result is 0 when the quality is below
			 // the first threshold or the list is empty.
			 int qualityStepLv = 0;
		    int tmpQuality = quality_ ;
			List<int> qualityStep = GlobalConfig.GetInstance().GetRuneQualityStep() ;		
			for(int i = 0; i < qualityStep.Count; ++i)
			{
				if (tmpQuality >= qualityStep[i])
				{
					qualityStepLv = qualityStep[i];
				}else
				{
					break ;
				}
			}
			return qualityStepLv;
	}

    public static int GetStarQuality(int starNum)
    { 
        // Passes the star count straight to GlobalConfig.
        return GlobalConfig.GetInstance().GetEidolonStarQuality(starNum);
    }

    public static int GetStarNum(int starNum) {
        return GlobalConfig.GetInstance().GetEidolonStarStep(starNum);
    }
		
};
