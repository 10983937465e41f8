using IntXLib;

namespace Game.Model
{
    /// <summary>
    /// What the in-app shop delivers a paid purchase through.
    /// </summary>
    public interface IStoreController
    {
        void PurchaseCredits(IntX credits);
        void PurchaseBoosts(BoostPack pack, bool iap = false);
        void PurchaseCarePacks(CarePack pack);
        void RemoveAds();
    }
}
