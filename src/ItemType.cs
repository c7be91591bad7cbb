/*
 * Base data for every shop item asset: localized texts, price, quantity, discount, category flags
 * and store keys. Keys fall back to the asset name, equality and hashing use the BrainCloud key,
 * and CreateDiscoutItem makes a cheaper clone that still equals its source.
 */
using JsonFx.Json;
using ElvaRen.Framework;
using ElvaRen.Framework.Localization;
using ElvaRen.Tentacles2Touch;
using UnityEngine;

[System.Serializable, Category("Items")]
 public abstract class ItemType : ScriptableObject, IOffer {

	/// <summary>
	/// JsonIgnore keeps these Unity references out of JsonFx output.
	/// </summary>
	[JsonIgnore] public LocalizedString nameK;
	[JsonIgnore] public LocalizedString shortDescriptionK;
	[JsonIgnore] public LocalizedString descriptionK;

    public int EyeCount;
	public int Difficulty;
    public bool NotAvailableOnWP;

	[JsonIgnore]
	public GameObject pickupPrefab;
	[JsonIgnore]
	public AtlasIcon icon;
	/// <summary>
	/// The inspector limits rarity to 1 through 4, and IsRare compares it with a global threshold,
	/// so with a threshold of 3 an item at 3 is rare.
	/// </summary>
	[Range(1, 4)]
	public float rarity = 1;

	public bool IsRare
	{
		get
		{
			return this.rarity >= TweakableData.Instance.whenIsItemRare;
		}
	}

	[SerializeField]
	private string _itemKey;

	[SerializeField]
	private ItemCategory _category;
	[SerializeField]
	private int _price;
    [SerializeField]
    private int _priority;
    [SerializeField]
    private float _discount;
    [SerializeField]
	private int _sentientID;
    [SerializeField]
    private bool _oneTimeBuy;

    [SerializeField]
    private string _iapKey = string.Empty;

    [SerializeField]
    private string _iapKeyGoogle = string.Empty;

	public string Name
	{
		get
		{
			return this.nameK.Text;
		}
	}

	public virtual string Description
	{
		get
		{
			return this.descriptionK.Text;
		}
	}

	public string ShortDescription
	{
		get
		{
			return this.shortDescriptionK.Text;
		}
	}

    public virtual bool CanBuy()
    {
        return true;
    }

    public bool IsCategory(ItemCategory category)
	{
		// Categories are bit flags, and an item matches when any bit is shared, so an item tagged
		// with two flags matches a query for either one.
		return (category & this._category) != ItemCategory.None;
	}

    public bool IsCategory(ItemCategoryMask category)
	{
		return ((int)category & (int)this._category) != 0;
	}

    public string Key
    {
        get
        {
            // The Google key wins when set; otherwise the asset name is used, and a destroyed
            // asset, which Unity treats as false, gives an empty string.
            if (_iapKeyGoogle != string.Empty)
                return _iapKeyGoogle;
            else return (this) ? name : string.Empty;
        }
        set
        {
            // Renaming the asset also changes the BrainCloudKey fallback, and with it equality and
            // hashing.
            if (name != value)
                name = value;
        }
	}

    public string BrainCloudKey
    {
        get
        {
            if (_iapKey != string.Empty)
                return _iapKey;
            else return (this) ? name : string.Empty;
        }
        set
        {
            name = value;
        }
    }

	public string ItemBundleKey
	{
		get
		{
			return this._itemKey;
		}
		set
		{
			this._itemKey = value;
		}
	}

	public ItemCategory Category
	{
		get
		{
			return this._category;
		}
	}

	public int Price
	{
		get
		{
			return this._price;
		}
		set
		{
			this._price = value;
		}
	}

    public int Quantity
    {
        get
        {
            return _quantity;
        }
        set
        {
            _quantity = value;
        }
    }

    [SerializeField]
    private int _quantity = 1;

	public int Priority
	{
		get
		{
			return this._priority;
		}
		set
		{
			this._priority = value;
		}
    }

    public float Discount {
        get
        {
            return _discount;
        }
        set
        {
            _discount = value;
        }
    }

    public int SentientID
    {
        get
        {
            return _sentientID;
        }
    }

    public bool OneTimeBuy
    {
        get
        {
            return _oneTimeBuy;
        }
        set
        {
            _oneTimeBuy = value;
        }
    }

    public override bool Equals(object o)
    {
        var other = o as ItemType;
        if (other != null)
        {
            // Two assets, or an asset and its discounted clone, are equal whenever their
            // BrainCloud keys match, whatever their prices.
            return BrainCloudKey.Equals(other.BrainCloudKey);
        }

        return false;
    }

    public override int GetHashCode() 
    {
        return BrainCloudKey.GetHashCode();
    }

    public override string ToString()
    {
        return string.IsNullOrEmpty(_itemKey) ? BrainCloudKey : BrainCloudKey + " (" + _itemKey + ")";
    }

    public ItemType CreateDiscoutItem(float discount)
    {
        // Unity appends "(Clone)" to a clone's name, so the key is copied back to keep the copy
        // equal to its source.
        var discountItem = Instantiate(this) as ItemType;
        discountItem.BrainCloudKey = BrainCloudKey;
        discountItem.Discount = discount;
		// Subtracts the rounded discount: a price of 100 with a discount of 0.25 loses 25 and
		// becomes 75.
		discountItem.Price = discountItem.Price - Mathf.RoundToInt(discountItem.Price * discount);
        return discountItem;
    }
}
