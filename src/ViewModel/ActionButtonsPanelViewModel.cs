/*
 * Shows one button for each controllable ship system, plus a drone button that drives all drone
 * bays together. The static Open and Close act on the instance registered by the constructor. Open
 * stores the ship, shows the panel and rebuilds the buttons. Each system button switches its
 * system on while pressed and off on release. Commands are ignored without a live ship, and Update
 * closes the panel once the ship is gone or has no life left.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ViewModel { using System.Collections.Generic; using System.Linq; using Model; 

public class ActionButtonsPanelViewModel : MonoBehaviour
{
    public LayoutGroup ButtonsGroup;
    public RectTransform DroneButton;

    protected ActionButtonsPanelViewModel()
    {
        // Open and Close dereference Instance without a check, so a panel must have been
        // constructed and still be alive before either is called.
        _self = new WeakReference<ActionButtonsPanelViewModel>(this);
    }
    public static void Open(IShipModel ship)
    {
        // The ship must be stored before UpdateButtons, because that method reads _ship rather
        // than its parameter.
        Instance._ship = ship;
        Instance.GetComponent<PanelController>().Open();
        Instance.UpdateButtons(ship);
    }
    public static void Close()
    {
        var panelController = Instance.GetComponent<PanelController>();

        // The visibility check lets Update call Close every frame without closing an already
        // hidden panel again.
        if (panelController.IsVisible)
            panelController.Close();
    }
    public void ActivateSystem(int id)
    {
        if (_ship != null && _ship.Life > 0)
            _ship.Controller.SetSystemState(id, true);
    }
    public void DeactivateSystem(int id)
    {
        if (_ship != null && _ship.Life > 0)
            _ship.Controller.SetSystemState(id, false);
    }
    public void ActivateDroneBays()
    {
        if (_ship == null || _ship.Life <= 0) return;

        // Every drone bay is switched together, so the single drone button covers all of them.
        var ids = DefaultShipController.GetDroneBayIndices(_ship);
        foreach (var id in ids)
            _ship.Controller.SetSystemState(id, true);
    }
    public void DeactivateDroneBays()
    {
        if (_ship == null || _ship.Life <= 0) return;

        var ids = DefaultShipController.GetDroneBayIndices(_ship);
        foreach (var id in ids)
            _ship.Controller.SetSystemState(id, false);
    }
    void Update()
    {
        if (_ship == null || _ship.Life <= 0)
        {
            Close();
            return;
        }                
    }

    void UpdateButtons(IShipModel ship)
    {
        // One enumerator of system ids is shared by both loops below: existing children take ids
        // first, then any ids left over get cloned buttons.
        var ids = DefaultShipController.GetSystemIndices(_ship).GetEnumerator();
        RectTransform lastButton = null;

        foreach (Transform child in ButtonsGroup.transform)
        {
            lastButton = child.GetComponent<RectTransform>();

            // The drone button consumes no system id; it is shown only when the ship has at least
            // one drone bay.
            if (lastButton == DroneButton)
            {
                lastButton.gameObject.SetActive(DefaultShipController.GetDroneBayIndices(_ship).Any());
                continue;
            }

            if (ids.MoveNext())
            {
                UpdateButton(lastButton, ids.Current, DefaultShipController.GetSystemIcon(_ship, ids.Current));
            }
            else
                lastButton.gameObject.SetActive(false);
        }

        // Surplus ids get copies of the last child; with 3 non-drone children and 5 systems, two
        // clones are added. At least one child must exist to serve as the template.
        while (ids.MoveNext())
        {
            var button = Instantiate(lastButton);
            button.SetParent(lastButton.parent);
            // Reparenting keeps world scale by default, so the local scale is reset to match the
            // other buttons.
            button.localScale = Vector3.one;

            UpdateButton(button, ids.Current, DefaultShipController.GetSystemIcon(_ship, ids.Current));
        }
    }

    void UpdateButton(RectTransform item, int id, Sprite sprite)
    {
        item.gameObject.SetActive(true);
        var image = item.GetComponent<RawImage>();
        image.texture = sprite.texture;
        Subscribe(item.GetComponent<PushButton>(), id);
    }

    void Subscribe(PushButton button, int id)
    {
        // Buttons are reused across Open calls, so old listeners are removed; otherwise one press
        // would also switch the systems bound earlier.
        button.ButtonPressed.RemoveAllListeners();
        button.ButtonReleased.RemoveAllListeners();
        button.ButtonPressed.AddListener(() => ActivateSystem(id));
        button.ButtonReleased.AddListener(() => DeactivateSystem(id));
    }

    /// <summary>
    /// Yields weapons first, then devices, keeping only those that have a control button icon.
    /// </summary>
    IEnumerable<ISubSystem> GetShipSystems(IShipModel ship)
    {
        foreach (var weapon in ship.Weapons)
        {
            if (weapon.ControlButtonIcon != null)
                yield return weapon;
        }

        foreach (var device in ship.Devices)
        {
            if (device.ControlButtonIcon != null)
                yield return device;
        }
    }

    IShipModel _ship;
    static ActionButtonsPanelViewModel Instance { get { return _self.Target; } }
    static WeakReference<ActionButtonsPanelViewModel> _self;
}
}
