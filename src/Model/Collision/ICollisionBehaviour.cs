namespace Model.Collision
{
    /// <summary>
    /// How a unit meets others: two units interact only when both can interact with each other.
    /// </summary>
    public interface ICollisionBehaviour
    {
        bool Enabled { get; }
        bool OnlyOneTarget { get; }
        /// <summary>Rigid units (ships, asteroids) bounce off each other.</summary>
        bool IsRigid { get; }
        bool CanInteract(IUnit target);
        /// <summary>Adds what this unit does to itself and to the target.</summary>
        void Process(IUnit target, float elapsedTime, ref Impact selfImpact, ref Impact targetImpact);
    }
}
