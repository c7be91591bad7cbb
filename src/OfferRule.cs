/*
 * Base asset for shop offer rules: it holds serialized options and a once-per-selection flag and
 * picks one candidate uniformly at random, with SetOptions left as an empty hook for subclasses.
 */
using System.Collections.Generic;
using System.Linq;
using ElvaRen.Framework;
using UnityEngine;
using ElvaRen.Tentacles2Touch;

[Category("Shop")]
public abstract class OfferRule : ScriptableObject, IOfferRule
{
	[SerializeField]
	protected RuleOption[] options;
    [SerializeField]
    protected bool onlyUseRuleOncePerSelection;

    public string Name()
    {
        return name;
    }

    public RuleOption[] Options { get { return options; } set { options = value; } }
    public bool OnlyUseRuleOncePerSelection { get { return onlyUseRuleOncePerSelection; } set { onlyUseRuleOncePerSelection = value; } }

    protected ItemType CloneItem(ItemType item)
    {
		if(item == null)
		{
			return null;
		}
        // Unity's Instantiate names the copy with a "(Clone)" suffix, so the original asset name
        // is restored.
        var result = ItemType.Instantiate(item);
        result.name = item.name;
        return result;
    }

    public virtual ItemType CreateItem(IEnumerable<ItemType> itemsIn)
	{
		var items = itemsIn.ToArray();
		int length = items.Length;

        if (length == 0) {
			return null;
		}
        if (length == 1)
        {
            return items[0];
        }

		// The integer Random.Range excludes its upper bound, so with 4 items the index is 0 to 3.
		return items[Random.Range(0, length)];
	}

	public virtual void SetOptions(ShopItemSelector shopItemSelector)
	{}
}
