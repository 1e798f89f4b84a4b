/*
 * Device verification channels and outcomes, each enum with None at 0 as its unset default.
 */
namespace MesaUtilities.LicenseModels
{
    /// <summary>
    /// Verification method used to verify devices
    /// </summary>
    public enum DeviceVerificationMethodTypes
    {
        None = 0,
        Email = 1,
        PhoneText = 2
    }

    public enum DeviceVerificationResults
    {
        None = 0,
        Success = 1,
        ExpiredCode = 2,
        /// <summary>
        /// Values 3 to 5 all report an incorrect code, and the last two also mark it as invalidated
        /// or locked.
        /// </summary>
        IncorrectCode = 3,
        IncorrectCodeAndInvalidated = 4,
        IncorrectCodeAndLocked = 5
    }
}
