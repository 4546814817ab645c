using Model.Collision;

namespace Model
{
    /// <summary>
    /// A unit that the combat scene moves and collides: a ship, a bullet or an asteroid.
    /// </summary>
    public interface ICombatUnit : IUnit
    {
        /// <summary>0 for the player's side, 1 for the enemy's, -1 for neither.</summary>
        int Side { get; }
        ICollisionBehaviour CollisionBehaviour { get; }
        /// <summary>False once the unit is destroyed or spent; the scene then removes it.</summary>
        bool Exists { get; }
        void Update(float deltaTime);
        void OnCollision(Impact impact);
    }
}
