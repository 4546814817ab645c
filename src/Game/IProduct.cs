using UnityEngine;

namespace Game
{
    /// <summary>
    /// Something that can be sold, bought or given as a reward.
    /// </summary>
    public interface IProduct
    {
        string Id { get; }
        string Name { get; }
        Sprite Icon { get; }
        Sprite SecondIcon { get; }
        int Price { get; }
        string PriceText { get; }
        Color Color { get; }
        PriceCurrency PriceCurrency { get; }
        void AddToInventory();
        bool IsInInventory { get; }
        void RemoveFromInventory();
    }
}
