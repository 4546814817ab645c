using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace ViewModel
{
    /// <summary>
    /// A button held down: ButtonPressed when the pointer goes down on it, ButtonReleased when it lifts.
    /// </summary>
    public class PushButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public UnityEvent ButtonPressed = new UnityEvent();
        public UnityEvent ButtonReleased = new UnityEvent();

        public void OnPointerDown(PointerEventData eventData)
        {
            ButtonPressed.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            ButtonReleased.Invoke();
        }
    }
}
