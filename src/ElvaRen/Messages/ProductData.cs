/*
 * Holds the store data for one in-app product, read from a Unity IAP Product, with a price that
 * falls back to localized placeholder text while none is set.
 */
using ElvaRen.Tentacles2Touch;
using UnityEngine.Purchasing;

namespace ElvaRen.Messages
{
    public struct ProductData
    {
        public string ProductId;
        public string Name;
        private string _formattedPrice;
        public bool IsConsumable;

        public ProductData(Product product)
        {
            ProductId = product.definition.id;
            // Name is filled with the product id, not with a separate display name.
            Name = product.definition.id;
            _formattedPrice = product.metadata.localizedPriceString;
            IsConsumable = product.definition.type == ProductType.Consumable;
        }

        public string FormattedPrice
        {
            get { return _formattedPrice ?? GlobalLocalizationsManager.Instance.IAPS.WaitingForStore.Text; }
            set { _formattedPrice = value; }
        }
    }
}
