using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using MAXButtonsPanel;
using Microsoft.Win32;
using Xunit;
using zmq;

/// <summary>
/// The panel's jobs, each through MainPanel as Program builds it. The expiry check in Load always
/// fires today, so only the start test runs Load (in a process of its own); the others call the
/// handlers behind it.
/// </summary>
public class PanelTests
{
	private const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic;

	/// <summary>
	/// Mono keeps the current user's registry in files below $HOME/.mono/registry: the tests'
	/// values go to a folder of their own instead.
	/// </summary>
	static PanelTests()
	{
		string store = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
		typeof(RegistryKey).Assembly.GetType("Microsoft.Win32.KeyHandler").GetField("user_store", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, store);
	}

	private static void Call(object form, string method, params object[] arguments)
	{
		form.GetType().GetMethod(method, Members).Invoke(form, arguments);
	}

	private static void Click(object form, string handler)
	{
		Call(form, handler, null, EventArgs.Empty);
	}

	private static FieldInfo Field(object form, string name)
	{
		return form.GetType().GetField(name, Members);
	}

	/// <summary>
	/// Runs open, which shows a modal dialog, closes that dialog once it is shown and returns it.
	/// </summary>
	private static Form CloseDialog(Action open)
	{
		Form shown = null;
		using (Timer timer = new Timer { Interval = 100 })
		{
			timer.Tick += delegate
			{
				foreach (Form form in Application.OpenForms)
				{
					if (form.Modal)
					{
						shown = form;
						timer.Stop();
						form.Close();
						return;
					}
				}
			};
			timer.Start();
			open();
		}
		return shown;
	}

	[Fact]
	public void StartShowsExpiredThenExitsWithOne()
	{
		ProcessStartInfo start = new ProcessStartInfo("mono", "MAXButtonsPanel.exe 12345") { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory };
		using (Process panel = Process.Start(start))
		using (Process ok = Process.Start("xdotool", "search --sync --onlyvisible --name ^Expired$ windowfocus --sync key Return"))
		{
			try
			{
				Assert.True(ok.WaitForExit(30000) && panel.WaitForExit(30000));
				Assert.Equal(1, panel.ExitCode);
			}
			finally
			{
				foreach (Process process in new[] { ok, panel })
				{
					if (!process.HasExited)
					{
						process.Kill();
					}
				}
			}
		}
	}

	[Fact]
	public unsafe void EachCommandButtonSendsItsCodeToTheExpert()
	{
		string[,] codes = { { "button1_Click", "1" }, { "button2_Click", "10" }, { "button3_Click", "11" }, { "button4_Click", "20" }, { "button5_Click", "21" }, { "button8_Click", "22" }, { "button7_Click", "30" } };
		context_t* context = libzmq.zmq_ctx_new();
		socket_t* expert = libzmq.zmq_socket(context, libzmq.PULL);
		int timeout = 5000;
		libzmq.zmq_setsockopt(expert, libzmq.RCVTIMEO, ref timeout, (UIntPtr)sizeof(int));
		Assert.Equal(0, libzmq.zmq_bind(expert, "tcp://127.0.0.1:5555"));
		try
		{
			using (MainPanel panel = new MainPanel())
			{
				byte[] buffer = new byte[16];
				for (int i = 0; i < codes.GetLength(0); i++)
				{
					Click(panel, codes[i, 0]);
					int length = libzmq.zmq_recv(expert, buffer, (UIntPtr)buffer.Length, 0);
					Assert.Equal(codes[i, 1], Encoding.ASCII.GetString(buffer, 0, Math.Max(length, 0)));
				}
			}
		}
		finally
		{
			libzmq.zmq_close(expert);
			libzmq.zmq_ctx_term(context);
		}
	}

	[Fact]
	public void CPOpensTheControlPanel()
	{
		using (MainPanel panel = new MainPanel())
		{
			Assert.Equal("Control panel", CloseDialog(() => Click(panel, "button6_Click")).Text);
		}
	}

	[Fact]
	public void MT4WindowStateIsCoveredWithoutAHandle()
	{
		using (MainPanel panel = new MainPanel())
		{
			// Mono's message box keeps its text in msgbox_text.
			Func<object> stateShown = () => { Form box = CloseDialog(() => Click(panel, "showMT4WindowStateToolStripMenuItem_Click")); return Field(box, "msgbox_text").GetValue(box); };
			Assert.Equal("MT4 window state is True", stateShown());
			Field(panel, "MT4Handle").SetValue(panel, (IntPtr)12345);
			Assert.Equal("MT4 window state is False", stateShown());
		}
	}

	[Fact]
	public void MonitorsMenuItemOpensTheScreenList()
	{
		using (MainPanel panel = new MainPanel())
		{
			for (int opened = 0; opened < 2; opened++)
			{
				Click(panel, "monitorsToolStripMenuItem_Click");
				Monitors monitors = (Monitors)Field(panel, "mon").GetValue(panel);
				Click(monitors, "button1_Click");
				Assert.True(monitors.Visible);
				Assert.Equal(11 * Screen.AllScreens.Length, ((ListBox)Field(monitors, "listBox1").GetValue(monitors)).Items.Count);
				// A closed window is made anew the next time.
				monitors.Close();
			}
		}
	}

	/// <summary>
	/// Closes a panel that stands at place, with table as its risk/profit table.
	/// </summary>
	private static void Close(Point place, RiskProfitTable table)
	{
		using (MainPanel closing = new MainPanel { Location = place })
		{
			Field(closing, "rpt").SetValue(closing, table);
			Call(closing, "MainPanel_FormClosing", null, new FormClosingEventArgs(CloseReason.UserClosing, false));
		}
	}

	/// <summary>
	/// Closes a panel that stands at place, then builds a new one and puts it back as Load does.
	/// </summary>
	private static Point Reopen(Point place)
	{
		Close(place, null);
		using (MainPanel panel = new MainPanel())
		{
			Call(panel, "RestoreLocation", "", -1, -1);
			return panel.Location;
		}
	}

	[Fact]
	public void ClosingSavesThePlaceThatRestoreLocationPutsBack()
	{
		Rectangle screen = Screen.AllScreens[0].Bounds;
		Assert.Equal(new Point(screen.X + 100, screen.Y + 50), Reopen(new Point(screen.X + 100, screen.Y + 50)));
		Assert.Equal(screen.Location, Reopen(new Point(screen.Right + 100, screen.Bottom + 50)));
		using (MainPanel panel = new MainPanel())
		{
			Call(panel, "RestoreLocation", "", 30, 40);
			Assert.Equal(new Point(30, 40), panel.Location);
		}
	}

	[Fact]
	public void ClosingSavesTheRiskProfitTablesPlaceToo()
	{
		Rectangle screen = Screen.AllScreens[0].Bounds;
		Close(screen.Location, new RiskProfitTable { Location = new Point(screen.X + 200, screen.Y + 60) });
		using (RegistryKey config = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Northwind Labs\\MAX Buttons Panel\\Config\\"))
		{
			Assert.Equal(new object[] { 0, screen.X + 200, screen.Y + 60 }, new[] { config.GetValue("PosScreenRPT"), config.GetValue("RPTX"), config.GetValue("RPTY") });
		}
	}
}
