using UnityEngine;

namespace Model
{
    /// <summary>
    /// A weapon, device, drone bay or satellite of a ship. Active is set while its button is held.
    /// </summary>
    public interface ISubSystem
    {
        Sprite ControlButtonIcon { get; }
        bool Active { get; set; }
        void Update(float deltaTime);
        void Cleanup();
        bool CanBeUsed { get; }
        bool IsAlive { get; }
    }
}
