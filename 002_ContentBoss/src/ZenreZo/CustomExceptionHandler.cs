using System;
using System.Windows.Forms;

namespace ZenreZo {
	/// <summary>
	/// Shows an error to the user: its message, then its details when asked for
	/// </summary>
	public static class CustomExceptionHandler {
		public static void HandleException(Exception ex) {
			// OK shows the full exception with its stack trace; Cancel shows nothing more.
			if(MessageBox.Show(ex.Message + " Click Ok to view more details", "Error!", MessageBoxButtons.OKCancel) == DialogResult.OK)
				MessageBox.Show(ex.ToString(), "Details", MessageBoxButtons.OK);
		}
	}
}
