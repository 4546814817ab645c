using System;
using UnityEngine;

namespace Combat
{
    /// <summary>
    /// Runs a battle's scene in the host loop and ends itself when the battle is over.
    /// </summary>
    public class Manager : MonoBehaviour
    {
        public static Manager Instance { get; private set; }

        public Scene Scene { get; private set; }

        void Awake()
        {
            Instance = this;
        }

        public void Run(Game.CombatData data, Action<Scene> onFinished)
        {
            _onFinished = onFinished;
            Scene = new Scene(data);
        }

        void Update()
        {
            Scene.Update(Time.deltaTime);
            if (!Scene.IsOver)
                return;

            Instance = null;
            Destroy(gameObject);
            _onFinished(Scene);
        }

        private Action<Scene> _onFinished;
    }
}
