/*
 * Holds localisation text keys for the warehouse screens, each field's value being its own name,
 * behind a lazily created singleton that Discard drops so the next GetInstance builds a fresh one.
 */
using UnityEngine;

namespace Base
{
	public class WarehouseString {
		public readonly string warehouse_title_use = "warehouse_title_use";
		public readonly string warehouse_title_sell = "warehouse_title_sell";
		public readonly string warehouse_title_sellprice = "warehouse_title_sellprice";
		public readonly string warehouse_title_summon = "warehouse_title_summon";
		public readonly string warehouse_title_advance = "warehouse_title_advance";
		public readonly string warehouse_title_getways = "warehouse_title_getways";
		public readonly string warehouse_title_putintobag = "warehouse_title_putintobag";
		public readonly string warehouse_title_expfull = "warehouse_title_expfull";
		public readonly string warehouse_title_waydontdesc = "warehouse_title_waydontdesc";
		public readonly string warehouse_tip_continuepresseidolon = "warehouse_tip_continuepresseidolon";
		public readonly string warehouse_tip_eidolon_max_lvexp = "warehouse_tip_eidolon_max_lvexp";
		public readonly string warehouse_tip_exppotion_notenough = "warehouse_tip_exppotion_notenough";

		/// <summary>
		/// Null until the first GetInstance call, and null again after Discard.
		/// </summary>
		private static WarehouseString instance_ = null;

		/// <summary>
		/// Private, so instances come only from GetInstance.
		/// </summary>
		private WarehouseString() {

		}

		public static WarehouseString GetInstance() {
			if (instance_ == null)
				instance_ = new WarehouseString();

			return instance_;
		}

		/// <summary>
		/// Only clears the static reference; callers still holding the old instance keep using it.
		/// </summary>
		public void Discard() {
			instance_ = null;
		}
	}
}
