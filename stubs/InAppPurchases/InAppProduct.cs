// Stand-in for the in-app purchase plug-in's product (Hive.InAppPurchases.InAppProduct): an identifier and a type.
namespace Hive.InAppPurchases
{
    public enum InAppProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    /// <summary>A product sold in the store.</summary>
    public class InAppProduct
    {
        public string Identifier { get; private set; }
        public InAppProductType Type { get; private set; }

        public InAppProduct(string identifier, InAppProductType type)
        {
            Identifier = identifier;
            Type = type;
        }
    }
}
