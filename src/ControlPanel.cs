/*
 * An empty form titled "Control panel"; it adds no controls.
 */
using System.Windows.Forms;

namespace MAXButtonsPanel
{
	public class ControlPanel : Form
	{
		public ControlPanel()
		{
			base.Name = "ControlPanel";
			this.Text = "Control panel";
		}
	}
}
