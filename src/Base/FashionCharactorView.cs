/*
 * Builds the hero's model in a UI panel from the fashion ids the hero is wearing, and can preview
 * one extra fashion over them. The constructor subscribes to the refresh_hero_fashion_model event,
 * and Destroy removes that subscription. Refresh and the event handler both reset the id list,
 * reload the worn ids and rebuild the model. RefreshTryDressModel swaps one id into the list
 * before rebuilding.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

namespace Base
{
	public class FashionCharactorView {
		private LSharpBehavior mBehavior;
		private UIWidget mWidget;
		/// <summary>
		/// Working set of fashion ids passed to the model loader. A previewed id stays in it until
		/// the next Refresh or event resets the list.
		/// </summary>
		private List<int> mCurFashions = new List<int>();
		public FashionCharactorView(LSharpBehavior behavior)
		{
			mBehavior = behavior;
			InitModel();
			ListenerEvent ();
		}
		private void InitModel()
		{
		}
		private void ListenerEvent ()
		{
			EventNotificationCenter.GetInstance().AddListener("refresh_hero_fashion_model",RefreshLister);
		}
		public static FashionCharactorView Create(GameObject go)
		{
			go.SetActive(true);
			FashionCharactorView behavior = BaseBehavior.GetControllerObj<FashionCharactorView>(go);
			return behavior;
		}
		public void RefreshLister()
		{
			mCurFashions = new List<int>();
			RefreshDresseds();
			RefreshModel();
		}
		public void Refresh(UIWidget widget)
		{
			mCurFashions = new List<int>();
			RefreshDresseds();
			RefreshModel(widget);
		}
		public void RefreshDresseds()
		{//已装配的时装
			List<int> fashions = HeroManager.GetInstance().GetHeroInfo().GetFashions();
			for(int i=0;i<fashions.Count;i++)
			{
				// Skips ids already present, so each id is loaded only once.
				if(!mCurFashions.Contains(fashions[i]))
				{
					mCurFashions.Add(fashions[i]);
				}
			}
		}
		private void RefreshModel(UIWidget widget = null)
		{
			if(widget != null)
			{
				// The widget is remembered, so later rebuilds that pass no widget still adjust the
				// render queue against the last widget given.
				mWidget = widget;
			}
			if(mBehavior == null || mBehavior.gameObject == null)
			{
				return;
			}
			// Removes the previously built model before the new one is loaded under the same
			// object.
			BJUtility.PurgeChildren(mBehavior.gameObject, false, false);
			int heroId = HeroManager.GetInstance().GetHeroInfo().GetCharactorId();
			HeroModel hero = CharactorFactory.GetInstance().LoadHero(heroId,mCurFashions,mBehavior.gameObject);
			CharactorFactory.GetInstance().AdaptToUIShow(hero.gameObject, true);
			if(mWidget != null)
			{
				WidgetRenderQueueModifierChange.AddIfNull(hero.gameObject,mWidget, 3, false);
			}
		}

		public void RefreshTryDressModel(int fashionId)
		{
			RefreshTryData(fashionId);
			RefreshModel();
		}
		private void RefreshTryData (int tryId)
		{
			FashionConfig config = FashionManager.GetInstance().GetFashionConfig(tryId);
			if(config == null)
			{
				return;
			}
			// Example: with worn ids 101 (type 1) and 205 (type 2), trying 110 of type 1 removes
			// 101 and appends 110, giving 205, 110. A result of 0 means no worn fashion has that
			// type, so nothing is removed.
			int dressId = GetDressIdByType(config.GetType());
			if(dressId > 0)
			{
				mCurFashions.Remove(dressId);
			}
			mCurFashions.Add(tryId);
		}
		private int GetDressIdByType(int type)
		{
			foreach(int itm in mCurFashions)
			{
				FashionConfig config = FashionManager.GetInstance().GetFashionConfig(itm);
				if(config!= null&& type == config.GetType())
				{
					return itm;
				}
			}
			return 0;
		}

		public void Destroy()
		{
			EventNotificationCenter.GetInstance().RemoveListener("refresh_hero_fashion_model",RefreshLister);
		}
	}
}
