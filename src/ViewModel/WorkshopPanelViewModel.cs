/*
 * Toggles the scrap and upgrade panels. Opening one closes the other, and pressing the button of
 * an open panel closes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ViewModel
{
	public class WorkshopPanelViewModel : MonoBehaviour
	{
		public PanelController ScrapPanel;
		public PanelController UpgradePanel;

		public void ScrapButtonClicked()
		{
			if (!ScrapPanel.IsVisible)
			{
				ScrapPanel.Open();
				UpgradePanel.Close();
			}
			else
			{
				ScrapPanel.Close();
			}
		}

		public void UpgradeButtonClicked()
		{
			if (!UpgradePanel.IsVisible)
			{
				UpgradePanel.Open();
				ScrapPanel.Close();
			}
			else
			{
				UpgradePanel.Close();
			}
		}
	}
}
