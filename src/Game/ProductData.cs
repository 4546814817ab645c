/*
 * Serializable record of a shop product that is turned into a live product by type. Id holds the
 * money amount, the ship data id or a "Type-Level" module string.
 */
using System;

namespace Game
{
	[Serializable]
	public struct ProductData
	{
		public enum Type
		{
			Money,
			Ship,
			Module,
		}

		public Type ProductType;
		public string Id;

		public IProduct CreateProduct()
		{
			switch (ProductType)
			{
				case Type.Money:
					return new MoneyItem(Convert.ToInt32(Id));
				case Type.Ship:
					return new ShipItem(Data.GetShipData(Id));
				case Type.Module:
					return new ModuleItem(ModuleExtension.FromString(Id));
				default:
					throw new InvalidOperationException();
			}
		}
	}
}
