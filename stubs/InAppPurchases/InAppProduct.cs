// Stand-in for the in-app purchase plug-in's product (Hive.InAppPurchases.InAppProduct): an identifier.
namespace Hive.InAppPurchases
{
    public enum InAppProductType
    {
        Consumable
    }

    /// <summary>A product sold in the store.</summary>
    public class InAppProduct
    {
        public string Identifier { get; private set; }

        public InAppProduct(string identifier, InAppProductType type)
        {
            Identifier = identifier;
        }
    }
}
