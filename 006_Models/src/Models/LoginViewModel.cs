/*
 * Extends the base login model with a company name; the second constructor starts from an existing
 * base instance.
 */
using System.Web;

namespace Models
{
	public class LoginViewModel : LoginViewModelBase
	{
		public string CompanyName { get; set; }

        public LoginViewModel() : base() { }

        public LoginViewModel(LoginViewModelBase modelBase) : base(modelBase) { }
    }
}
