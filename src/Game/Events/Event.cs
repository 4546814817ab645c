/*
 * Runs a one-time random encounter at a star: a trade where items are swapped, or a fight. The
 * constructor reads completion from storage and, if the event is not done, picks a definition with
 * a per-star seed and builds concrete items through Initialize. The UI lists Actions and calls
 * CanExecute or ExecuteAction with the same index. ExecuteAction either swaps inventory items at
 * once or starts a battle, and sets completion, which is saved by star id.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game.Events
{
	public class Event
	{
		private readonly int _starId;
		private readonly int _level;
		private readonly int _faction;
		private bool _isComleted;
		private Data.EventType _type;
		private List<IProduct> _playerItems;
		private List<IProduct> _eventItems;
		private List<EventAction> _actions;

		public Event(int starId, int level, int faction)
		{
			_starId = starId; _level = level; _faction = faction;
			_isComleted = Storage.Manager.Events.IsCompleted(starId);;
			// A completed event builds no data, so _actions and the item lists stay null.
			if (!_isComleted)
			{
				var data = Resources.LoadAll<Data>("Prefabs/Event").Where(
					item => (item.Faction < 0 || item.Faction == faction) && item.Level <= level).RandomElements(1, new System.Random(starId + Storage.Manager.Game.Seed)).First();
				Initialize(data);
			}
		}

		public bool IsCompleted
		{
			get { return _isComleted; }
			private set
			{
				// Setting false does nothing, so completion cannot be undone.
				if (value)
				{
					_isComleted = value; Storage.Manager.Events.SetCompleted(_starId);
				}
			}
		}

		public void ExecuteAction(int action)
		{
			if (!CanExecute(action))
			{
				return;
			}

			var eventAction = _actions[action].Action;
			switch (eventAction)
			{
				case EventAction.ActionType.Attack:
					// Completion is set only in the callback passed to StartBattle, not when the
					// battle starts.
					Manager.Instance.StartBattle(GetEventCombatData(), () =>
					{
						IsCompleted = true;
					});
					break;
				case EventAction.ActionType.Buy:
					// Buy: the player hands over the player items and receives the event items.
					// Sell does the reverse.
					foreach (var item in _playerItems) 
						item.RemoveFromInventory();
					foreach (var item in _eventItems) 
						item.AddToInventory();
					IsCompleted = true;
					SoundManager.Instance.Play(Manager.Instance.Config.BuyItemSound);
                    GalaxyMap.Instance.UpdateCurrentStar();
					break;
				case EventAction.ActionType.Sell:
					foreach (var item in _eventItems) 
						item.RemoveFromInventory();
					foreach (var item in _playerItems) 
						item.AddToInventory();
					IsCompleted = true;
					SoundManager.Instance.Play(Manager.Instance.Config.BuyItemSound);
                    GalaxyMap.Instance.UpdateCurrentStar();
					break;
			}
		}

		public bool CheckPlayerItemsAvailability
		{
			get { return _type == Data.EventType.Buy; }
		}

		public bool CanExecute(int action)
		{
			var eventAction = _actions[action];
			switch (eventAction.Action)
			{
				case EventAction.ActionType.Attack:
					// always possible
					return true;
				case EventAction.ActionType.Buy:
					// Buy needs every player item in the inventory, and Sell needs every event
					// item. An empty list passes.
					foreach (var item in _playerItems)
					{
						if (!item.IsInInventory)
						{
							return false;
						}
					}
					return true;
				case EventAction.ActionType.Sell:
					foreach (var item in _eventItems)
					{
						if (!item.IsInInventory)
						{
							return false;
						}
					}
					return true;
				default:
					return false;
			}
		}

		public string Description { get; private set; }

		public IEnumerable<string> Actions
		{
			get { return _actions.Select(item => LocalizationManager.GetLocalizedString(item.Description)); }
		}

		public IEnumerable<IProduct> EventItems
		{
			get { return _eventItems; }
		}

		public IEnumerable<IProduct> PlayerItems
		{
			get { return _playerItems; }
		}

		private CombatData GetEventCombatData()
		{
			var combatData = new CombatData(Game.Data.Player.Fleet.ActiveShips.Where(ship => ship != null), GetEnemyFleet());
            combatData.EnableAsteroids = true;
            switch (_type)
			{
				case Data.EventType.Buy:
				case Data.EventType.Sell:
					// Winning a trade fight gives the event items. Winning a Defend fight gives
					// the player items.
					combatData.SpecialRewards = EventItems;
					break;
				case Data.EventType.Defend:
					combatData.SpecialRewards = PlayerItems;
					break;
				default: throw new System.ArgumentOutOfRangeException();
			}
			return combatData;
		}

		private IEnumerable<Ship> GetEnemyFleet()
		{
			switch (_type)
			{
				case Data.EventType.Buy:
				case Data.EventType.Sell:
					// Fleet size is 3 * level / 2 with integer division, so level 5 gives 7.
					// Defend passes faction -1 instead of the event's faction.
					return Game.Data.FleetGenerator.GenerateFleet((3 * _level) / 2, _faction, _starId);
				case Data.EventType.Defend:
					return Game.Data.FleetGenerator.GenerateFleet((3 * _level) / 2, -1, _starId);
				default: throw new System.ArgumentOutOfRangeException();
			}
		}

		private void Initialize(Data data)
		{
			Description = LocalizationManager.GetLocalizedString(data.Description);
			_actions = data.Actions.ToList();
			_type = data.Type;

			var eventItemPrice = 0;
			// Event items must be built before player items, because GetEventMoney sums their
			// prices.
			_eventItems = new List<IProduct>();

			foreach (var item in data.EventItems)
			{
				switch (item.Type)
				{
					case EventItem.ItemType.FactionShip:
						var randomFactionShip = Game.Data.RewardGenerator.GetRandomFactionShip(_level, _faction, _starId);
						_eventItems.Add(randomFactionShip);
						eventItemPrice += randomFactionShip.Price;
						break;
					case EventItem.ItemType.CommonModule:
						var commonModule = Game.Data.RewardGenerator.GetRandomCommonModule(_level, _starId);
						_eventItems.Add(commonModule);
						eventItemPrice += commonModule.Price;
						break;
				}
			}

			_playerItems = new List<IProduct>();

			foreach (var item in data.PlayerItems)
			{
				switch (item.Type)
				{
					case PlayerItem.ItemType.SomeMoney:
						// Money is scaled from the event value. Example: event items worth 1000
						// give 750 here and 2000 for LotOfMoney.
						_playerItems.Add(new MoneyItem(Mathf.RoundToInt(GetEventMoney() * 0.75f)));
						break;
					case PlayerItem.ItemType.LotOfMoney:
                        _playerItems.Add(new MoneyItem(Mathf.RoundToInt(Mathf.RoundToInt(GetEventMoney() * 2f))));
						break;
				}
			}
		}

		private int GetEventMoney()
		{
			switch (_type)
			{
				case Data.EventType.Buy:
				case Data.EventType.Sell:
					return _eventItems.Sum(item => item.Price);
				case Data.EventType.Defend:
				default:
					// Defend, and any other type, uses the level's default credits because there
					// are no event items to price.
					return Game.Data.RewardGenerator.DefaultCredits(_level);
			}
		}
	}
}
