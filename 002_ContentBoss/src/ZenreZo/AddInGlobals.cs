using System.Windows.Forms;

namespace ZenreZo {
	/// <summary>
	/// The add-in loaded in the host, set when it starts up
	/// </summary>
	public static class AddInGlobals {
		/// <summary>
		/// Null until the add-in starts up.
		/// </summary>
		public static IAddIn ThisAddIn { get; set; }
	}

	/// <summary>
	/// The host's main window, the owner of the add-in's dialogs
	/// </summary>
	public static class WordWindow {
		/// <summary>
		/// Null until set; ShowDialog then falls back to the active window as owner.
		/// </summary>
		public static IWin32Window Window { get; set; }
	}
}
