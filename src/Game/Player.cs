namespace Game
{
    /// <summary>
    /// The player's fleet and energy; money and research live in the saved player data.
    /// </summary>
    public class Player
    {
        public Player()
        {
            Fleet = new Fleet();
            Energy = new Energy();
        }

        public Fleet Fleet { get; private set; }

        public Energy Energy { get; private set; }

        public int Money
        {
            get { return Storage.Manager.Player.Money; }
            set { Storage.Manager.Player.Money = value; }
        }

        public int Research
        {
            get { return Storage.Manager.Player.Research; }
            set { Storage.Manager.Player.Research = value; }
        }
    }
}
