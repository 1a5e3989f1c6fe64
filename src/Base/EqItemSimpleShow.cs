/*
 * Fills one equipped-item cell of the hero info panel. The constructor looks up the sprites and
 * labels by name once. Init then treats the same id first as an equipment (star string, name, icon
 * from the equipment atlas) and otherwise as a medal (numeric star label, medal frame, icon from
 * the ornament atlas). An id of 0 clears the cell.
 */
using System;
using UnityEngine;

namespace Base {
	public class EqItemSimpleShow {
		private UISprite Icon;      
		private UILabel nameLab;   
		private UILabel starLab;  
		private UILabel levelLab; 
		private UILabel medalStar;
        private UISprite bg;       
		private GameObject medalBg;
		private LSharpBehavior mBehavior;
		public EqItemSimpleShow(LSharpBehavior behavior) {
			mBehavior = behavior;
			Icon = mBehavior.GetSprite("HeroInfo_PutedEquipIcon");
            bg = mBehavior.GetSprite("HeroInfo_PutedEquipmentIcon_Sprite");
			nameLab = mBehavior.GetLabel("HeroInfo_PuteEquipName");
			starLab = mBehavior.GetLabel("HeroInfo_PutedEquipmentStart_Obj");
			levelLab = mBehavior.GetLabel("HeroInfo_PutedEquipmentIntensifyLv");
			medalStar = mBehavior.GetLabel("HeroInfo_PutedMedalStart_Obj");
			medalBg = mBehavior.GetCtrl("HeroInfo_medal_frame");
		}

		public void Init(int id, int star, int level, int index) {
			HeroEquipmentConfig equip = HeroManager.GetInstance().GetEquipmentByType(id);
			// The "+N" level label is shown only for a positive level; for example, level 3 shows
			// "+3".
			levelLab.gameObject.SetActive(level > 0);
			if (level != 0) {
				levelLab.gameObject.SetActive(true);
				levelLab.text = "+"+level;
			}
			nameLab.text = string.Empty;
			Icon.spriteName = string.Empty;
			// Id 0 is an empty slot: name and icon were just cleared, and all three labels are
			// hidden before the background is touched.
			if (id == 0) {
				starLab.gameObject.SetActive(false);
				medalStar.gameObject.SetActive(false);
				levelLab.gameObject.SetActive(false);
				return;
			}

			// The background sprite name is the EquipmentEnum member name for the slot index.
			bg.spriteName = Enum.GetName(typeof(EquipmentEnum), index);
			if (equip != null) {
				medalStar.gameObject.SetActive(false);
				medalBg.SetActive(false);
				starLab.gameObject.SetActive(true);
				starLab.text = BJUtility.CreateStar(star, "xx|");
				nameLab.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackName(id));
				NGUIUtility.SetAtlas("equipment_icon", Icon.transform, id.ToString());
				return;
			}
			// An id that is neither an equipment nor a medal leaves the cleared name and icon and
			// only sets the background.
			MedalConfig medal = MedalManager.GetInstance().GetMedalConfigById(id);
			if (medal != null) {
				medalStar.gameObject.SetActive(true);
				medalBg.SetActive(true);
				starLab.gameObject.SetActive(false);
				medalStar.text = string.Empty+star;
				nameLab.text = LanguageManager.GetInstance().GetText(GlobalConfig.GetKnapsackName(id));
				NGUIUtility.SetAtlas("ornament_icon_atlas", Icon.transform, id.ToString());
				return;
			}
		}


	}
}
