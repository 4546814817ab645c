namespace Model
{
    /// <summary>
    /// Flies a ship: the course to turn to (null: keep the heading), thrust in [0, 1] and the
    /// systems' states.
    /// </summary>
    public interface IShipController
    {
        float Thrust { get; set; }
        float? Course { get; set; }
        void SetSystemState(int systemId, bool active);
        void Update(float deltaTime);
    }
}
