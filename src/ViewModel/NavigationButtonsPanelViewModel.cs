/*
 * Steers the ship from a virtual joystick. The static Open and Close work on the instance
 * registered by the constructor. While the joystick is held, each frame sets the course to the
 * stick's angle and gives thrust only when the ship already points within 30 degrees of it.
 * Release zeroes thrust, and the panel closes once the ship is missing or has no life left.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ViewModel { using Model; 

public class NavigationButtonsPanelViewModel : MonoBehaviour
{

    protected NavigationButtonsPanelViewModel()
    {
        _self = new WeakReference<NavigationButtonsPanelViewModel>(this);
    }

    public static void Open(IShipModel ship)
    {
        Instance._ship = ship;
        Instance.GetComponent<PanelController>().Open();
        // Clears any press left over from a previous ship, so steering resumes only after the next
        // joystick press.
        Instance._pressed = false;
    }
    public static void Close()
    {
        var panelController = Instance.GetComponent<PanelController>();

        if (panelController.IsVisible)
            panelController.Close();
    }

	public void OnJoystickPressed(Vector2 direction)
    {
        _pressed = true;
        _direction = direction;
    }

    public void OnJoystickReleased()
    {        
        _pressed = false;
        // Thrust is zeroed on release because Update changes controls only while the stick is
        // pressed.
        if (_ship != null)
            _ship.Controller.Thrust = 0;
    }

    void Update()
    {
        if (_ship == null || _ship.Life <= 0)
        {
            Close();
            return;
        }

        if(_pressed)
        {
            var angle = RotationHelpers.Angle(_direction);
            _ship.Controller.Course = angle;

            // Thrust is twice the stick's deflection, capped at 1; a magnitude of 0.3 gives 0.6
            // and 0.5 or more gives full thrust.
            if (Mathf.Abs(Mathf.DeltaAngle(_ship.Rotation, angle)) < 30)
                _ship.Controller.Thrust = Mathf.Clamp01(_direction.magnitude * 2);
            else _ship.Controller.Thrust = 0;
        }
    }

    Vector2 _direction;
    bool _pressed;
    IShipModel _ship;
    static NavigationButtonsPanelViewModel Instance { get { return _self.Target; } }
    static WeakReference<NavigationButtonsPanelViewModel> _self;
}
}
