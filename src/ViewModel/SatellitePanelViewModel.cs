/*
 * Lists the player's inactive satellites as buttons and reports a pick through
 * OnSatelliteSelectedEvent, where null means removal. Update rebuilds the list only while the
 * layout group is active and the fleet's LastUpdateTime is newer than the stored stamp.
 * SetActiveShipIndex resets that stamp so the allowed and warning states follow the chosen ship.
 * UpdateItems reuses existing child objects, hides spare ones and clones the last child for any
 * extra satellites.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Linq;

namespace ViewModel
{
    public class SatellitePanelViewModel : MonoBehaviour
    {
        [System.Serializable]
        public class SatelliteSelectedEvent : UnityEvent<Game.Satellite>
        {
        }

        public LayoutGroup ItemsLayoutGroup;

        public SatelliteSelectedEvent OnSatelliteSelectedEvent = new SatelliteSelectedEvent();

        private int _activeShipIndex = -1;
        private float _lastUpadteTime = -1f;

        public void RemoveSatelliteButtonClicked()
        {
            OnSatelliteSelectedEvent.Invoke(null);
        }

        public void SetActiveShipIndex(int index)
        {
            if (_activeShipIndex == index)
                return;
            _activeShipIndex = index;
            // Resetting the stamp forces a rebuild on the next Update so the allowed and warning
            // states match the new ship.
            _lastUpadteTime = -1f;
        }

        void Update()
        {
            if (!ItemsLayoutGroup.IsActive())
                return;

            var satelliteFleet = Game.Data.Player.Fleet;
            var updateTime = satelliteFleet.LastUpdateTime;
            if (updateTime > _lastUpadteTime)
            {
                UpdateItems();
                _lastUpadteTime = updateTime;
            }
        }

        void UpdateItems()
        {
            var inactiveSatellites = Game.Data.Player.Fleet.InactiveSatellites;
            // Satellites are ordered by Id, and within the same Id by Level from high to low.
            var satellitesEnumerator = inactiveSatellites.OrderBy(data => data.Id).ThenByDescending(data => data.Level).GetEnumerator();

            var prevItem = default(RectTransform);
            foreach (Transform item in ItemsLayoutGroup.transform)
            {
                // The first child is never filled or hidden; only the children after it are bound
                // to satellites.
                var firstLoop = prevItem == null;
                prevItem = item.GetComponent<RectTransform>();
                if (firstLoop)
                    continue;

                if (satellitesEnumerator.MoveNext())
                {
                    UpdateButton(prevItem, satellitesEnumerator.Current);
                }
                else
                {
                    prevItem.gameObject.SetActive(false);
                }
            }

            // Satellites left over after every child is used get clones of the last child,
            // parented beside it with scale reset to one.
            while (satellitesEnumerator.MoveNext())
            {
                var item = Instantiate(prevItem);
                item.SetParent(prevItem.parent);
                item.localScale = Vector3.one;
                UpdateButton(item, satellitesEnumerator.Current);
            }
        }

        void UpdateButton(RectTransform item, Game.Satellite satellite)
        {
            item.gameObject.SetActive(true);
            var viewModel = item.GetComponent<SatelliteViewModel>();
            // Removing old listeners first stops a reused button from invoking handlers bound to
            // satellites it showed earlier.
            viewModel.Button.onClick.RemoveAllListeners();
            viewModel.Button.onClick.AddListener(() => SatelliteButtonClicked(satellite));
            viewModel.UpdateData(satellite);

            // With no active ship (index −1), IsAllowed is passed null.
            var ship = _activeShipIndex >= 0 ? Game.Data.Player.Fleet[_activeShipIndex] : null;

            var isAllowed = satellite.IsAllowed(ship);

            viewModel.Button.interactable = isAllowed;
            viewModel.WarningText.gameObject.SetActive(!isAllowed);
        }

        void SatelliteButtonClicked(Game.Satellite satellite)
        {
            OnSatelliteSelectedEvent.Invoke(satellite);
        }
    }
}
