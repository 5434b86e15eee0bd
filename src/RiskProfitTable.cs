using System.Windows.Forms;

namespace MAXButtonsPanel
{
	public class RiskProfitTable : Form
	{
		/// <summary>
		/// Saves this table's place as MainPanel saves its own, with ext added to the value names.
		/// </summary>
		public void SaveLocation(string ext)
		{
			MainPanel.SaveLocation(this, ext);
		}
	}
}
