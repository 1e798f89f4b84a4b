using System;
using System.Configuration;
using Domain;
using Models;
using ZenreZo.Forms;

namespace ZenreZo {
	/// <summary>
	/// The add-in's one client of the CB server, pointed at the server address of the add-in's settings
	/// (appSettings "CBServerAddress") until the user logs in to another one
	/// </summary>
	public static class WordRequestManager {
		private static CBRestRequestManager _instance;

		public static CBRestRequestManager Instance {
			get {
				if(_instance == null)
					_instance = new CBRestRequestManager(new UserData()) { ServerAddress = ConfigurationManager.AppSettings["CBServerAddress"] };
				return _instance;
			}
		}

		public static bool IsLoggedIn {
			get { return Instance.UserData != null && Instance.UserData.SessionId != Guid.Empty; }
		}

		/// <summary>
		/// True when there is a session; otherwise asks the user to log in first
		/// </summary>
		public static bool VerifyLoggedIn() {
			if(!IsLoggedIn)
				ShowLoginForm();
			return IsLoggedIn;
		}

		public static void ShowLoginForm() {
			using(LoginForm loginForm = new LoginForm()) {
				loginForm.ShowDialog(WordWindow.Window);
			}
		}
	}
}
