// Stands in for the Unity engine: UnityEngine.Behaviour (a component that can be enabled) and MonoBehaviour.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool isEnabled = true;
        // Lifecycle state kept by Engine: Awake ran, Start ran, OnEnable ran without a later OnDisable.
        internal bool awoken, started, enableCalled;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (!awoken || !gameObject.activeInHierarchy) return;
                if (value) Engine.Enable(this);
                else Engine.Disable(this);
            }
        }

        public bool isActiveAndEnabled { get { return isEnabled && gameObject.activeInHierarchy; } }
    }

    /// <summary>Its Awake, OnEnable, Start, Update, OnDisable and OnDestroy (public or not) are called by Engine.</summary>
    public class MonoBehaviour : Behaviour
    {
    }
}
