using System.Globalization;

namespace MesaUtilities {

    public static class NumberFormatInfoExtensions {

        /// <summary>
        /// Tests if the CurrencyPositivePattern indicates that the currency symbol begins the amount.
        /// </summary>
        public static bool StartsWithCurrencySymbol(this NumberFormatInfo nfi) {
            // True for CurrencyPositivePattern 0 ("$n") and 2 ("$ n"). Patterns 1 and 3 put the
            // symbol after the number.
            return nfi.CurrencyPositivePattern == 0 || nfi.CurrencyPositivePattern == 2;
        }

        /// <summary>
        /// Returns the ISO4217 3-character e.g. USD from the current locale we are on
        /// </summary>
        public static string CurrencyISOCode() {
            // hint: https://stackoverflow.com/questions/7503568/is-it-possible-to-get-currency-information-from-the-current-culture
            RegionInfo ri = new RegionInfo(CultureInfo.CurrentCulture.LCID);
            // The RegionInfo constructor throws if the current culture is neutral or invariant,
            // because such a culture has no region.
            return ri.ISOCurrencySymbol;
        }

    }
}
