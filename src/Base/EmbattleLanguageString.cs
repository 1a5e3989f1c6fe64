/*
 * Holds the language keys used by the formation screens as read-only strings, reached through a
 * single lazily created instance.
 */
using UnityEngine;

namespace Base
{
	public class EmbattleLanguageString {
		public readonly string none = "none";
		public readonly string eidolonlist_title = "eidolonlist_title";
		public readonly string embattlesite_title = "embattlesite_title"; 
		/// <summary>
		/// Here the field name and the key value differ: embattle_title holds
		/// EmbattleUIPanel_title.
		/// </summary>
		public readonly string embattle_title = "EmbattleUIPanel_title"; 
		public readonly string fighting_capacity = "fighting_capacity";
		public readonly string embattle_title_already_in_embattle = "embattle_title_already_in_embattle";
		public readonly string key_embattle_label = "key_embattle_label";
		public readonly string embattle_tip1 = "embattle_tip1";//没有队长
		public readonly string embattle_tip2 = "embattle_tip2";//没有集结站
		public readonly string save_success_tip = "save_success_tip";
		public readonly string save_fail_tip = "save_fail_tip";
		public readonly string embattle_noIntoTeam_tip = "embattle_noIntoTeam_tip";//不允许排阵的
		public readonly string embattle_title_naturerestrain = "embattle_title_naturerestrain";//属性克制说明
		public readonly string embattle_tittle_naturerestraincontent= "embattle_tittle_naturerestraincontent";//属性克制说明
		
		private static EmbattleLanguageString  instance_ = null;
		
		private EmbattleLanguageString() {
		
		}
		
		public static EmbattleLanguageString GetInstance() {
			// Created on first use; later calls reuse it until Discard is called.
			if (instance_ == null)
				instance_ = new EmbattleLanguageString();
			
			return instance_;
		}
		
		public void Discard() {
			// Dropping the reference makes the next GetInstance create a new instance, while code
			// still holding the old one keeps using it.
			instance_ = null;
		}
	}
}
