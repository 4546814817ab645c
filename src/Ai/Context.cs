using Model;

namespace Ai
{
    /// <summary>
    /// What an AI condition looks at: its own ship and the enemy's.
    /// </summary>
    public class Context
    {
        public Context(IShipModel ship, IShipModel enemy)
        {
            Ship = ship;
            Enemy = enemy;
        }

        public IShipModel Ship { get; private set; }

        public IShipModel Enemy { get; private set; }
    }
}
