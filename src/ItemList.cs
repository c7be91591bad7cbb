/*
 * Collects ItemType entries that pass IsCategory against MatchingCategories and keeps them ordered
 * by the Sort setting, using binary-search insertion with the list itself as the comparer; with
 * NotSorted, entries are simply appended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class ItemList : IEnumerable<ItemType>, IComparer<ItemType>{

    public enum SortType{
      NotSorted,
	  SortByPriority,
	  SortByName,
      SortByPrice

    };

	public ItemList () {
	}

    readonly List<ItemType> list = new List<ItemType>();

    [EnumMask]
    public ItemCategory MatchingCategories;

	public SortType Sort;

    System.Collections.IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public IEnumerator<ItemType> GetEnumerator()
    {
        return list.GetEnumerator();    
    }


    public void AddIfMatch(ItemType i)
    {

        if(i.IsCategory(MatchingCategories))
        {
			if(Sort == SortType.NotSorted) // if No sort type no reason to do BinarySearch
			{
				list.Add(i);
				return;
			}

			// BinarySearch returns the bitwise complement of the insertion point when no equal
			// item exists, so -3 becomes index 2.
			int index = list.BinarySearch(i, this);
			if(index < 0)
			{
				list.Insert(~index, i);
			}
			else
			{
				// An item with an equal sort key was found, so the new item goes in just before
				// it.
				list.Insert(index, i);
			}
        }
    }

	public int Compare(ItemType x, ItemType y)
    {
        if (x == null)
            return -1;
        if (y == null)
            return 1;
       
        switch (Sort)
        {
	        case SortType.SortByPriority:                        
                return x.Priority.CompareTo(y.Priority);
                
			case SortType.SortByName:
                return x.name.CompareTo(y.name);

            case SortType.SortByPrice:
                return x.Price.CompareTo(y.Price);

            default://NotSorted
                return 0;
        }
        
    }
}
