/*
 * Exposes conversion, parsing and comparison helpers as extension methods on object, string,
 * decimal, Enum, HttpStatusCode and ICollection, so call sites can write value.ParseDecimal()
 * instead of a static call. No method here holds logic of its own. Some overloads without a
 * default supply one here (false, zero), while others call a NorleNiaBase overload that takes
 * none. Results for unparsable input can therefore depend on which overload is used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;

namespace MesaUtilities
{
    /// <summary>
    /// Extension forms of the NorleNiaBase parsing and helper functions.
    /// Every call is handed on to NorleNiaBase.
    /// </summary>
    public static class NorleNia
    {
        /// <summary>
        /// As an extension method it can be invoked on a null collection reference, and the call
        /// still reaches NorleNiaBase; LineItemModel calls it on AdditionalFields, which may be
        /// null.
        /// </summary>
        public static bool CollectionIsNullOrEmpty<T>(this ICollection<T> collection)
        {
            return NorleNiaBase.CollectionIsNullOrEmpty(collection);
        }

        public static string EncryptSHA1(this string password)
        {
            return NorleNiaBase.EncryptSHA1(password);
        }

        public static string GetEnumDescription(this Enum value)
        {
            return NorleNiaBase.GetEnumDescription(value);
        }

        /// <summary>
        /// Both GetFieldId overloads are plain static methods, not extensions, so they are called
        /// as NorleNia.GetFieldId(...).
        /// </summary>
        public static string GetFieldId(int objectType, int itemType)
        {
            return NorleNiaBase.GetFieldId(objectType, itemType);
        }

        public static string GetFieldId(int objectType, int itemType, int childObjectType, int childItemType)
        {
            return NorleNiaBase.GetFieldId(objectType, itemType, childObjectType, childItemType);
        }

        public static bool IsSuccessStatusCode(this HttpStatusCode statusCode)
        {
            return NorleNiaBase.IsSuccessStatusCode(statusCode);
        }

        /// <summary>
        /// Passes false as the default, so ParseBoolean(x) matches ParseBoolean(x, false).
        /// </summary>
        public static bool ParseBoolean(this object obj)
        {
            return NorleNiaBase.ParseBoolean(obj, false);
        }

        public static bool ParseBoolean(this object obj, bool defaultVal)
        {
            return NorleNiaBase.ParseBoolean(obj, defaultVal);
        }

        /// <summary>
        /// No default is passed; the single-argument NorleNiaBase overload decides the result for
        /// unparsable input.
        /// </summary>
        public static DateTime ParseDate(this object parseVal)
        {
            return NorleNiaBase.ParseDate(parseVal);
        }

        /// <summary>
        /// The flag is passed by ref, so callers must assign it before the call, as LineItemModel
        /// does by starting it at true.
        /// </summary>
        public static DateTime ParseDate(this object parseVal, ref bool validConversion)
        {
            return NorleNiaBase.ParseDate(parseVal, ref validConversion);
        }

        public static string ParseDateString(this object parseVal, string format = "s", bool customFormat = false)
        {
            return NorleNiaBase.ParseDateString(parseVal, format, customFormat);
        }

        /// <summary>
        /// Passes decimal.Zero, so ParseDecimal(x) matches ParseDecimal(x, 0m).
        /// </summary>
        public static decimal ParseDecimal(this object parseVal)
        {
            return NorleNiaBase.ParseDecimal(parseVal, decimal.Zero);
        }

        public static decimal ParseDecimal(this object parseVal, decimal defaultVal)
        {
            return NorleNiaBase.ParseDecimal(parseVal, defaultVal);
        }

        /// <summary>
        /// The out form needs no initialised flag, unlike the ref forms of ParseDate and
        /// ParseInteger.
        /// </summary>
        public static decimal ParseDecimal(this object parseVal, out bool validConversion)
        {
            return NorleNiaBase.ParseDecimal(parseVal, out validConversion);
        }

        /// <summary>
        /// Passes 0.0 as the default.
        /// </summary>
        public static double ParseDouble(this object parseVal)
        {
            return NorleNiaBase.ParseDouble(parseVal, 0.0);
        }

        /// <summary>
        /// respectCulture defaults to false and is forwarded as given.
        /// </summary>
        public static double ParseDouble(this object parseVal, out bool validConversion, bool respectCulture = false)
        {
            return NorleNiaBase.ParseDouble(parseVal, out validConversion, respectCulture);
        }

        public static T ParseEnumerator<T>(this object parseVal, T defaultVal) where T : struct, IConvertible
        {
            return NorleNiaBase.ParseEnumerator(parseVal, defaultVal);
        }

        public static Guid ParseGuid(this object val)
        {
            return NorleNiaBase.ParseGuid(val);
        }

        /// <summary>
        /// Unlike ParseDecimal and ParseDouble, no default is supplied here; the single-argument
        /// NorleNiaBase overload is used.
        /// </summary>
        public static int ParseInteger(this object obj)
        {
            return NorleNiaBase.ParseInteger(obj);
        }

        public static int ParseInteger(this object obj, int defaultValue)
        {
            return NorleNiaBase.ParseInteger(obj, defaultValue);
        }

        public static int ParseInteger(this object obj, ref bool validConversion)
        {
            return NorleNiaBase.ParseInteger(obj, ref validConversion);
        }

        /// <summary>
        /// Passes 0; the other overload takes an int default, widened to long.
        /// </summary>
        public static long ParseLong(this object obj)
        {
            return NorleNiaBase.ParseLong(obj, 0);
        }

        public static long ParseLong(this object obj, int defaultVal)
        {
            return NorleNiaBase.ParseLong(obj, defaultVal);
        }

        /// <summary>
        /// invariantCulture defaults to false and is forwarded unchanged.
        /// </summary>
        public static string ParseString(this object obj, bool invariantCulture = false)
        {
            return NorleNiaBase.ParseString(obj, invariantCulture);
        }

        public static decimal RoundDecimalDown(this decimal value, int numDecimalPlaces)
        {
            return NorleNiaBase.RoundDecimalDown(value, numDecimalPlaces);
        }

        public static decimal RoundDecimalUp(this decimal value, int numDecimalPlaces)
        {
            return NorleNiaBase.RoundDecimalUp(value, numDecimalPlaces);
        }

        /// <summary>
        /// string1 is the receiver, so this can be invoked on a null string as well.
        /// </summary>
        public static bool StringsAreEqual(this string string1, string string2)
        {
            return NorleNiaBase.StringsAreEqual(string1, string2);
        }

        public static DataSet XmlToDataSet(this string xmlDocumentText)
        {
            return NorleNiaBase.XmlToDataSet(xmlDocumentText);
        }
    }
}
