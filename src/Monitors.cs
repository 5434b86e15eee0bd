/*
 * Shows a diagnostic window that, on each button click, adds a block of list lines for every
 * attached display. The lines give device names, compare the first screen's name with the name of
 * the screen showing this form, and list bounds, working area and whether the screen is primary.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
namespace MAXButtonsPanel
{
	public class Monitors : Form
	{
		private Button button1;

		private ListBox listBox1;

		private System.ComponentModel.Container components;

		public Monitors()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the designer container only when one has been created.
		/// </summary>
		private void DisposeComponents()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
		}

		private void InitializeComponent()
		{
			this.button1 = new Button();
			this.listBox1 = new ListBox();
			base.SuspendLayout();
			System.Drawing.Point location = new System.Drawing.Point(102, 36);
			this.button1.Location = location;
			this.button1.Name = "button1";
			System.Drawing.Size size = new System.Drawing.Size(75, 23);
			this.button1.Size = size;
			this.button1.TabIndex = 0;
			this.button1.Text = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			this.listBox1.FormattingEnabled = true;
			System.Drawing.Point location2 = new System.Drawing.Point(67, 91);
			this.listBox1.Location = location2;
			this.listBox1.Name = "listBox1";
			System.Drawing.Size size2 = new System.Drawing.Size(807, 251);
			this.listBox1.Size = size2;
			this.listBox1.TabIndex = 1;
			System.Drawing.SizeF autoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleDimensions = autoScaleDimensions;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			System.Drawing.Size clientSize = new System.Drawing.Size(928, 391);
			base.ClientSize = clientSize;
			base.Controls.Add(this.listBox1);
			base.Controls.Add(this.button1);
			base.Name = "Monitors";
			this.Text = "Monitors";
			base.ResumeLayout(false);
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
			Screen[] allScreens = Screen.AllScreens;
			// Items are only ever appended, so each click adds eleven more lines per screen below
			// any earlier output.
			for (int i = 0; i < allScreens.Length; i++)
			{
				Screen screen = allScreens[i];
				this.listBox1.Items.Add("Device Name: |" + screen.DeviceName + "|");
				this.listBox1.Items.Add("Device Name: |" + Screen.AllScreens[0].DeviceName + "|");
				this.listBox1.Items.Add("My Name: |" + Screen.FromControl(this).DeviceName + "|");
				// string.Compare prints 0 when the two names match; the three Equals lines print
				// True or False.
				this.listBox1.Items.Add("Equals: " + string.Compare(Screen.AllScreens[0].DeviceName, Screen.FromControl(this).DeviceName));
				this.listBox1.Items.Add("Equals: " + Screen.FromControl(this).DeviceName.Equals(Screen.AllScreens[0].DeviceName));
				this.listBox1.Items.Add("Equals: " + Screen.AllScreens[0].DeviceName.Equals(Screen.AllScreens[0].DeviceName));
				this.listBox1.Items.Add("Equals: " + Screen.AllScreens[0].DeviceName.Equals(Screen.FromControl(this).DeviceName));
				System.Drawing.Rectangle bounds = screen.Bounds;
				this.listBox1.Items.Add("Bounds: " + bounds);
				this.listBox1.Items.Add("Type: " + screen.GetType());
				System.Drawing.Rectangle workingArea = screen.WorkingArea;
				this.listBox1.Items.Add("Working Area: " + workingArea);
				this.listBox1.Items.Add("Primary Screen: " + screen.Primary);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The finally makes the base disposal run even if disposing the container throws.
				try
				{
					DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}
}
