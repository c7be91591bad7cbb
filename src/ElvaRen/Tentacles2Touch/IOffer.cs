/*
 * Settable offer description with keys, price, quantity, priority, discount and a one-time flag,
 * plus a named rule contract that produces one ItemType from a sequence of items.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch {
	public interface IOffer {
		string Key { get; set; }
		string ItemBundleKey { get; set; }
		string BrainCloudKey { get; set; }
		int Price { get; set; }
		int Quantity { get; set; }
		int Priority { get; set; }
		float Discount { get; set; }
		bool OneTimeBuy { get; set; }
	}
  public interface IOfferRule
  {
    string Name();
    ItemType CreateItem(IEnumerable<ItemType> items);
  }
}
