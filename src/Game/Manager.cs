using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Game
{
    /// <summary>
    /// The game's root behaviour: loads the saved game and the data on Awake and saves what changed
    /// every frame.
    /// </summary>
    public class Manager : MonoBehaviour
    {
        public static Manager Instance { get; private set; }

        public Config Config;
        public GoogleAnalyticsV3 googleAnalytics;

        /// <summary>The host scene's dialogs and battle panels; null when the host has no UI.</summary>
        public ViewModel.OutOfEnergyDialogViewModel OutOfEnergyDialog;
        public ViewModel.RewardsDialogViewModel RewardsDialog;
        public ViewModel.NavigationButtonsPanelViewModel NavigationPanel;
        public ViewModel.ActionButtonsPanelViewModel ActionsPanel;
        /// <summary>The galaxy map's UI root: hidden during a battle, shown again once its outcome is applied.</summary>
        public GameObject Map;

        void Awake()
        {
            Instance = this;
            Config = Resources.Load<Config>("Config");
            googleAnalytics = gameObject.AddComponent<GoogleAnalyticsV3>();
            gameObject.AddComponent<SoundManager>();
            gameObject.AddComponent<UnityEngineThread>();
            gameObject.AddComponent<GalaxyMap>();
            Storage.Manager.Load();
            Data.Load();
        }

        void Update()
        {
            Storage.Manager.Save();
        }

        /// <summary>
        /// Starts a battle, unless it takes energy and there is none. A victory puts the rewards in
        /// the inventory (none in RewardsMode None), gives the fleet's ships that fought experience
        /// for the enemies destroyed and calls onWin; a defeat calls onLose. The achievements get
        /// the outcome either way.
        /// </summary>
        public void StartBattle(CombatData data, System.Action onWin, System.Action onLose = null)
        {
            var energy = Data.Player.Energy;
            if (data.ConsumeEnergy && !energy.Consume())
            {
                if (OutOfEnergyDialog != null)
                    ViewModel.OutOfEnergyDialogViewModel.Open();
                return;
            }

            energy.Paused = data.StopEnergyRechargingTimer;
            if (Map != null)
                Map.SetActive(false);
            new GameObject("Combat").AddComponent<Combat.Manager>().Run(data, scene =>
            {
                energy.Paused = false;
                // The player's last ship may live on: the battle panels close with the battle.
                if (NavigationPanel != null)
                    ViewModel.NavigationButtonsPanelViewModel.Close();
                if (ActionsPanel != null)
                    ViewModel.ActionButtonsPanelViewModel.Close();
                if (scene.Victory)
                {
                    var rewards = new List<IProduct>();
                    if (data.RewardsMode != CombatData.CombatRewardsMode.None)
                    {
                        if (!data.NoDefaultRewards)
                            rewards.Add(new MoneyItem(Data.RewardGenerator.DefaultCredits(Data.CurrentStar.Level)));
                        rewards.AddRange(data.SpecialRewards);
                        foreach (var item in rewards)
                            item.AddToInventory();
                    }

                    var experience = ExperiencePerLevel * scene.Destroyed.Sum(ship => ship.Level);
                    foreach (var ship in scene.Fought)
                        ship.Experience += experience;
                    // Before SaveShips, which records the experience the dialog shows.
                    if (RewardsDialog != null)
                        ViewModel.RewardsDialogViewModel.Open(rewards);
                    Data.Player.Fleet.SaveShips();
                    onWin();
                }
                else if (onLose != null)
                {
                    onLose();
                }

                foreach (var achievement in data.Achievements)
                    achievement(scene.Victory);
                if (Map != null)
                    Map.SetActive(true);
            });
        }

        /// <summary>Experience for each level of an enemy ship destroyed.</summary>
        private const float ExperiencePerLevel = 20;
    }
}
