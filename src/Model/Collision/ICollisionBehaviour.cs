namespace Model.Collision
{
    /// <summary>
    /// How a unit meets others (Combat.Scene: rigid units meet when both can interact, a bullet
    /// when it can).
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
