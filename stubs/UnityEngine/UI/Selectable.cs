// Stands in for the Unity engine: UnityEngine.UI controls (Selectable, Button, Toggle, ToggleGroup).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    /// <summary>Setting isOn fires onValueChanged when it changes; in a group, turning one on turns the
    /// others off. A toggle counts in its group while it is enabled and active.</summary>
    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        ToggleGroup _group;
        bool _isOn;

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null) _group.toggles.Remove(this);
                _group = value;
                if (_group != null && IsActive()) Register();
            }
        }

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                // In a group, this stub lets the last toggle that is on be switched off. Unity
                // keeps it on unless the group's allowSwitchOff is set.
                if (_isOn == value) return;
                _isOn = value;
                if (value && _group != null && IsActive()) _group.NotifyToggleOn(this);
                onValueChanged.Invoke(value);
            }
        }

        void Register()
        {
            if (!_group.toggles.Contains(this)) _group.toggles.Add(this);
            if (_isOn) _group.NotifyToggleOn(this);
        }

        void OnEnable()
        {
            if (_group != null) Register();
        }

        void OnDisable()
        {
            if (_group != null) _group.toggles.Remove(this);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [NonSerialized]
        internal readonly List<Toggle> toggles = new List<Toggle>();

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in toggles.ToArray())
                if (other != toggle) other.isOn = false;
        }

        public bool AnyTogglesOn() { return toggles.Any(t => t.isOn); }

        public void SetAllTogglesOff()
        {
            foreach (var toggle in toggles.ToArray()) toggle.isOn = false;
        }
    }
}
