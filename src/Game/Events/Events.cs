/*
 * Serializable value types describe an event: the action it offers, the kind of item it involves
 * and what the player gives. Each holds one enum-valued field, and EventAction also carries a
 * description string.
 */
using UnityEngine;
using Ships;

namespace Game.Events
{
    [System.Serializable]
    public struct EventAction
    {
        public enum ActionType
        {
            Buy,
            Sell,
            Attack
        }
        public EventAction.ActionType Action;
        public string Description;
    }

    [System.Serializable]
    public struct EventItem
    {
        public enum ItemType
        {
            None,
            FactionShip,
			CommonModule
        }
        public EventItem.ItemType Type;
    }

    [System.Serializable]
    public struct PlayerItem
    {
        public enum ItemType
        {
            None,
            SomeMoney,
            LotOfMoney
        }
        public PlayerItem.ItemType Type;
    }
}
