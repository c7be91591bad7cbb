/*
 * Lists the temporary item in effect in a grid each time the panel is enabled, and stretches a
 * backing sprite to fit. Entries are cloned from InitialEntry the first time they are needed and
 * then kept. OnDisable hides them instead of destroying them.
 */
using System.Collections.Generic;
using ElvaRen.Framework;
using static ElvaRen.Messages.Tentacles2Touch.ItemMessages;
using UnityEngine;

namespace ElvaRen.Tentacles2Touch
{
	public class TemporaryItemsController : MonoBehaviour
	{
		public UITable ParentTable;
		public GameObject InitialEntry;
		public UIGrid EntryGrid;
		public UISprite SpriteToResize;

		/// <summary>
		/// Base vertical scale of the backing sprite before any rows are added.
		/// </summary>
		private float initialGridSize = 50f;

		private List<GameObject> entries = new List<GameObject>();

		void Start ()
		{
			initialGridSize = 50f;
		}

		void OnEnable()
		{
			// The count is 0 or 1, depending on whether a temporary item is in effect.
			int itemCount = ItemEffectManager.Instance.TemporaryItem == null ? 0 : 1;
			for (int i = 0; i < itemCount; i++)
			{
				ItemTypeTemporary itemInEffect = ItemEffectManager.Instance.TemporaryItem;
				GameObject entry = null;
				// Entries are filled in index order, so an index equal to the list size means no
				// entry exists yet. A clone is then made under EntryGrid with InitialEntry's local
				// transform.
				if (entries.Count == i)
				{
					entry = GameObject.Instantiate(InitialEntry);
					entries.Add(entry);
					entry.transform.parent = EntryGrid.transform;
					entry.transform.localPosition = InitialEntry.transform.localPosition;
					entry.transform.localScale = InitialEntry.transform.localScale;
					entry.transform.localRotation = InitialEntry.transform.localRotation;
				}
				else
				{
					entry = entries[i];
				}
				// The item reaches the entry through its PlayMaker FSM object variable named
				// ItemType.
				entry.GetComponent<PlayMakerFSM>().FsmVariables.FindFsmObject("ItemType").Value = itemInEffect;
				entry.gameObject.SetActive(true);
			}

			Vector3 newSize = SpriteToResize.transform.localScale;
			// For example, one item with a cell height of 40 gives a y scale of 50 + 40 = 90. With
			// no item the scale is 50.
			newSize.y = initialGridSize + itemCount*EntryGrid.cellHeight;
			SpriteToResize.transform.localScale = newSize;

			// The grid is laid out first and then its parent table, which positions the grid among
			// its siblings.
			EntryGrid.Reposition();
            ParentTable.Reposition();
		}

		void OnDisable()
		{
            for (int i = 0; i < entries.Count; i++)
            {
                entries[i].gameObject.SetActive(false);
            }
		}
	}
}
