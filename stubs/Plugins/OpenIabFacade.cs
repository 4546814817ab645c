// Stand-in for the in-app billing plugin: nothing can be paid here, so no store product is offered.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Plugins
{
    public class OpenIabFacade
    {
        private static readonly OpenIabFacade _instance = new OpenIabFacade();

        public static OpenIabFacade Instance { get { return _instance; } }

        public Color ShopItemsColor { get { return new Color(1f, 0.8f, 0.4f, 0.5f); } }

        public IEnumerable<Game.ProductForSale> GetAvailableProducts()
        {
            return Enumerable.Empty<Game.ProductForSale>();
        }
    }
}
