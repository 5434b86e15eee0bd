/*
 * A fixed-border dialog saying the copy has expired; shown modally, its OK button or Enter closes
 * it with OK.
 */
using System.Windows.Forms;

namespace MAXButtonsPanel
{
	public class Expired : Form
	{
		private Label label1;

		private Button button1;

		public Expired()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.button1 = new Button();
			base.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 12);
			this.label1.Name = "label1";
			this.label1.Text = "This copy has expired.";
			this.button1.DialogResult = DialogResult.OK;
			this.button1.Location = new System.Drawing.Point(12, 40);
			this.button1.Name = "button1";
			this.button1.Text = "OK";
			base.AcceptButton = this.button1;
			base.ClientSize = new System.Drawing.Size(200, 75);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.button1);
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.Name = "Expired";
			this.Text = "Expired";
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
