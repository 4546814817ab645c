/*
 * Passes the tutorial completion flag through to the stored game data and builds a fixed tutorial
 * battle on every read of CombatData. The battle pits 100 copies of one ship against nine targets
 * loaded from five tutorial prefabs. Seven of those targets get a localized message. Ship
 * selection, rewards and energy consumption are disabled, and the time limit is set to 0.
 */
using System.Collections.Generic;
using Ships;

namespace Game
{
    public static class Tutorial
    {
        public static bool Completed
        {
            get { return Storage.Manager.Game.TutorialCompleted; }
            set { Storage.Manager.Game.TutorialCompleted = value; }
        }
        public static CombatData CombatData
        {
            // Each read builds new ships and a new CombatData, so two reads give two independent
            // battles.
            get
            {
                List<Ship> playerShips = new List<Ship>();
                // All 100 player ships share this one ShipData instance.
                var playerShipData = Data.GetShipData("f1s1");
                for (int i = 0;i < 100; ++i) playerShips.Add(new Ship(playerShipData));

                var enemyShips = new List<Ship>();
                // Ships built from the same prefab share one ShipData, as the three target1 ships
                // do here.
                var enemyShipData = new ShipData(UnityEngine.Resources.Load<ShipSpecificationWrapper>("Prefabs/Ships/Tutorial/target1"));
                var firstEnemyTarget = new Ship(enemyShipData);
                enemyShips.Add(firstEnemyTarget);
                var secondEnemyTarget = new Ship(enemyShipData);
                enemyShips.Add(secondEnemyTarget);
                var thridEnemyTarget = new Ship(enemyShipData);
                enemyShips.Add(thridEnemyTarget);

                enemyShipData = new ShipData(UnityEngine.Resources.Load<ShipSpecificationWrapper>("Prefabs/Ships/Tutorial/target2"));
                var fourthEnemyTarget = new Ship(enemyShipData);
                enemyShips.Add(fourthEnemyTarget);

                enemyShipData = new ShipData(UnityEngine.Resources.Load<ShipSpecificationWrapper>("Prefabs/Ships/Tutorial/target3"));
                // sixthEnemyTarget is the fifth ship added and receives message 5, while
                // fifthEnemyTarget, added after it, receives message 6.
                var sixthEnemyTarget =new Ship(enemyShipData);
                enemyShips.Add(sixthEnemyTarget);

                enemyShipData = new ShipData(UnityEngine.Resources.Load<ShipSpecificationWrapper>("Prefabs/Ships/Tutorial/target4"));
                var fifthEnemyTarget = new Ship(enemyShipData);
                enemyShips.Add(fifthEnemyTarget);
                // Two more target4 ships follow without messages, so only the first of the three
                // target4 ships carries one.
                enemyShips.Add(new Ship(enemyShipData));
                enemyShips.Add(new Ship(enemyShipData));

                enemyShipData = new ShipData(UnityEngine.Resources.Load<ShipSpecificationWrapper>("Prefabs/Ships/Tutorial/target5"));
                var boss = new Ship(enemyShipData);
                enemyShips.Add(boss);

                CombatData combat = new CombatData(playerShips, enemyShips, true);
                combat.AllowShipSelection = false;
                combat.RewardsMode = CombatData.CombatRewardsMode.None;
                combat.StopEnergyRechargingTimer = false;
                combat.ConsumeEnergy = false;
                combat.TimeLimit = 0;
                combat.AddMessageBox(firstEnemyTarget, LocalizationManager.GetLocalizedString("$TutorialMessage1"));
                // The key is suffixed with the saved controller setting, which selects a separate
                // text for each control scheme.
                combat.AddMessageBox(secondEnemyTarget, LocalizationManager.GetLocalizedString("$TutorialMessage2_"+SettingsStorage.Controller.Read()));
                combat.AddMessageBox(thridEnemyTarget, LocalizationManager.GetLocalizedString("$TutorialMessage3"));
                combat.AddMessageBox(fourthEnemyTarget, LocalizationManager.GetLocalizedString("$TutorialMessage4"));
                combat.AddMessageBox(sixthEnemyTarget, LocalizationManager.GetLocalizedString("$TutorialMessage5"));
                combat.AddMessageBox(fifthEnemyTarget, LocalizationManager.GetLocalizedString("$TutorialMessage6"));
                combat.AddMessageBox(boss, LocalizationManager.GetLocalizedString("$TutorialMessage7"));
                combat.SetAchievements(new CombatData.AchievementsDelegate[] { Achievements.TutorialAchievementsDelegate });
                return combat;
            }
        }
    }
}
