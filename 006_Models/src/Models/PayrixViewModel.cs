/*
 * Payrix settings view model: it holds the chosen operating and trust accounts with their GL
 * accounts, the lists offered for each, branding and disbursement flags, and converts to and from
 * PayrixSettings. A static mapper turns Payrix accounts and GL AccountModel records into the
 * shared id and name view model used for those lists.
 */
using System.ComponentModel.DataAnnotations;
using MesaUtilities;

namespace Models
{
	public class PayrixViewModel
	{
		public string ErrorMessage { get; set; }
		public bool IsAuthorized { get; set; }
		public bool IsLive { get; set; }
		public string OperatingAccount { get; set; }
		public string OperatingGLAccount { get; set; }
		public string TrustAccount { get; set; }
		public string TrustGLAccount { get; set; }
		public string CompanyName { get; set; }
		public string CompanyLogo { get; set; }

		public PayrixAccountViewModel[] OperatingAccounts { get; set; }
		public PayrixAccountViewModel[] TrustAccounts { get; set; }
		public PayrixAccountViewModel[] OperatingGLAccounts { get; set; }
		public PayrixAccountViewModel[] TrustGLAccounts { get; set; }

		public bool OnlyMakePaymentsFromTrust { get; set; }

		public bool DisburseFundsAccount { get; set; }
		public bool DisburseFundsBankAccount { get; set; }
		public bool VisibleGLAccount { get; set; }

		/// <summary>
		/// Sends the four account ids, branding, the trust-only flag and both disbursement flags;
		/// IsLive, IsAuthorized, VisibleGLAccount and the account arrays are not included.
		/// </summary>
		public PayrixSettings ToServerSettings()
		{
			return new PayrixSettings
			{
				OperatingAccount = OperatingAccount,
				OperatingGLAccount = OperatingGLAccount,
				TrustAccount = TrustAccount,
				TrustGLAccount = TrustGLAccount,
				CompanyName = CompanyName,
				CompanyLogo = CompanyLogo,
				OnlyMakePaymentsFromTrust = this.OnlyMakePaymentsFromTrust,
				DisburseFundsAccount = DisburseFundsAccount,
				DisburseFundsBankAccount = DisburseFundsBankAccount
			};
		}

		/// <summary>
		/// serverSettings must not be null. Unauthorized settings give a model with only
		/// IsAuthorized set. Otherwise the fields that ToServerSettings writes are copied back,
		/// while IsLive and VisibleGLAccount keep their false default.
		/// </summary>
		public static PayrixViewModel FromServerSettings(PayrixSettings serverSettings)
		{
			PayrixViewModel model = new PayrixViewModel();
			model.IsAuthorized = serverSettings.IsAuthorized;

			if (model.IsAuthorized)
			{
				model.OperatingAccount = serverSettings.OperatingAccount;
				model.OperatingGLAccount = serverSettings.OperatingGLAccount;
				model.TrustAccount = serverSettings.TrustAccount;
				model.TrustGLAccount = serverSettings.TrustGLAccount;
				model.CompanyLogo = serverSettings.CompanyLogo;
				model.CompanyName = serverSettings.CompanyName;
				model.OnlyMakePaymentsFromTrust = serverSettings.OnlyMakePaymentsFromTrust;
				model.DisburseFundsAccount = serverSettings.DisburseFundsAccount;
				model.DisburseFundsBankAccount = serverSettings.DisburseFundsBankAccount;
			}

			return model;
		}
	}


	public class PayrixAccountViewModel
	{
		public string Id { get; set; }
		public string Name { get; set; }
	}

	public static class PayrixModelMapper
	{
		/// <summary>
		/// Id takes the token. A null or empty name falls back to bank details, e.g. routing 111
		/// and number 222 give "Routing: 111, Account Number: 222". A null Account gives "Routing:
		/// , Account Number: " because the null-conditional yields null, which interpolates as
		/// empty.
		/// </summary>
		public static PayrixAccountViewModel ToPayrixAccountViewModel(this PayrixAccount item)
		{
			return new PayrixAccountViewModel
			{
				Id = item.Token,
				Name = !string.IsNullOrEmpty(item.Name) ? item.Name : $"Routing: {item.Account?.Routing}, Account Number: {item.Account?.Number}",
			};
		}

		/// <summary>
		/// Id is AccountId as a string, and a null or empty AccountName becomes an empty string, so
		/// Name is never null.
		/// </summary>
		public static PayrixAccountViewModel ToGLAccountViewModel(this AccountModel item)
		{
			return new PayrixAccountViewModel
			{
				Id = item.AccountId.ToString(),
				Name = !string.IsNullOrEmpty(item.AccountName) ? item.AccountName : string.Empty,
			};
		}
	}
}
