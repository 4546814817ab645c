namespace Model
{
    /// <summary>
    /// Hit points or energy: a value between 0 and its maximum.
    /// </summary>
    public interface IResourcePoints
    {
        float Value { get; }
        float Percentage { get; }
        /// <summary>Takes the amount (a negative amount adds), keeping the value within its bounds.</summary>
        void Get(float amount);
        /// <summary>Takes the amount only when there is enough.</summary>
        bool TryGet(float amount);
    }
}
