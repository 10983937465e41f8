using IntXLib;

namespace Game.Model
{
    /// <summary>
    /// Something bought with coins and credits (Data.Purchase), or at once for credits
    /// (Data.PurchaseInstantly).
    /// </summary>
    public interface IPurchaseItem
    {
        IntX CoinsPrice { get; }
        IntX CreditsPrice { get; }

        void Purchase();
        void PurchaseInstantly();
    }
}
