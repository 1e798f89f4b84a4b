/*
 * View models for the sign-in flow. A shared base holds the return URL, user name and password,
 * and a device verification layer adds the device id and the remember-device choice. On top of
 * these sit the models for changing a password, first-time login, sending a verification code and
 * failed logins. Each derived model has a constructor that takes the previous step's model and
 * copies its base fields through the chained base constructors, so values entered on one screen
 * carry to the next.
 */
using MesaUtilities.LicenseModels;
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Models
{
    public class ChangePasswordModel : LoginViewModelBase
    {
        public string OldPass { get; set; }

        public string NewPass { get; set; }

        public string ConfirmedPass { get; set; }

        public Guid UserId { get; set; }

        public ChangePasswordModel()
        {

        }

        /// <summary>
        /// UserId is neither copied nor set here, so it stays Guid.Empty.
        /// </summary>
        public ChangePasswordModel(LoginViewModelBase modelBase, string old = null, string newPass = null, string confirmed = null)
            : base(modelBase)
        {
            this.OldPass = old;
            this.NewPass = newPass;
            this.ConfirmedPass = confirmed;
        }
    }

    public class FailedLoginModel
    {
        public FailedLoginModel()
        {

        }

        /// <summary>
        /// ErrorCode defaults to an empty string here but stays null with the parameterless
        /// constructor.
        /// </summary>
        public FailedLoginModel(string errorDesc, string errorCode = "")
        {
            this.ErrorCode = errorCode;
            this._errorDesc = errorDesc;
        }

        private string _errorDesc { get; set; }

        public string ErrorCode { get; set; }

        /// <summary>
        /// Ensures a trailing period: "Invalid password" becomes "Invalid password.", and text
        /// already ending in "." is returned unchanged. Null or empty text gives a generic message.
        /// </summary>
        public string ErrorDescription
        {
            get
            {
                if (!string.IsNullOrEmpty(this._errorDesc))
                {
                    return this._errorDesc.EndsWith(".") ? this._errorDesc : $"{this._errorDesc}.";
                }
                else
                {
                    return "An unknown error occurred.";
                }
            }
        }
    }

    public class FirstTimeLoginModel : VerifyDeviceViewModelBase
    {
        /// <summary>
        /// Checked by DataAnnotations validation, like UserName on the base model.
        /// </summary>
        [Required]
        public string Email { get; set; }

        public string DisplayName { get; set; }

        public string PhoneMobile { get; set; }

        public FirstTimeLoginModel()
        {
        }

        /// <summary>
        /// userDeviceId is Guid.Empty when not passed.
        /// </summary>
        public FirstTimeLoginModel(LoginViewModelBase modelBase, Guid userDeviceId = default(Guid), string email = null, string displayName = null, string phoneMobile = null)
            : base(modelBase, userDeviceId)
        {
            this.Email = email;
            this.DisplayName = displayName;
            this.PhoneMobile = phoneMobile;
        }
    }

    public class SendDeviceVerificationCodeViewModel : VerifyDeviceViewModelBase
    {
        public DeviceVerificationMethod[] DeviceVerificationMethods { get; set; }

        public SendDeviceVerificationCodeViewModel()
        {

        }

        public SendDeviceVerificationCodeViewModel(LoginViewModelBase modelBase, Guid userDeviceId, DeviceVerificationMethod[] deviceVerificationMethods = null) : base(modelBase, userDeviceId)
        {
            this.DeviceVerificationMethods = deviceVerificationMethods;
        }
    }

    public class VerifyDeviceViewModelBase : LoginViewModelBase
    {
        public DeviceVerificationMethodTypes SelectedDeviceVerificationMethod { get; set; }

        public Guid UserDeviceId { get; set; }

        public bool RememberDevice { get; set; }

        public VerifyDeviceViewModelBase()
        {
        }

        /// <summary>
        /// Copies the device id and the remember flag but not SelectedDeviceVerificationMethod,
        /// which keeps its default.
        /// </summary>
        public VerifyDeviceViewModelBase(VerifyDeviceViewModelBase modelBase) : base(modelBase)
        {
            this.UserDeviceId = modelBase.UserDeviceId;
            this.RememberDevice = modelBase.RememberDevice;
        }

        public VerifyDeviceViewModelBase(LoginViewModelBase modelBase, Guid userDeviceId = default(Guid)) : base(modelBase)
        {
            this.UserDeviceId = userDeviceId;
        }
    }

    public class LoginViewModelBase
    {
        public LoginViewModelBase()
        {
        }

        /// <summary>
        /// modelBase must not be null; the password is carried over along with the other fields.
        /// </summary>
        public LoginViewModelBase(LoginViewModelBase modelBase)
        {
            this.ReturnUrl = modelBase.ReturnUrl;
            this.UserName = modelBase.UserName;
            this.Password = modelBase.Password;
        }

        public string ReturnUrl { get; set; }

        [Required]
        [Display(Name = "User name")]
        public string UserName { get; set; }

        [DataType(DataType.Password)]
        [Display(Name = "Password")]
        public string Password { get; set; }
    }
}
