/*
 * OAuth-style authorize shapes: OAuthRequest gathers a name, authorize and redirect URLs and extra
 * request parameters; OAuthResult reports success, a state id, a redirect URL or an error;
 * OAuthViewModel carries the outcome, event data and a function name to a view.
 */
using System;
using MesaUtilities;

namespace Models
{
	public class OAuthResult
	{
		public bool Success { get; set; }
		public Guid StateId { get; set; }
		public string SingleRedirectUrl { get; set; }
		public string Error { get; set; }
	}

	public class OAuthViewModel
	{
		public bool Success { get; set; }
		public string Name { get; set; }
		public string Error { get; set; }
		public string EventData { get; set; }

		public string Function { get; set; }
	}

	public class OAuthRequest
	{
		public string Name { get; set; }
		public string AuthorizeUrl { get; set; }
		public string RedirectUrl { get; set; }
		public CBKeyValuePairCollection RequestParameters { get; set; }

		public OAuthRequest(string name)
		{
			Name = name;
			RequestParameters = new CBKeyValuePairCollection();
		}

		/// <summary>
		/// Recreates the collection if it was set to null and skips null or empty keys. It drops
		/// redirect_uri and state in any letter case, so AddParameter("State", "x") is ignored
		/// while AddParameter("scope", "read") is added.
		/// </summary>
		public void AddParameter(string key, string value)
		{
			if (RequestParameters == null)
			{
				RequestParameters = new CBKeyValuePairCollection();
			}

			if (!string.IsNullOrEmpty(key))
			{
				string keyLower = key.ToLower();
				if (keyLower != "redirect_uri" && keyLower != "state")
				{
					RequestParameters.Add(key, value);
				}
			}
		}
	}
}
