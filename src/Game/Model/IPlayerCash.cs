using IntXLib;

namespace Game.Model
{
    /// <summary>
    /// The player's balance, as the items that can be bought see it.
    /// </summary>
    public interface IPlayerCash
    {
        bool CanPurchase(IntX coins, IntX credits);
    }
}
