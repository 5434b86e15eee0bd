/*
 * Runs a small top-most tool window of buttons that send short ASCII codes to an MT4 expert over a
 * ZeroMQ PUSH socket. The constructor takes the chart window handle from the command line and
 * registers a named window message. Load checks the expiry, restores the saved position and
 * notifies the chart window. The socket is created on the first send and closed on Dispose. Window
 * positions are kept in the current user's registry, under a key named after the form's title. A
 * context menu reports the chart window's visibility and opens the Monitors form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace MAXButtonsPanel
{
	public partial class MainPanel : System.Windows.Forms.Form
	{
		/// <summary>
		/// Where the MT4 expert binds the socket that takes the panel's codes.
		/// </summary>
		private const string ExpertEndpoint = "tcp://127.0.0.1:5555";

		/// <summary>
		/// Stays null when the first argument is missing or not a number.
		/// </summary>
		private unsafe HWND__* MT4Handle;

		private uint m_WinMsg_ui;

		/// <summary>
		/// Registered by name, so any process that registers the same string gets the same id.
		/// </summary>
		private uint m_WinMsg_MT4;

		/// <summary>
		/// Created once in the constructor and reused for every CP click.
		/// </summary>
		private ControlPanel cp;

		private RiskProfitTable rpt;

		private bool rptVisible;

		private int MT4winLeft;

		private int MT4winTop;

		private bool Hidden;

		private bool Positions;

		private int MT4Running;

		private int options;

		private Monitors mon;

		private CLIENTREQUESTDEF pReq;

		private System.Threading.TimerCallback timerDelegate;

		private System.Threading.Timer timer;

		private unsafe zmq.context_t* pcontext;

		/// <summary>
		/// Both native pointers stay null until snd_msg first runs, and are reset to null when they
		/// are released on Dispose.
		/// </summary>
		private unsafe zmq.socket_t* ssocket;

		private unsafe zmq.socket_t* psocket;

		private Button button7;

		private Button button6;

		private Button button5;

		private Button button4;

		private Button button3;

		private Button button2;

		private Button button1;

		private Button button8;

		private System.Windows.Forms.ToolTip toolTip1;

		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;

		private System.Windows.Forms.ToolStripMenuItem showMT4WindowStateToolStripMenuItem;

		private System.Windows.Forms.ToolStripMenuItem monitorsToolStripMenuItem;

		private System.ComponentModel.IContainer components;

		public unsafe MainPanel()
		{
			InitializeComponent();
			// The expert passes its chart's window handle, as a decimal number, as the first argument.
			string[] args = Environment.GetCommandLineArgs();
			long handle;
			// For example, an argument "1312" becomes handle 1312; any text that long.TryParse
			// rejects leaves the handle unset.
			if (args.Length > 1 && long.TryParse(args[1], out handle))
			{
				MT4Handle = (HWND__*)handle;
			}
			m_WinMsg_MT4 = Module1.RegisterWindowMessageW("MetaTrader4_Internal_Message");
			cp = new ControlPanel();
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainPanel));
			this.button7 = new Button();
			this.button6 = new Button();
			this.button5 = new Button();
			this.button4 = new Button();
			this.button3 = new Button();
			this.button2 = new Button();
			this.button1 = new Button();
			this.button8 = new Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.showMT4WindowStateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.monitorsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contextMenuStrip1.SuspendLayout();
			base.SuspendLayout();
			System.Drawing.Color foreColor = System.Drawing.Color.Blue;
			this.button7.ForeColor = foreColor;
			System.Drawing.Point location = new System.Drawing.Point(47, 78);
			this.button7.Location = location;
			this.button7.Name = "button7";
			System.Drawing.Size size = new System.Drawing.Size(41, 23);
			this.button7.Size = size;
			this.button7.TabIndex = 14;
			this.button7.Text = "RP";
			this.toolTip1.SetToolTip(this.button7, "Reset panel");
			this.button7.UseVisualStyleBackColor = true;
			this.button7.Click += new System.EventHandler(this.button7_Click);
			System.Drawing.Color foreColor2 = System.Drawing.Color.Blue;
			this.button6.ForeColor = foreColor2;
			System.Drawing.Point location2 = new System.Drawing.Point(3, 78);
			this.button6.Location = location2;
			this.button6.Name = "button6";
			System.Drawing.Size size2 = new System.Drawing.Size(41, 23);
			this.button6.Size = size2;
			this.button6.TabIndex = 13;
			this.button6.Text = "CP";
			this.toolTip1.SetToolTip(this.button6, "Control panel");
			this.button6.UseVisualStyleBackColor = true;
			this.button6.Click += new System.EventHandler(this.button6_Click);
			System.Drawing.Color foreColor3 = System.Drawing.Color.Green;
			this.button5.ForeColor = foreColor3;
			System.Drawing.Point location3 = new System.Drawing.Point(3, 53);
			this.button5.Location = location3;
			this.button5.Name = "button5";
			System.Drawing.Size size3 = new System.Drawing.Size(41, 23);
			this.button5.Size = size3;
			this.button5.TabIndex = 11;
			this.button5.Text = "HXXX";
			this.toolTip1.SetToolTip(this.button5, "Hedge all units");
			this.button5.UseVisualStyleBackColor = true;
			this.button5.Click += new System.EventHandler(this.button5_Click);
			System.Drawing.Color foreColor4 = System.Drawing.Color.Green;
			this.button4.ForeColor = foreColor4;
			System.Drawing.Point location4 = new System.Drawing.Point(47, 28);
			this.button4.Location = location4;
			this.button4.Name = "button4";
			System.Drawing.Size size4 = new System.Drawing.Size(41, 23);
			this.button4.Size = size4;
			this.button4.TabIndex = 10;
			this.button4.Text = "HX";
			this.toolTip1.SetToolTip(this.button4, "Hedge 1 unit");
			this.button4.UseVisualStyleBackColor = true;
			this.button4.Click += new System.EventHandler(this.button4_Click);
			System.Drawing.Color foreColor5 = System.Drawing.Color.Red;
			this.button3.ForeColor = foreColor5;
			System.Drawing.Point location5 = new System.Drawing.Point(3, 28);
			this.button3.Location = location5;
			this.button3.Name = "button3";
			System.Drawing.Size size5 = new System.Drawing.Size(41, 23);
			this.button3.Size = size5;
			this.button3.TabIndex = 9;
			this.button3.Text = "XXX";
			this.toolTip1.SetToolTip(this.button3, "Close all units");
			this.button3.UseVisualStyleBackColor = true;
			this.button3.Click += new System.EventHandler(this.button3_Click);
			System.Drawing.Color foreColor6 = System.Drawing.Color.Red;
			this.button2.ForeColor = foreColor6;
			System.Drawing.Point location6 = new System.Drawing.Point(47, 3);
			this.button2.Location = location6;
			this.button2.Name = "button2";
			System.Drawing.Size size6 = new System.Drawing.Size(41, 23);
			this.button2.Size = size6;
			this.button2.TabIndex = 8;
			this.button2.Text = "MX";
			this.toolTip1.SetToolTip(this.button2, "Close 1 unit");
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			System.Drawing.Color foreColor7 = System.Drawing.SystemColors.ControlText;
			this.button1.ForeColor = foreColor7;
			System.Drawing.Point location7 = new System.Drawing.Point(3, 3);
			this.button1.Location = location7;
			this.button1.Name = "button1";
			System.Drawing.Size size7 = new System.Drawing.Size(41, 23);
			this.button1.Size = size7;
			this.button1.TabIndex = 7;
			this.button1.Text = "MOE";
			this.toolTip1.SetToolTip(this.button1, "Open 2 units");
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			System.Drawing.Color foreColor8 = System.Drawing.Color.Green;
			this.button8.ForeColor = foreColor8;
			System.Drawing.Point location8 = new System.Drawing.Point(47, 53);
			this.button8.Location = location8;
			this.button8.Name = "button8";
			System.Drawing.Size size8 = new System.Drawing.Size(41, 23);
			this.button8.Size = size8;
			this.button8.TabIndex = 12;
			this.button8.Text = "MCB";
			this.toolTip1.SetToolTip(this.button8, "Multiple close by");
			this.button8.UseVisualStyleBackColor = true;
			this.button8.Click += new System.EventHandler(this.button8_Click);
			this.toolTip1.ShowAlways = true;
			this.toolTip1.Tag = "";
			System.Windows.Forms.ToolStripItem[] items = new System.Windows.Forms.ToolStripItem[2]
			{
				this.showMT4WindowStateToolStripMenuItem,
				this.monitorsToolStripMenuItem
			};
			this.contextMenuStrip1.Items.AddRange(items);
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			System.Drawing.Size size9 = new System.Drawing.Size(191, 48);
			this.contextMenuStrip1.Size = size9;
			this.showMT4WindowStateToolStripMenuItem.Name = "showMT4WindowStateToolStripMenuItem";
			System.Drawing.Size size10 = new System.Drawing.Size(190, 22);
			this.showMT4WindowStateToolStripMenuItem.Size = size10;
			this.showMT4WindowStateToolStripMenuItem.Text = "Show MT4 window state";
			this.showMT4WindowStateToolStripMenuItem.Click += new System.EventHandler(this.showMT4WindowStateToolStripMenuItem_Click);
			this.monitorsToolStripMenuItem.Name = "monitorsToolStripMenuItem";
			System.Drawing.Size size11 = new System.Drawing.Size(190, 22);
			this.monitorsToolStripMenuItem.Size = size11;
			this.monitorsToolStripMenuItem.Text = "Monitors";
			this.monitorsToolStripMenuItem.Click += new System.EventHandler(this.monitorsToolStripMenuItem_Click);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			base.AutoSize = true;
			base.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			System.Drawing.Size clientSize = new System.Drawing.Size(90, 104);
			base.ClientSize = clientSize;
			this.ContextMenuStrip = this.contextMenuStrip1;
			base.Controls.Add(this.button8);
			base.Controls.Add(this.button7);
			base.Controls.Add(this.button6);
			base.Controls.Add(this.button5);
			base.Controls.Add(this.button4);
			base.Controls.Add(this.button3);
			base.Controls.Add(this.button2);
			base.Controls.Add(this.button1);
			base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			base.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
			System.Drawing.Point location9 = new System.Drawing.Point(10, 10);
			base.Location = location9;
			base.MaximizeBox = false;
			base.Name = "MainPanel";
			base.ShowInTaskbar = false;
			base.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			base.TopMost = true;
			base.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainPanel_FormClosing);
			base.Load += new System.EventHandler(this.MainPanel_Load);
			this.contextMenuStrip1.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		/// <summary>
		/// threadParam must be a CLIENTREQUESTDEF, or request is null and the call throws;
		/// PostMessageA queues the message and returns without waiting.
		/// </summary>
		private static unsafe void TimerThreadProc(object threadParam)
		{
			CLIENTREQUESTDEF request = threadParam as CLIENTREQUESTDEF;
			Module1.PostMessageA(request.WindowHandle, request.Message, 98u, 0);
		}

		/// <summary>
		/// Every button except CP just sends its own fixed code; the tooltips set in
		/// InitializeComponent state each one's action.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
		{
			snd_msg(this.button1, "1");
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			snd_msg(this.button2, "10");
		}

		private void button3_Click(object sender, System.EventArgs e)
		{
			snd_msg(this.button3, "11");
		}

		private void button4_Click(object sender, System.EventArgs e)
		{
			snd_msg(this.button4, "20");
		}

		private void button5_Click(object sender, System.EventArgs e)
		{
			snd_msg(this.button5, "21");
		}

		private void button6_Click(object sender, System.EventArgs e)
		{
			// A form shown with ShowDialog is hidden, not disposed, when it closes, so the same
			// instance can be shown again.
			cp.ShowDialog();
		}

		private void button7_Click(object sender, System.EventArgs e)
		{
			snd_msg(this.button7, "30");
		}

		private void button8_Click(object sender, System.EventArgs e)
		{
			snd_msg(this.button8, "22");
		}

		private unsafe void MainPanel_Load(object sender, System.EventArgs e)
		{
			Expired expired = null;
			byte[] array = null;
			object obj = null;
			string hwid = null;
			base.Opacity = 1.0;
			try
			{
				Expired expired2 = new Expired();
				expired = expired2;
				// Past the cutoff the Expired dialog is shown modally and the process exits with
				// code 1, so nothing below runs.
				if (DateTime.Now > new DateTime(2025, 4, 15))
				{
					expired.ShowDialog();
					Module1.exit(1);
				}
				try
				{
					// Negative x and y tell RestoreLocation to use the saved position; any failure
					// leaves the designer location.
					RestoreLocation("", -1, -1);
				}
				catch (Exception)
				{
				}
				try
				{
					RegistryKey registryKey = Registry.LocalMachine;
					// Any missing key or non-byte value throws and is ignored; bytes {0x0A, 0xFF}
					// would give "hwid=0aff".
					registryKey = registryKey.OpenSubKey("SOFTWARE\\Microsoft\\MSLicensing\\HardwareID");
					obj = registryKey.GetValue("ClientHWID");
					array = obj as byte[];
					hwid = "hwid=";
					for (int i = 0; i < array.Length; i++)
					{
						hwid = hwid + string.Format("{0:x2}", array[i]);
					}
				}
				catch (Exception)
				{
				}
				// SendNotifyMessageW returns without waiting when the target window belongs to
				// another thread.
				Module1.SendNotifyMessageW(MT4Handle, m_WinMsg_MT4, 2u, 1);
			}
			finally
			{
				// The dialog is disposed whichever path leaves the try.
				if (expired != null)
				{
					((System.IDisposable)expired).Dispose();
				}
			}
		}

		/// <summary>
		/// Sends code to the MT4 expert. The socket is made on first use, and a send never waits
		/// for an expert that is not listening.
		/// </summary>
		private unsafe void snd_msg(Button button, string code)
		{
			// The context and socket are made together, so a non-null socket means the context
			// exists too.
			if (psocket == null)
			{
				pcontext = zmq.libzmq.zmq_ctx_new();
				psocket = zmq.libzmq.zmq_socket(pcontext, zmq.libzmq.PUSH);
				// ZeroMQ connects in the background, so this succeeds even before the expert has
				// bound the endpoint.
				zmq.libzmq.zmq_connect(psocket, ExpertEndpoint);
			}
			byte[] message = System.Text.Encoding.ASCII.GetBytes(code);
			// The code goes out as raw ASCII with no terminator ("10" is two bytes); with
			// DONTWAIT, a send that cannot be queued fails at once and its result is ignored.
			zmq.libzmq.zmq_send(psocket, message, (UIntPtr)message.Length, zmq.libzmq.DONTWAIT);
		}

		private void GetMOEButton()
		{
		}

		private void idle()
		{
			// Setting UseVisualStyleBackColor back to true lets the theme paint the buttons again
			// after a colour change.
			base.BackColor = System.Drawing.SystemColors.Control;
			this.button1.BackColor = System.Drawing.SystemColors.Control;
			this.button2.BackColor = System.Drawing.SystemColors.Control;
			this.button3.BackColor = System.Drawing.SystemColors.Control;
			this.button4.BackColor = System.Drawing.SystemColors.Control;
			this.button5.BackColor = System.Drawing.SystemColors.Control;
			this.button6.BackColor = System.Drawing.SystemColors.Control;
			this.button7.BackColor = System.Drawing.SystemColors.Control;
			this.button8.BackColor = System.Drawing.SystemColors.Control;
			this.button1.UseVisualStyleBackColor = true;
			this.button2.UseVisualStyleBackColor = true;
			this.button3.UseVisualStyleBackColor = true;
			this.button4.UseVisualStyleBackColor = true;
			this.button5.UseVisualStyleBackColor = true;
			this.button6.UseVisualStyleBackColor = true;
			this.button7.UseVisualStyleBackColor = true;
			this.button8.UseVisualStyleBackColor = true;
		}

		private void idlePositions()
		{
			// Differs from idle only in the yellow form background.
			base.BackColor = System.Drawing.Color.Yellow;
			this.button1.BackColor = System.Drawing.SystemColors.Control;
			this.button2.BackColor = System.Drawing.SystemColors.Control;
			this.button3.BackColor = System.Drawing.SystemColors.Control;
			this.button4.BackColor = System.Drawing.SystemColors.Control;
			this.button5.BackColor = System.Drawing.SystemColors.Control;
			this.button6.BackColor = System.Drawing.SystemColors.Control;
			this.button7.BackColor = System.Drawing.SystemColors.Control;
			this.button8.BackColor = System.Drawing.SystemColors.Control;
			this.button1.UseVisualStyleBackColor = true;
			this.button2.UseVisualStyleBackColor = true;
			this.button3.UseVisualStyleBackColor = true;
			this.button4.UseVisualStyleBackColor = true;
			this.button5.UseVisualStyleBackColor = true;
			this.button6.UseVisualStyleBackColor = true;
			this.button7.UseVisualStyleBackColor = true;
			this.button8.UseVisualStyleBackColor = true;
		}

		private void MainPanel_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				// A failure is shown in a message box but does not stop the form from closing.
				SaveLocation(this, "");
				if (rpt != null)
				{
					rpt.SaveLocation("RPT");
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.ToString());
			}
		}

		/// <summary>
		/// Saves form's place; the risk/profit table saves its own through this too.
		/// </summary>
		internal static void SaveLocation(Form form, string ext)
		{
			// The key name includes the form's title, so forms with different titles never
			// overwrite each other's values.
			RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Northwind Labs\\MAX Buttons Panel\\Config\\" + form.Text);
			Screen[] allScreens = Screen.AllScreens;
			for (int i = 0; i < allScreens.Length; i++)
			{
				// If no screen contains the top-left corner, PosScreen is not written and any
				// earlier value stays.
				if (allScreens[i].Bounds.Contains(form.Location))
				{
					registryKey.SetValue("PosScreen" + ext, i);
				}
			}
			// ext prefixes the names, so "RPT" writes RPTX and RPTY beside the panel's own X and
			// Y.
			registryKey.SetValue(ext + "X", form.Location.X);
			registryKey.SetValue(ext + "Y", form.Location.Y);
			registryKey.Close();
		}

		private void RestoreLocation(string ext, int x, int y)
		{
			try
			{
				RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Northwind Labs\\MAX Buttons Panel\\Config\\" + Text);
				object savedScreen = registryKey.GetValue("PosScreen" + ext);
				object savedX = registryKey.GetValue(ext + "X");
				object savedY = registryKey.GetValue(ext + "Y");
				registryKey.Close();
				// The first screen is the fallback when no index is saved or the saved one no
				// longer exists.
				Screen screen = Screen.AllScreens[0];
				if (savedScreen != null)
				{
					try
					{
						// An index past the current screen count, or a value that does not unbox
						// to int, throws and falls back to the first screen.
						screen = Screen.AllScreens[(int)savedScreen];
					}
					catch (Exception)
					{
						screen = Screen.AllScreens[0];
					}
				}
				// Only when both x and y are negative is the saved position used; otherwise the
				// given point is applied as it is.
				if (x < 0 && y < 0)
				{
					if (savedX != null && savedY != null)
					{
						Point point = new Point((int)savedX, (int)savedY);
						Rectangle bounds = screen.Bounds;
						// With screen bounds (1920, 0, 1920, 1080), a saved (2000, 50) gives
						// offset (80, 50) and location (2000, 50), while a saved (100, 50) falls
						// outside and snaps to (1920, 0).
						if (bounds.Contains(point))
						{
							point.X = (int)savedX - bounds.X;
							point.Y = (int)savedY - bounds.Y;
						}
						else
						{
							point.X = 0;
							point.Y = 0;
						}
						base.Location = new Point(bounds.X + point.X, bounds.Y + point.Y);
					}
				}
				else
				{
					base.Location = new Point(x, y);
				}
			}
			catch (Exception)
			{
			}
		}

		private unsafe void showMT4WindowStateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The bool is concatenated as "True" or "False".
			MessageBox.Show("MT4 window state is " + Covered(MT4Handle));
		}

		private void monitorsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// A modeless form is disposed when the user closes it, so a new one is made then;
			// otherwise the open one is shown again.
			if (mon == null || mon.IsDisposed)
			{
				mon = new Monitors();
			}
			mon.Show();
		}

		/// <summary>
		/// A window is covered when it is not in view: not visible, or minimised.
		/// </summary>
		private unsafe bool Covered(HWND__* window)
		{
			return !Module1.IsWindowVisible(window) || Module1.IsIconic(window);
		}

		private unsafe void DisposeComponentsAndSocket()
		{
			if (this.components != null)
			{
				this.components.Dispose();
			}
			if (psocket != null)
			{
				// Unsent codes are dropped, so closing never waits for an expert.
				int linger = 0;
				// A zero linger must be set before zmq_close so that the close drops queued codes.
				zmq.libzmq.zmq_setsockopt(psocket, zmq.libzmq.LINGER, ref linger, (UIntPtr)sizeof(int));
				zmq.libzmq.zmq_close(psocket);
				psocket = null;
			}
			if (pcontext != null)
			{
				// zmq_ctx_term blocks until every socket of the context is closed, so the socket
				// is closed first.
				zmq.libzmq.zmq_ctx_term(pcontext);
				pcontext = null;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					// The finally makes the base disposal run even if releasing the socket or
					// context throws.
					DisposeComponentsAndSocket();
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
