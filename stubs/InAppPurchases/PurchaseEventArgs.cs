// Stand-in for the in-app purchase plug-in's answers (Hive.InAppPurchases): the result of a purchase and of a restore.
using System;
using System.Collections.Generic;

namespace Hive.InAppPurchases
{
    /// <summary>The answer to a purchase.</summary>
    public class PurchaseEventArgs : EventArgs
    {
        /// <summary>True when the product was paid for.</summary>
        public bool Succeeded { get; private set; }

        public PurchaseEventArgs(bool succeeded)
        {
            Succeeded = succeeded;
        }
    }

    /// <summary>The answer to a restore: whether it worked and the products found owned.</summary>
    public class RestoreEventArgs : EventArgs
    {
        private readonly List<InAppProduct> _products;

        public bool Succeeded { get; private set; }

        public RestoreEventArgs(bool succeeded, IEnumerable<InAppProduct> products)
        {
            Succeeded = succeeded;
            _products = new List<InAppProduct>(products);
        }

        /// <summary>The owned product with that identifier, or null.</summary>
        public InAppProduct FindProduct(string identifier)
        {
            return _products.Find(p => p.Identifier == identifier);
        }
    }
}
