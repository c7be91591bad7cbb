/*
 * Lists the gear items of one category as widgets cloned from a template, ordered by ascending
 * price, and keeps their owned or locked state current. Start builds the widgets, lays out the
 * table and scrollbars, refreshes them, and subscribes so that each vault change runs the refresh
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ElvaRen.Framework;
using static ElvaRen.Messages.CommerceMessages;

namespace ElvaRen.Tentacles2Touch
{
	public class GearProgressTable : MonoBehaviour 
	{
		public UIFastTable table;
		public UIScrollView draggable;
		public ItemCategory Category;
		public GearProgressWidget OriginalWidget;
		public UILabel AvailableItemPriceLabel;
		public GameObject UpgradeButton;
		
		List<ItemType> items = new List<ItemType>();
		List<GearProgressWidget> itemWidgets = new List<GearProgressWidget>();
		

		void Start()
		{
			items = ItemLibrary.Items(Category);
			items.Sort(CompareItems);
			for(var i=0; i<items.Count; i++)
			{
				// A widget is created only when the list is shorter than the item list, so
				// existing widgets are reused.
				if(itemWidgets.Count <= i)
				{
					GameObject go = NGUITools.AddChild(table.gameObject, OriginalWidget.gameObject);
					GearProgressWidget w = go.GetComponent<GearProgressWidget>();
					itemWidgets.Add(w);
				}
				itemWidgets[i].SetGear(items[i] as ItemTypeGear);
			}
			table.Reposition();
			RefreshWidgets();
			draggable.UpdateScrollbars();
			
			MessageSystem.Register<VaultChanged>(delegate(VaultChanged message) { RefreshWidgets(); }, this);
		}

		void RefreshWidgets()
		{
			for(var i=0; i<itemWidgets.Count; i++)
			{
				itemWidgets[i].Refresh();
			}

			// The upgrade button shows only while the library reports a next available item in
			// this category.
			if(ItemLibrary.Instance.GetNextAvailableItem(Category) != null)
			{
				if(UpgradeButton)
				{
					UpgradeButton.SetActive(true);
				}
			}
			else
			{
				if(UpgradeButton)
				{
					UpgradeButton.SetActive(false);
				}

			}
		}

		int CompareItems(ItemType a, ItemType b)
		{
			return a.Price.CompareTo(b.Price);
		}
	}
}
