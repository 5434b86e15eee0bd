using System.Runtime.InteropServices;

namespace MAXButtonsPanel
{
	/// <summary>
	/// The native window handle; only ever used as HWND__*.
	/// </summary>
	public struct HWND__
	{
	}

	public class CLIENTREQUESTDEF
	{
		public unsafe HWND__* WindowHandle;

		public uint Message;
	}

	/// <summary>
	/// The native functions the module calls.
	/// </summary>
	internal static unsafe class Module1
	{
		[DllImport("user32.dll")]
		internal static extern int PostMessageA(HWND__* hWnd, uint Msg, uint wParam, int lParam);

		[DllImport("user32.dll")]
		internal static extern int SendNotifyMessageW(HWND__* hWnd, uint Msg, uint wParam, int lParam);

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		internal static extern uint RegisterWindowMessageW(string lpString);

		[DllImport("user32.dll")]
		internal static extern bool IsWindowVisible(HWND__* hWnd);

		[DllImport("user32.dll")]
		internal static extern bool IsIconic(HWND__* hWnd);

		[DllImport("msvcrt.dll")]
		internal static extern void exit(int status);
	}
}
