using System.Collections.Generic;
using System.Linq;
using Game.Module;
using UnityEngine;
using UnityEngine.UI;

namespace ViewModel
{
    /// <summary>
    /// An entry of the ship lists: icon, name, rank and the icons of the fitted modules.
    /// </summary>
    public class ShipInfoViewModel : MonoBehaviour
    {
        public Image Icon;
        public Button Button;
        public Text NameText;
        public Text LevelText;
        public LayoutGroup ModulesGroup;

        /// <summary>
        /// Rank 0 (also the blank entry's) shows no number.
        /// </summary>
        public void SetLevel(int level)
        {
            LevelText.text = level > 0 ? level.ToString() : string.Empty;
        }

        /// <summary>
        /// Each child image of ModulesGroup shows the next fitted module (empty slots skipped); extra
        /// children are hidden and the last child is cloned when modules outnumber them.
        /// </summary>
        public void UpdateModules(IEnumerable<IModule> modules)
        {
            var enumerator = modules.Where(module => module != null).GetEnumerator();
            RectTransform item = null;

            foreach (Transform child in ModulesGroup.transform)
            {
                item = child.GetComponent<RectTransform>();
                if (enumerator.MoveNext())
                    UpdateModule(item, enumerator.Current);
                else
                    item.gameObject.SetActive(false);
            }

            while (enumerator.MoveNext())
            {
                var newItem = Instantiate(item);
                newItem.SetParent(item.parent);
                newItem.localScale = Vector3.one;
                UpdateModule(newItem, enumerator.Current);
            }
        }

        void UpdateModule(RectTransform item, IModule module)
        {
            item.gameObject.SetActive(true);
            var image = item.GetComponent<Image>();
            image.sprite = module.Icon;
            image.color = Game.ModuleItem.RarityToColor(module.Rarity);
        }
    }
}
