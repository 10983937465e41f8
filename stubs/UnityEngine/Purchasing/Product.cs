// Stand-in for Unity IAP's products (Product, ProductDefinition, ProductMetadata, ProductCollection, PurchaseEventArgs).
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            // The type argument is dropped here and the definition keeps only its id, unlike Unity
            // IAP, whose ProductDefinition also exposes its type.
            this.id = id;
        }

        public string id { get; }
    }

    /// <summary>
    /// Empty: the stand-in store has no price catalogue.
    /// </summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get; } = string.Empty;
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; } = new ProductMetadata();
    }

    public class ProductCollection
    {
        private readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        /// <summary>
        /// Null for an unknown id.
        /// </summary>
        public Product WithID(string id)
        {
            return System.Array.Find(products, p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }
}
