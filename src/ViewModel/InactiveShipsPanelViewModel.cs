/*
 * Shows the player's ships that are not in the active lineup as a name-sorted list of buttons, and
 * reports the clicked ship through a UnityEvent. Update polls the fleet's LastUpdateTime while the
 * layout is active and rebuilds only when it has advanced. UpdateItems reuses existing child
 * entries, hides surplus ones and clones the last child for overflow, and UpdateShipButton fills
 * each entry and rebinds its click. An optional leading blank entry sends null to listeners.
 */
using Game;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ViewModel
{
    public class InactiveShipsPanelViewModel : MonoBehaviour
    {
        [System.Serializable]
        public class ShipSelectedEvent : UnityEvent<Game.Ship> { }

        public LayoutGroup ItemsLayoutGroup;
        public Sprite EmptyShip;
        public ShipSelectedEvent OnShipSelectedEvent = new ShipSelectedEvent();

        /// <summary>
        /// Starts below any non-negative fleet timestamp, so the first visible frame builds the
        /// list.
        /// </summary>
        float _lastUpadteTime = -1f;

        private void Update()
        {
            // While hidden, the stored time is not advanced, so changes made meanwhile are rebuilt
            // on the next visible frame.
            if (!ItemsLayoutGroup.IsActive())
                return;

            var fleet = Game.Data.Player.Fleet;
            var lastUpdateTime = fleet.LastUpdateTime;

            if (lastUpdateTime > _lastUpadteTime)
            {
                UpdateItems();
                _lastUpadteTime = lastUpdateTime;
            }
        }

        private void UpdateItems()
        {
            var allshipsset = new HashSet<Game.Ship>(Game.Data.Player.Fleet.Ships);
            int activeCount = 0;
            foreach (var ship in Game.Data.Player.Fleet.ActiveShips.Where(ship => ship != null))
            {
                allshipsset.Remove(ship);
                activeCount++;
            }
            // A value of 0 makes the first child a blank button; e.g. two non-null active ships
            // give activeCount 2 and a blank, while one active ship with ActiveShip set gives
            // none.
            var empter = (activeCount <= 1 && Game.Data.Player.Fleet.ActiveShip != null) ? 1 : 0;
            var allshipsOrdered = allshipsset.OrderBy(ship => ship.Name).GetEnumerator();
            RectTransform template = null;
            foreach (RectTransform child in ItemsLayoutGroup.transform)
            {
                template = child.GetComponent<RectTransform>();
                if (empter == 0)
                {
                    empter++;
                    UpdateShipButton(template.GetComponent<ShipInfoViewModel>(), null); // 显示空白舰船按钮
                    continue;
                }
                if (allshipsOrdered.MoveNext())
                {
                    UpdateShipButton(template.GetComponent<ShipInfoViewModel>(), allshipsOrdered.Current); // 显示舰船按钮
                }
                else
                {
                    template.gameObject.SetActive(false); // 关闭多余的预设条目
                }
            }
            // Ships left after every child is used get clones of the last child, which
            // UpdateShipButton reactivates even if it was hidden.
            while (allshipsOrdered.MoveNext())
            {
                var newObj = Instantiate(template);
                newObj.SetParent(template.parent);
                newObj.localScale = Vector3.one;
                UpdateShipButton(newObj.GetComponent<ShipInfoViewModel>(), allshipsOrdered.Current); // 添加舰船按钮
            }
        }

        void UpdateShipButton(ShipInfoViewModel item, Ship ship)
        {
            item.gameObject.SetActive(true);
            // Clearing first stops a reused entry from also reporting the ship it showed before.
            item.Button.onClick.RemoveAllListeners();
            item.Button.onClick.AddListener(() =>
            {
                ShipButtonClicked(ship);
            });

            item.SetLevel(ship != null ? ship.Rank : 0);
            item.NameText.text = ship != null ? ship.Name : string.Empty;
            item.Icon.sprite = ship != null ? ship.Sprite : EmptyShip;
        }

        void ShipButtonClicked(Ship ship)
        {
            OnShipSelectedEvent.Invoke(ship);
        }
    }
}
