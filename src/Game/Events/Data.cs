/*
 * Inspector-edited event definition. A negative Faction matches any faction, and Level caps which
 * stars may pick it.
 */
using System;
using Ships;
using UnityEngine;

namespace Game.Events
{
	public class Data : MonoBehaviour
	{
		public enum EventType 
		{
			Buy,
			Sell,
			Defend
		}

		public int Faction;
		public int Level;
		public EventType Type;
		public string Description;
		public EventAction[] Actions;
		public EventItem[] EventItems;
		public PlayerItem[] PlayerItems;
	}
}
