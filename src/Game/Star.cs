namespace Game
{
    /// <summary>
    /// A star of the galaxy map: its level grows with the id (star 0, the start, has level 0 or 1), its
    /// faction comes from the id and the game seed.
    /// </summary>
    public class Star
    {
        public Star(int id)
        {
            Id = id;
            var random = new System.Random(id + Storage.Manager.Game.Seed);
            Level = id / 2 + random.Next(2);
            Faction = random.Next(1, Factions.Count + 1);
        }

        public int Id { get; private set; }
        public int Level { get; private set; }
        public int Faction { get; private set; }

        public Challenge Challenge
        {
            get { return _challenge ?? (_challenge = new Challenge(Id, Level, Faction)); }
        }

        public Events.Event Event
        {
            get { return _event ?? (_event = new Events.Event(Id, Level, Faction)); }
        }

        public Guardian Guardian
        {
            get { return _guardian ?? (_guardian = new Guardian(this)); }
        }

        private Challenge _challenge;
        private Events.Event _event;
        private Guardian _guardian;
    }
}
