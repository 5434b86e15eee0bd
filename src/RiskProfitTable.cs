using System.Windows.Forms;
using Microsoft.Win32;

namespace MAXButtonsPanel
{
	public class RiskProfitTable : Form
	{
		/// <summary>
		/// Saves this table's place as MainPanel.SaveLocation saves the panel's, with ext added to
		/// the value names.
		/// </summary>
		public void SaveLocation(string ext)
		{
			RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Northwind Labs\\MAX Buttons Panel\\Config\\" + Text);
			Screen[] allScreens = Screen.AllScreens;
			for (int i = 0; i < allScreens.Length; i++)
			{
				if (allScreens[i].Bounds.Contains(Location))
				{
					registryKey.SetValue("PosScreen" + ext, i);
				}
			}
			registryKey.SetValue(ext + "X", Location.X);
			registryKey.SetValue(ext + "Y", Location.Y);
		}
	}
}
