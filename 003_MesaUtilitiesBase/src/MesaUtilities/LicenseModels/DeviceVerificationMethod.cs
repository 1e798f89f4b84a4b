/*
 * Pairs a device verification method type with the text shown for it.
 */
namespace MesaUtilities.LicenseModels {
    public class DeviceVerificationMethod {
        public DeviceVerificationMethodTypes DeviceVerificationMethodType { get; set; }
        public string DisplayString { get; set; }

        public DeviceVerificationMethod() {

        }
    }
}
