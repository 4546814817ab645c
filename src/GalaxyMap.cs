using UnityEngine;

/// <summary>
/// The galaxy map: the player's moves between stars, kept in storage.
/// </summary>
public class GalaxyMap : MonoBehaviour
{
    public static GalaxyMap Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>Selects a star on the map; the star left is remembered for Retreat.</summary>
    public void MoveTo(int star)
    {
        Game.Storage.Manager.Game.PreviousStar = Game.Storage.Manager.Game.CurrentStar;
        Game.Storage.Manager.Game.CurrentStar = star;
        UpdateCurrentStar();
    }

    public void Retreat()
    {
        Game.Storage.Manager.Game.CurrentStar = Game.Storage.Manager.Game.PreviousStar;
        UpdateCurrentStar();
    }

    public void UpdateCurrentStar()
    {
        Game.Data.CurrentStar = new Game.Star(Game.Storage.Manager.Game.CurrentStar);
    }
}
