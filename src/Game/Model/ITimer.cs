namespace Game.Model
{
    /// <summary>
    /// A countdown that can be shortened, e.g. by watching an ad.
    /// </summary>
    public interface ITimer
    {
        void ReduceTimer(float value);
    }
}
