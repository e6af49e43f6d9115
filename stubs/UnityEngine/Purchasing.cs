// Stand-in for Unity IAP (UnityEngine.Purchasing): a store product with its metadata (price) and no receipt, as nothing is paid here.
using System.Globalization;

namespace UnityEngine.Purchasing
{
    /// <summary>What the store says about a product, in the player's currency.</summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public decimal localizedPrice { get; private set; }
        public string isoCurrencyCode { get; private set; }

        internal ProductMetadata(decimal price, string currencyCode, string currencySymbol)
        {
            localizedPrice = price;
            isoCurrencyCode = currencyCode;
            localizedPriceString = currencySymbol + price.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }

    public class Product
    {
        public ProductMetadata metadata { get; private set; }

        /// <summary>No purchase is paid here, so no product has a receipt.</summary>
        public bool hasReceipt
        {
            get { return receipt != null; }
        }

        public string receipt
        {
            get { return null; }
        }

        internal Product(ProductMetadata metadata)
        {
            this.metadata = metadata;
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
    /// <summary>Unity IAP's receipt validation lives here; the game only names the namespace.</summary>
    internal static class ReceiptValidation
    {
    }
}

namespace UnityEngine.Purchasing.Extension
{
    /// <summary>Unity IAP's store extensions live here; the game only names the namespace.</summary>
    internal static class StoreExtensions
    {
    }
}
