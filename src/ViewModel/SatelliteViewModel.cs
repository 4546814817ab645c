/*
 * Fills one satellite card from a Game.Satellite: its localized name and level, weapon and ammo
 * stats, size and level requirement panels, and icon. Each UI reference is checked before use, so
 * a prefab may leave any of them unassigned and that part is skipped.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ViewModel
{
    public class SatelliteViewModel : MonoBehaviour
    {
        public Button Button;
        public Image Icon;

        public Text NameText;
        public Text LevelText;

        public RectTransform SizeRequirementsPanel;
        public RectTransform LevelRequirementsPanel;
        public Text SizeRequirementsText;
        public Text LevelRequirementsText;

        public RectTransform DamageLabel;
        public Text DamageText;

        public RectTransform RangeLabel;
        public Text RangeText;

        public RectTransform VelocityLabel;
        public Text VelocityText;

        public RectTransform AreaLabel;
        public Text AreaText;

        public RectTransform AmmoLabel;
        public Text AmmoText;

        public Text WarningText;

        public void UpdateData(Game.Satellite satellite)
        {
            if (NameText)
            {
                NameText.text = LocalizationManager.GetLocalizedString(satellite.Name);
            }

            if (LevelText)
            {
                // The level number is passed as an argument to the $ModuleLevel localization key.
                LevelText.text = LocalizationManager.GetLocalizedString("$ModuleLevel", satellite.Level.ToString());
            }

            var data = satellite.Data;
            // Stats of zero or less are hidden through UpdateDescription, so a satellite whose
            // weapon has no area of effect shows no area row.
            UpdateDescription(DamageLabel, DamageText, data.Weapon.Damage);
            UpdateDescription(RangeLabel, RangeText, data.Weapon.BulletMaxRange);
            UpdateDescription(VelocityLabel, VelocityText, data.Weapon.BulletVelocity);
            UpdateDescription(AreaLabel, AreaText, data.Weapon.AreaOfEffect);
            UpdateDescription(AmmoLabel, AmmoText, data.Satellite.Ammo);

            if (SizeRequirementsPanel)
            {
                // The size panel shows only when the requirement is something other than
                // SizeClass.Any, and the level panel only when the requirement is above zero.
                SizeRequirementsPanel.gameObject.SetActive(satellite.SizeRequirement != Ships.SizeClass.Any);
            }
            if (LevelRequirementsPanel)
            {
                LevelRequirementsPanel.gameObject.SetActive(satellite.LevelRequirement > 0);
            }

            if (LevelRequirementsText)
            {
                LevelRequirementsText.text = satellite.LevelRequirement.ToString();
            }

            if (SizeRequirementsText)
            {
                SizeRequirementsText.text = satellite.SizeRequirement.ToString();
            }

            if (Icon)
            {
                Icon.sprite = satellite.Icon;
                // Satellite icons are always tinted with the Common rarity color rather than a
                // per-item rarity.
                Icon.color = Game.ModuleItem.RarityToColor(Game.Module.Rarity.Common);
            }
        }

        void UpdateDescription(RectTransform label, Text text, float value)
        {
            // A value of 0 or less hides both the label and the text and blanks the string. A
            // value of 12.5 shows both, with the text "12.5" formatted by the current culture.
            var isEmpty = value <= 0f;
            var stringValue = isEmpty ? string.Empty : value.ToString();

            if (label)
            {
                label.gameObject.SetActive(!isEmpty);
            }
            if (text)
            {
                text.gameObject.SetActive(!isEmpty);
                text.text = stringValue;
            }
        }
    }
}
