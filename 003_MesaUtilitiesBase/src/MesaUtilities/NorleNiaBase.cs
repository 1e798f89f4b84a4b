/*
 * Provides stateless static helpers for the wider program. Loosely typed values, DBNull included,
 * are converted leniently into numbers, dates, booleans, GUIDs and enums, with either a validity
 * flag or a fallback value. Other helpers cover files, configuration, XML serialization and
 * DataSet checks, and compute date ranges and field IDs for reporting. The defaulting overloads
 * call the ref/out overloads, which strip currency and sign characters through
 * RemoveNumberTypeCharacters before parsing. Relative date presets go through GetCustomDateRange,
 * which anchors at the start of the current unit and moves by whole units through the SafeAdd
 * helpers; these clamp to DateTime.MinValue or MaxValue instead of throwing. The only static field
 * written after initialization is the VirtualFields cache that IsVirtualField fills.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Data;
using Mesa;


namespace MesaUtilities
{
    /// <summary>
    /// Every member is static, so callers reach these helpers as NorleNiaBase.Method without
    /// creating an instance.
    /// </summary>
    public class NorleNiaBase
    {
        public const string ErrMsgNotLoggedIn = "User not logged in.";

        /// <summary>
        /// Chunk size for the Stream overload of FileWrite: 4,194,304 bytes (4 MiB), allocated once
        /// per call and reused for every read.
        /// </summary>
        private const int FileBufferSize = 4194304;

        public const int DefaultInvalidAccountId = -999;

        /// <summary>
        /// Matches any single character outside A–Z, a–z and 0–9; CleanPhoneNumber deletes every
        /// match, so letters survive next to digits. The Regex is built once and reused by every
        /// call.
        /// </summary>
        private static Regex _phoneCleaner = new Regex(@"[^A-Za-z0-9]");

        /// <summary>
        /// The eight signed and unsigned CLR integer types; char, bool, float, double and decimal
        /// are not included.
        /// </summary>
        private static readonly HashSet<Type> IntegralTypes = new HashSet<Type> {
            typeof(SByte),
            typeof(Byte),
            typeof(Int16),
            typeof(UInt16),
            typeof(Int32),
            typeof(UInt32),
            typeof(Int64),
            typeof(UInt64),
        };
        
        /// <summary>
        /// Cache of item types marked virtual, filled lazily by IsVirtualField. It stays null until
        /// a scan finds at least one virtual field.
        /// </summary>
        private static HashSet<int> VirtualFields;

        public static bool IsIntegralType(Type type)
        {
            // Nullable.GetUnderlyingType returns null for a non-nullable type, and the set reports
            // false for null, so int and int? are both accepted while string or decimal are not.
            return IntegralTypes.Contains(type) || IntegralTypes.Contains(Nullable.GetUnderlyingType(type));
        }

        #region Process functions

        /// <summary>
        /// Counts set bits by clearing the lowest set bit each pass with value &amp; (value - 1),
        /// so the loop runs once per set bit: 12 (binary 1100) becomes 8, then 0, giving 2. Zero
        /// returns 0 without entering the loop.
        /// </summary>
        public static int CountBits(int value)
        {
            int bitCount = 0;
            while (value != 0)
            {
                bitCount++;
                value &= (value - 1);
            }
            return bitCount;
        }

        /// <summary>
        /// Scales by 10 to the power numDecimalPlaces, drops the fraction and scales back: 2.349
        /// with 2 places scales to 234.9, truncates to 234 and gives 2.34. Math.Truncate moves
        /// toward zero, so -2.349 gives -2.34. The power is computed as a double and cast to
        /// decimal, so more than 28 places makes that cast throw OverflowException.
        /// </summary>
        public static decimal RoundDecimalDown(decimal value, int numDecimalPlaces)
        {
            decimal multiplier = (decimal)Math.Pow(10, numDecimalPlaces);
            return Math.Truncate(value * multiplier) / multiplier;
        }

        /// <summary>
        /// Returns the value untouched when it has no digits beyond the requested places. Otherwise
        /// it takes the ceiling of the scaled value: 2.341 with 2 places scales to 234.1, rises to
        /// 235 and gives 2.35. Ceiling moves toward positive infinity, so -2.349 becomes -2.34.
        /// </summary>
        public static decimal RoundDecimalUp(decimal value, int numDecimalPlaces)
        {
            decimal multiplier = (decimal)Math.Pow(10, numDecimalPlaces);
            decimal truncated = Math.Truncate(value * multiplier) / multiplier;
            // The truncated copy only tests whether any digits lie past the requested places; it
            // is never returned.
            if (truncated == value)
            {
                return value;
            }
            else
            {
                return (Math.Ceiling(value * multiplier) / multiplier);
            }
        }

        /// <summary>
        /// Runs the given program with the given arguments in a hidden window
        /// </summary>
        /// <param name="program">The program to run</param>
        /// <param name="arguments">The arguments to pass to the program</param>
        /// <param name="waitForExit">True to wait until the program has exited</param>
        public static void RunProcess(string program, string arguments, bool waitForExit)
        {
            // A new Process object is created for every call.
            Process process = new Process();
            process.StartInfo.FileName = program;
            process.StartInfo.Arguments = arguments;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo.CreateNoWindow = true;
            // Start throws when the program cannot be found or launched. Nothing here catches that
            // exception, so it reaches the caller.
            process.Start();
            // When waitForExit is false, the method returns as soon as the program has started,
            // and its exit code is never read. When it is true, the calling thread blocks until
            // the program ends, and Close then releases the Process resources.
            if (waitForExit)
            {
                process.WaitForExit();
                process.Close();
            }
        }

        /// <summary>
        /// GetEnumDescription
        /// </summary>
        /// <param name="value">The enumeration that we need the description for</param>
        /// <returns>The enum's description</returns>
        public static string GetEnumDescription(Enum value)
        {
            // Looks up the public field named by value.ToString() and reads its
            // DescriptionAttribute without inheritance. A member with no attribute falls back to
            // its name, so an Open member without a description returns "Open".
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
            {
                return attributes[0].Description;
            }
            return value.ToString();
        }

        /// <summary>
        /// Gets the enumerated value by its description
        /// </summary>
        /// <typeparam name="T">Type of enumeration</typeparam>
        /// <param name="description">The description of the enumeration</param>
        /// <param name="enumVal">The enumeration for the description</param>
        /// <returns>True when successful</returns>
        public static bool GetEnumValueByDescription<T>(string description, out T enumVal)
        {
            // Starts from default(T), so a failed lookup returns false with enumVal at the enum's
            // zero value. A T that is not an enum also returns false, without throwing.
            bool isSuccessful = false;
            Type type = typeof(T);
            enumVal = default(T);
            if (type.IsEnum)
            {
                FieldInfo[] fields = type.GetFields();
                foreach (FieldInfo field in fields)
                {
                    // A member carrying a DescriptionAttribute is matched only on that text; a
                    // member without one is matched on its field name. Comparison is exact and
                    // case-sensitive, and the first matching field in declaration order wins.
                    DescriptionAttribute d = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
                    if (d != null)
                    {
                        if (d.Description == description)
                        {
                            // GetValue(null) reads the static field behind the enum member, which
                            // is then unboxed as T.
                            enumVal = (T)field.GetValue(null);
                            isSuccessful = true;
                            break;
                        }
                    }
                    else if (field.Name == description)
                    {
                        enumVal = (T)field.GetValue(null);
                        isSuccessful = true;
                        break;
                    }
                }
            }
            return isSuccessful;
        }

      /// <summary>
      /// Copies Enum.GetValues into a typed list, in the order that method returns. An enum with no
      /// members yields null, not an empty list, because the list is only created inside the length
      /// check.
      /// </summary>
      public static List<T> GetEnumList<T>() where T : struct, IConvertible
      {
         List<T> list = null;
         Type type = typeof(T);
         Array enumValues = null;

         // The enum rule is enforced at run time because the struct, IConvertible constraint also
         // admits int, double and other primitives.
         if (!type.IsEnum) throw new ArgumentException("T must be an enumerated type");
         
         enumValues = Enum.GetValues( type );
         if( enumValues != null && enumValues.Length > 0 )
         {
            list = new List<T>( enumValues.Length );
            for( int i = 0; i < enumValues.Length; i++ )
            {
               list.Add( (T)enumValues.GetValue( i ) );
            }
         }

         return (list);
      }

        /// <summary>
        /// Relies on Enum.ToString printing a member name for defined values and digits for
        /// undefined ones: (Color)42 prints "42" and (Color)(-5) prints "-5", and both are
        /// rejected. A flags combination of defined bits prints names such as "Red, Blue" and
        /// passes.
        /// </summary>
        public static bool ValidEnumValue(Enum value)
        {
            if (value == null)
            {
                return false;
            }
            // Enum.ToString never returns an empty string, so reading the first character is
            // always in range for a non-null value.
            char c = value.ToString()[0];
            if (char.IsDigit(c) || c == '-')
            {
                return false;
            }
            return true;
        }

        #endregion

        #region System functions
        /// <summary>
        /// Writes the error/status information to the Windows EventLog
        /// </summary>
        /// <param name="source">The source of the entry or who is logging the event (i.e. where the event came from)</param>
        /// <param name="message">The message to save</param>
        /// <param name="entryType">The log entry type (i.e. error, information, debug, etc)</param>
        public static void WriteToEventLog(string source, string message, EventLogEntryType entryType)
        {
            // Any failure, such as missing rights to create or write the event source, is
            // swallowed so logging never interrupts the caller; the message is then lost without
            // notice.
            try
            {
                EventLog.WriteEntry(source, message, entryType);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Format an error with a copy of the original error (if specified)
        /// </summary>
        /// <param name="error">The message stating the problem (for the user)</param>
        /// <param name="reason">(optional) The copy of the .NET error (for the support person)</param>
        /// <returns>The resulting string message</returns>
        public static string FormatErrorMsg(string error, string reason)
        {
            // An empty error yields an empty string, so callers can pass a blank message straight
            // through. Otherwise the result is the error, a blank line ({1} is used twice) and the
            // reason: "Disk full" with "Access denied" gives "ERROR:  Disk full", two newlines,
            // then "Reason: Access denied".
            if (error.Length == 0)
            {
                return string.Empty;
            }
            else
            {
                return string.Format("ERROR:  {0}{1}{1}Reason: {2}", error, System.Environment.NewLine, reason);
            }
        }

        /// <summary>
        /// Format an error with a copy of the original error (if specified)
        /// </summary>
        /// <param name="error">The message stating the problem (for the user)</param>
        /// <returns>The resulting string message</returns>
        public static string FormatErrorMsg(string error)
        {
            // Follows the same empty-string rule as the two-argument form; the result is just the
            // ERROR: prefix, two spaces and the message.
            if (error.Length == 0)
            {
                return string.Empty;
            }
            else
            {
                return string.Format("ERROR:  {0}", error);
            }
        }

        /// <summary>
        /// Returns the location where the application data is stored
        /// </summary>
        /// <returns>The application data location or directory</returns>
        public static string GetAppDataDirectory()
        {
            // The result is the current user's roaming application-data folder joined with a fixed
            // subfolder name. The folder is not created here, so callers must create it before
            // writing into it.
            string settingValue = string.Empty;
            // Specify that the filePath is relative to the application data
            settingValue = Path.Combine(
                                System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
                                "Torlaro");

            // strip out file:, if present (may be with ClickOnce apps)
            if (settingValue.StartsWith(@"file:\"))
            {
                // Remove(0, 6) drops exactly the six characters of the file:\ prefix.
                settingValue = settingValue.Remove(0, 6);
            }

            return settingValue;
        }

        /// <summary>
        /// Returns the location where the application data is stored
        /// </summary>
        /// <param name="fileName">The name of the file we need the application data directory</param>
        /// <returns>The application data location and/or the engineXt file name</returns>
        public static string GetAppDataDirectory(string fileName)
        {
            string settingValue = string.Empty;
            settingValue = GetAppDataDirectory();

            // Joins only when both parts are present; an empty or null fileName returns the bare
            // folder.
            if (!string.IsNullOrEmpty(settingValue) && !string.IsNullOrEmpty(fileName))
            {
                // Leading backslashes are removed because Path.Combine discards the first path
                // when the second is rooted: Combine(folder, "\settings.xml") would return
                // "\settings.xml" and lose the folder.
                while (fileName.StartsWith(@"\"))
                {
                    fileName = fileName.TrimStart(new char[] { '\\' });
                }
                // Trailing backslashes on the folder are trimmed, so Combine adds exactly one
                // separator between the two parts.
                while (settingValue.EndsWith(@"\"))
                {
                    settingValue = settingValue.TrimEnd(new char[] { '\\' });
                }
                settingValue = Path.Combine(settingValue, fileName);
            }

            return settingValue;
        }

        /// <summary>
        /// Get the folder the executing file is running from
        /// </summary>
        /// <returns>
        /// A String representing the folder the executing file is running from; otherwise an empty string.
        /// </returns>
        /// <remarks></remarks>
        public static string GetAssemblyDirectory()
        {
            string folderName = string.Empty;
            // CodeBase is a file: URI with forward slashes. Path.GetDirectoryName turns it into a
            // string that begins with file:\ followed by the drive, which is why those six
            // characters are removed next. GetExecutingAssembly returns the assembly that holds
            // this class, which can differ from the program's entry assembly.
            folderName = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            // strip out file:, if present (may be with ClickOnce apps)
            if (folderName.StartsWith(@"file:\"))
            {
                folderName = folderName.Remove(0, 6);
            }
            return folderName;

        }

        /// <summary>
        /// Combines the executing file's folder name with the fileName (if suppplied)
        /// </summary>
        /// <param name="fileName">The case-sensitive file name that you need the complete path for, if the file is in the calling application's path</param>
        /// <returns>
        /// A String representing the complete folder or file path; otherwise an empty string.
        /// </returns>
        /// <remarks></remarks>
        public static string GetAssemblyDirectory(string fileName)
        {
            string folderFileName = string.Empty;
            folderFileName = GetAssemblyDirectory();
            // Mirrors GetAppDataDirectory(fileName): separators are trimmed on both sides before
            // Path.Combine, so a leading backslash in fileName cannot make Combine drop the
            // folder. DeSerializeFromFile relies on this as its fallback location.
            if (!string.IsNullOrEmpty(folderFileName) && !string.IsNullOrEmpty(fileName))
            {
                while ((fileName.StartsWith(@"\")))
                {
                    fileName = fileName.TrimStart(new[] { '\\' });
                }
                while ((folderFileName.EndsWith(@"\")))
                {
                    folderFileName = folderFileName.TrimEnd(new[] { '\\' });
                }
                folderFileName = Path.Combine(folderFileName, fileName);
            }
            return folderFileName;

        }

        /// <summary>
        /// Returns the assembly version of the executing application.
        /// </summary>
        /// <returns>
        /// The executing application's version
        /// </returns>
        /// <remarks></remarks>
        public static Version GetAssemblyVersion()
        {
            // GetExecutingAssembly is evaluated inside this method, so the version reported is
            // that of the assembly containing this class, not necessarily that of the program
            // calling it.
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
        }

        /// <summary>
        /// Checks to see if the file is readonly and changes it to normal if possible
        /// </summary>
        /// <param name="path">The file path and name to check</param>
        /// <returns>True if the file was found, not ReadOnly, and the access was changed to normal; false otherwise</returns>
        public static bool SetNormalFileAccess(string path)
        {
            // Returns false when the file is missing, and also when it exists but was already
            // writable, since the attributes are only touched when ReadOnly is set.
            bool ret = false;
            if (File.Exists(path))
            {

                if ((File.GetAttributes(path) & FileAttributes.ReadOnly) != 0)
                {
                    // Setting Normal clears every other attribute as well, such as Hidden or
                    // Archive, not just ReadOnly.
                    File.SetAttributes(path, FileAttributes.Normal);
                    // Re-reads the attributes to confirm the change took effect rather than
                    // assuming SetAttributes succeeded.
                    ret = ((File.GetAttributes(path) & FileAttributes.ReadOnly) == 0);
                }
            }
            return ret;
        }

        public static bool GetSafeAppSetting(string settingKey, ref string settingValue)
        {
            // Reports true only for a key that exists with a non-empty value. A missing key sets
            // settingValue to an empty string and returns false, and an existing but empty value
            // also returns false.
            bool ok = false;
            try
            {
                settingValue = System.Configuration.ConfigurationManager.AppSettings[settingKey];
                if (settingValue != null)
                {
                    ok = (settingValue.Length > 0);
                }
                else
                {
                    settingValue = String.Empty;
                }
            }
            catch
            {
                // When configuration access throws, settingValue keeps whatever it held before the
                // call, so callers should rely on the return value.
                ok = false;
            }
            return ok;
        }

        public static string GetSafeAppSetting(string settingKey)
        {
            string value = String.Empty;
            // Collapses every failure, an empty value included, to an empty string, so callers
            // cannot tell a missing key from a blank one.
            if (!GetSafeAppSetting(settingKey, ref value))
            {
                value = String.Empty;
            }
            return value;
        }

        public static bool GetConnectionString(string name, ref string connectionString)
        {
            bool ok = false;
            try
            {
                // A missing name makes the indexer return null, and the ConnectionString access
                // then throws. The catch turns that into false and leaves connectionString as it
                // was passed in.
                connectionString = System.Configuration.ConfigurationManager.ConnectionStrings[name].ConnectionString;
                ok = !String.IsNullOrEmpty(connectionString);
                if (!ok)
                {
                    connectionString = String.Empty;
                }
            }
            catch
            {
                ok = false;
            }
            return ok;
        }

        public static string GetConnectionString(string name)
        {
            // Returns empty whenever the ref overload reports failure, so a missing entry and an
            // empty entry look the same.
            string value = String.Empty;
            string connectionString = String.Empty;
            if (GetConnectionString(name, ref connectionString))
            {
                value = connectionString;
            }
            return value;
        }
        #endregion

        #region FileSystem functions

        /// <summary>
        /// Read text from a file
        /// </summary>
        /// <param name="filePath">
        /// The complete path of the file to be procesed; not NULL or empty.
        /// </param>
        /// <returns>
        /// A string that contains the file contents in UTF8 format
        /// </returns>
        public static string ReadTextFile(string filePath)
        {
            string template = string.Empty;

            // The argument checks sit outside the try, so ArgumentNullException and
            // FileNotFoundException reach the caller unwrapped, while errors during the read
            // itself are wrapped below.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException("FilePath", "No file was specified.");
            }
            if (!File.Exists(filePath))
            {
                throw new FileNotFoundException("The specified file was not found.  Unable to open the file.", filePath);
            }

            try
            {
                using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // One buffer the size of the file holds the whole content, which is then
                    // decoded in a single pass.
                    byte[] b = new byte[fs.Length];
                    fs.Read(b, 0, (int)fs.Length);
                    fs.Close();
                    // Encoding.UTF8.GetString does not remove a byte order mark, so a file saved
                    // with a UTF-8 BOM yields a string that starts with U+FEFF.
                    template = Encoding.UTF8.GetString(b);
                }
            }
            catch (Exception ex)
            {
                // Any read or decode error is rethrown as a plain Exception with the original as
                // InnerException, so a caller catching IOException will not catch it directly.
                throw new Exception("Unable to read the specified file", ex);
            }

            return template;
        }

        /// <summary>
        /// Read text from a file
        /// </summary>
        /// <param name="fileName">
        /// The complete path of the HTML file to be procesed.
        /// </param>
        /// <param name="fileEncoding">The specific encoding to use when reading the file, otherwise UTF8</param>
        /// <returns>
        /// A string that contains the file contents
        /// </returns>
        public static string ReadTextFile(string fileName, Encoding fileEncoding)
        {
            string template = string.Empty;

            // Unlike the single-argument overload, a blank path and a missing file both throw a
            // plain Exception with a fixed message, not ArgumentNullException or
            // FileNotFoundException.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new Exception("The HTML file path was not specified.");
            }
            if (!File.Exists(fileName))
            {
                throw new Exception("The HTML file was not found.  Unable to open the file.");
            }
            using (var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                // StreamReader honours a byte order mark when one is present, so a BOM overrides
                // fileEncoding; without a BOM the given encoding is used for the whole file.
                using (StreamReader sr = new StreamReader(fileStream, fileEncoding))
                {
                    template = sr.ReadToEnd();
                }
            }
            return template;
        }

        /// <summary>
        /// Read an HTML template file for notifications
        /// </summary>
        /// <param name="fileName">
        /// The complete path of the HTML file to be procesed.
        /// </param>
        /// <returns>
        /// A string that contains the HTML template file.
        /// </returns>
        /// <remarks>
        /// Uses the Windows-1252 (Latin1) encoding and will fallback to the declared
        /// encoding if not <c>Windows-1252</c>.
        /// 
        /// Also replaces Microsoft Word smart quotes and nbsp.
        /// </remarks>
        public static string ReadHtmlTemplateFile(string fileName)
        {
            // After ReadHtmlFile, restores << and >> markers that arrive HTML-escaped or
            // URL-encoded: &lt;&lt;Name&gt;&gt; and %3c%3cName%3e%3e both come back as <<Name>>.
            // Matching is case-sensitive, so the upper-case %3C%3C is left as it is.
            return ReadHtmlFile(fileName)
                .Replace("&lt;&lt;", "<<")
                .Replace("&gt;&gt;", ">>")
                .Replace("%3c%3c", "<<")
                .Replace("%3e%3e", ">>");
        }

        /// <summary>
        /// Read an HTML file
        /// </summary>
        /// <param name="fileName">
        /// The complete path of the HTML file to be procesed.
        /// </param>
        /// <returns>
        /// A string that contains the HTML template file.
        /// </returns>
        /// <remarks>
        /// Uses the Windows-1252 (Latin1) encoding and will fallback to the declared
        /// encoding if not <c>Windows-1252</c>.
        /// 
        /// Also replaces Microsoft Word smart quotes and nbsp.
        /// </remarks>
        public static string ReadHtmlFile(string fileName)
        {
            // Read file using Latin1 encoding
            string html = ReadTextFile(fileName, Encoding.GetEncoding(1252));
            // The code-page 1252 text is only used to locate an ASCII charset declaration. Empty
            // content skips the search.
            if (!string.IsNullOrEmpty(html))
            {
                // Find charset attribute in HTML code
                string encoding = string.Empty;
                string charset = "charset=";
                int endQuotePos;
                // Only the first occurrence of charset= is considered, matched case-sensitively
                // wherever it appears in the text.
                int charsetPos = html.IndexOf(charset);
                if (charsetPos >= 0)
                {
                    charsetPos += charset.Length;
                    // Skips an opening quote, so both charset="utf-8" and content="text/html;
                    // charset=utf-8" work: the value runs up to the next double quote, giving
                    // utf-8 in each case.
                    if (charsetPos < html.Length && html[charsetPos] == '"')
                    {
                        charsetPos++;
                    }
                    endQuotePos = html.IndexOf("\"", charsetPos);
                    if (endQuotePos >= 0 && endQuotePos > charsetPos)
                    {
                        encoding = html.Substring(charsetPos, endQuotePos - charsetPos);
                        // Reread file using new encoding
                        if (!string.IsNullOrEmpty(encoding) && encoding.ToLower() != "windows-1252")
                        {
                            // The file is read a second time with the declared encoding, unless
                            // the declaration already names windows-1252 in any casing. An unknown
                            // name makes Encoding.GetEncoding throw, and that exception reaches
                            // the caller.
                            html = ReadTextFile(fileName, Encoding.GetEncoding(encoding));
                        }
                    }
                }
            }
            // Micro$oft Word Smartquotes/ non-breaking spaces hack
            if (!string.IsNullOrEmpty(html))
            {
                // Typographic double and single quotes become plain ASCII quotes, whichever
                // encoding was used to read the file.
                html = html.Replace("“", @"""");
                html = html.Replace("”", @"""");
                html = html.Replace("‘", "'");
                html = html.Replace("’", "'");
                // U+00A0 (no-break space) is replaced with the literal text &nbsp, and U+2013 (en
                // dash) with the literal text &ndash.
                html = html.Replace(char.ConvertFromUtf32(160).ToString(), "&nbsp");
                html = html.Replace(char.ConvertFromUtf32(8211).ToString(), "&ndash");
            }
            return html;
        }

        /// <summary>
        /// Add output text to a file.
        /// </summary>
        /// <param name="filePath">
        /// The complete file path for the file;
        /// not NULL or empty
        /// </param>
        /// <param name="contents">
        /// The output to be written to the file
        /// </param>
        /// <returns>
        /// An error message.  Empty if no error occurred.
        /// </returns>
        /// <remarks>
        /// This method calls the Overloaded <c>FileWrite</c> method that will write
        /// the content to the file using <c>overWrite = true</c>.  Use the
        /// overloaded function overWrite = false to append the contents to the file.
        /// </remarks>
        public static string FileWrite(string filePath, string contents)
        {
            return FileWrite(filePath, contents, true);
        }

        /// <summary>
        ///	Add output text to a file.
        /// </summary>
        /// <param name="filePath">
        /// The complete file path for the file;
        /// not NULL or empty
        /// </param>
        /// <param name="contents">
        /// The output to be written to the file
        /// </param>
        /// <param name="overWrite">
        /// <c>true</c> to overwrite the file,
        /// <c>false</c> to append to file.
        /// </param>
        /// <returns>
        /// An error message.  Empty if no error occurred.
        /// </returns>
        public static string FileWrite(string filePath, string contents, bool overWrite)
        {
            string errMsg = string.Empty;
            FileStream fsn = default(FileStream);
            StreamWriter sw = default(StreamWriter);

            // A blank path returns an error string instead of throwing. I/O failures are also
            // returned, as the exception message, so callers must test for a non-empty result.
            if (filePath.Length == 0)
            {
                return "ERROR:  Empty file path specified.  Nothing done.";
            }
            try
            {
                // Append opens or creates the file positioned at its end; Create truncates an
                // existing file or creates a new one.
                FileMode fm = FileMode.Append;
                if (overWrite)
                {
                    fm = FileMode.Create;
                }

                fsn = new FileStream(filePath, fm, FileAccess.Write);
                // StreamWriter without an explicit encoding writes UTF-8 with no byte order mark.
                sw = new StreamWriter(fsn);
                // In both modes the stream is already at its end, so this seek leaves the position
                // unchanged.
                sw.BaseStream.Seek(0, SeekOrigin.End);
                sw.Write(contents);
                sw.Flush();
            }
            catch (Exception eX)
            {
                errMsg = eX.Message;
            }
            finally
            {
                // Closing the writer also closes fsn, and a second Close on a closed FileStream
                // does nothing. The null checks cover a failure before either object was created.
                if (sw != null)
                {
                    sw.Close();
                }
                if (fsn != null)
                {
                    fsn.Close();
                }
            }

            return errMsg;
        }

        public static void FileWrite(string filePath, Stream contents, bool overWrite = true)
        {
            // Reads from the current position of contents to its end and never rewinds or closes
            // it; the caller keeps ownership of the stream.
            if (contents == null) throw new ArgumentNullException("contents", "No contents were provided to write to a file.");
            if (string.IsNullOrEmpty(filePath)) throw new ArgumentNullException("filePath", "No file path was provided to write the file to.");

            byte[] buffer = new byte[FileBufferSize];
            // The first read happens before the file is opened, so an empty or exhausted stream
            // leaves any existing file untouched, even when overWrite is true.
            int bufferSize = contents.Read(buffer, 0, FileBufferSize);

            if (bufferSize > 0)
            {
                using (FileStream fsOut = new FileStream(filePath, overWrite ? FileMode.Create : FileMode.Append))
                {
                    // Read may return fewer bytes than requested, so only bufferSize bytes are
                    // written each pass; the loop ends when Read returns 0.
                    while (bufferSize > 0)
                    {
                        fsOut.Write(buffer, 0, bufferSize); // write buffer to filestream
                        bufferSize = contents.Read(buffer, 0, FileBufferSize); // read more bytes
                    }
                    fsOut.Flush();
                }
            }
        }

        /// <summary>
        /// Removes characters that are not allowed in the file name
        /// </summary>
        /// <param name="fileNameWithoutExt"></param>
        /// <returns></returns>
        public static string RemoveInvalidCharsFromFileName(string fileNameWithoutExt)
        {
            // Replaces each character the platform forbids in file names with an underscore: on
            // Windows "a/b:c?" becomes "a_b_c_". Path separators are among those characters, so
            // the argument must be a bare name, not a path.
            char[] invalidChars = Path.GetInvalidFileNameChars();

            for (int i = 0; i <= invalidChars.Length - 1; i++)
            {
                fileNameWithoutExt = fileNameWithoutExt.Replace(invalidChars[i].ToString(), "_");
            }

            return fileNameWithoutExt;
        }

        #endregion

        #region Data type parsing and validation functions

        public static Guid ParseGuid(object val, ref bool validConversion)
        {
            Guid convertedVal = Guid.Empty;
            validConversion = false;

            // Three shapes are accepted: a boxed Guid, a NameGuidType whose GuidId is taken, or a
            // string that IsGuidValid accepts with empty GUIDs allowed. Any other type fails.
            if (val is Guid)
            {
                convertedVal = (Guid)val;
                validConversion = true;
            }
            else if (val is NameGuidType)
            {
                convertedVal = ((NameGuidType)val).GuidId;
                validConversion = true;
            }
            else if (IsGuidValid(val, false))
            {
                try
                {
                    // The string was already parsed once inside IsGuidValid; it is parsed again
                    // here, and any failure still lands in the catch.
                    convertedVal = new Guid(val.ToString());
                    validConversion = true;
                }
                catch
                {
                    validConversion = false;
                }
            }

            // A failed conversion always returns Guid.Empty, so a caller that must tell an empty
            // GUID from bad input has to check validConversion.
            if (!validConversion)
            {
                convertedVal = Guid.Empty;
            }

            return convertedVal;
        }

        /// <summary>
        /// Discards the flag, so Guid.Empty can mean either an all-zero input or a failed
        /// conversion.
        /// </summary>
        public static Guid ParseGuid(object val)
        {
            bool validConversion = false;
            return ParseGuid(val, ref validConversion);
        }

        public static bool IsGuidValid(object val)
        {
            // Defaults to rejecting Guid.Empty, unlike ParseGuid, which calls the two-argument
            // form with false.
            return IsGuidValid(val, true);
        }

        public static bool IsGuidValid(object val, bool withNonEmptyValue)
        {
            bool isGuid = false;

            if (val != null)
            {
                if (val is Guid)
                {
                    if (!withNonEmptyValue)
                    {
                        isGuid = true;
                    }
                    else
                    {
                        isGuid = ((Guid)val) != Guid.Empty;
                    }
                }
                else if (val is string)
                {
                    // Only Guid and string inputs can pass. Strings are trimmed, and anything
                    // shorter than 32 characters is rejected without parsing.
                    var str = val.ToString().Trim();
                    if (str.Length >= 32)
                    {
                        int dashIndex = str.IndexOf('-');
                        // Cheap shape checks run before the constructor. A string of exactly 32
                        // characters must contain no dash (bare hex digits). A longer one needs
                        // its first dash at index 8 or later, as in 12345678-... or {12345678-...;
                        // with no dash or an earlier dash it is rejected unless it starts with
                        // {0x.
                        if ((str.Length == 32 && dashIndex > -1) ||
                            (str.Length > 32 && dashIndex < 8 && !str.StartsWith("{0x")))
                        {
                            return isGuid;
                        }

                        try
                        {
                            // The Guid constructor does the real validation; its FormatException
                            // or OverflowException is caught and reported as false.
                            var testVal = new Guid(str);
                            if (withNonEmptyValue)
                            {
                                isGuid = Guid.Empty != testVal;
                            }
                            else
                            {
                                isGuid = true;
                            }
                        }
                        catch
                        {
                            isGuid = false;
                        }
                    }
                }
            }

            return isGuid;
        }

        public static string ParseString(object obj, bool invariantCulture = false)
        {
            string val = String.Empty;
            // null and DBNull both yield an empty string. Any other object uses ToString, or with
            // invariantCulture the invariant form, so 1.5 prints as "1.5" even where the current
            // culture would print "1,5".
            if (obj != null && obj != DBNull.Value)
            {
                try
                {
                    if (invariantCulture)
                    {
                        val = Convert.ToString(obj, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        val = obj.ToString();
                    }
                }
                catch
                {
                    // A ToString implementation that throws yields an empty string instead of an
                    // exception.
                    val = string.Empty;
                }
            }
            return val;
        }

        /// <summary>
        /// Uses 0 as the fallback, so a failed conversion and a genuine 0 look alike.
        /// </summary>
        public static int ParseInteger(object obj)
        {
            return ParseInteger(obj, 0);
        }

        public static int ParseInteger(object obj, int defaultVal)
        {
            bool valid = false;
            int val = ParseInteger(obj, ref valid);
            if (!valid)
            {
                val = defaultVal;
            }
            return val;
        }

        public static int ParseInteger(object obj, ref bool validConversion)
        {
            validConversion = false;
            int val = 0;

            // null and DBNull skip all parsing and return 0 with validConversion false.
            if (obj != null && !(obj is DBNull))
            {
                try
                {
                    // short, int and long go through Convert.ToInt32; a long outside the int range
                    // throws OverflowException, which the catch turns into an invalid result.
                    if (obj is short || obj is int || obj is long)
                    {
                        val = Convert.ToInt32(obj);
                        validConversion = true;
                    }
                    else if (obj is string)
                    {
                        //Clean up value
                        string strNumb = obj as string;
                        // Empty strings are invalid. Otherwise currency, percent, plus and
                        // parenthesis characters are stripped, then Convert.ToInt32 applies the
                        // current culture's integer rules: "$42" becomes "42" and then 42, while
                        // "1,234" and "4.0" still fail because group separators and decimal points
                        // are not allowed.
                        if (strNumb != null && strNumb.Length > 0)
                        {
                            RemoveNumberTypeCharacters(ref strNumb);
                            val = Convert.ToInt32(strNumb);
                            validConversion = true;
                        }
                    }
                    else
                    {
                        // Other types use Convert.ToInt32, which rounds decimal and floating
                        // values to the nearest integer with ties to even, so 2.5 gives 2 and 3.5
                        // gives 4. true gives 1, and a type with no conversion throws into the
                        // catch.
                        val = Convert.ToInt32(obj);
                        validConversion = true;
                    }
                }
                catch
                {
                    validConversion = false;
                }
            }

            return val;
        }

        /// <summary>
        /// The fallback parameter is an int, so this overload can only return defaults within the
        /// int range.
        /// </summary>
        public static long ParseLong(object obj, int defaultVal)
        {
            bool valid = false;
            long val = ParseLong(obj, ref valid);
            if (!valid)
            {
                val = defaultVal;
            }
            return val;
        }

        public static long ParseLong(object obj, ref bool validConversion)
        {
            validConversion = false;
            long val = 0;

            if (obj != null && !(obj is DBNull))
            {
                try
                {
                    // Follows the same steps as ParseInteger but converts to Int64, so long inputs
                    // always fit. Decimal and double inputs still round half to even, and values
                    // beyond the long range fail.
                    if (obj is short || obj is int || obj is long)
                    {
                        val = Convert.ToInt64(obj);
                        validConversion = true;
                    }
                    else if (obj is string)
                    {
                        //Clean up value
                        string strNumb = obj as string;
                        if (strNumb != null && strNumb.Length > 0)
                        {
                            RemoveNumberTypeCharacters(ref strNumb);
                            val = Convert.ToInt64(strNumb);
                            validConversion = true;
                        }
                    }
                    else
                    {
                        val = Convert.ToInt64(obj);
                        validConversion = true;
                    }
                }
                catch
                {
                    validConversion = false;
                }
            }

            return val;
        }

        public static bool ParseBoolean(object obj, bool defaultVal)
        {
            bool result = defaultVal;
            // null, DBNull and anything whose text is empty keep the default. Other inputs go to
            // the single-argument overload, and any exception it throws also yields the default.
            if (obj != null && obj != DBNull.Value && obj.ToString().Length > 0)
            {
                try
                {
                    result = ParseBoolean(obj);
                }
                catch
                {
                    result = defaultVal;
                }
            }
            return result;
        }

        public static bool ParseBoolean(object obj, ref bool validConversion)
        {
            validConversion = false;
            bool result = false;
            try
            {
                // Unlike the defaulting overload, this one does not filter out an empty string. ""
                // reaches Convert.ToBoolean(""), which throws, and the result is reported as
                // invalid with the value false.
                if (obj != null && obj != DBNull.Value)
                {
                    result = ParseBoolean(obj);
                    validConversion = true;
                }
            }
            catch
            {
                validConversion = false;
            }
            return result;
        }

        public static bool ParseBoolean(object obj)
        {
            // The order of tests matters: bool first, then short, int and long, then strings, then
            // Convert.ToBoolean for everything else. In that last step null gives false, and a
            // nonzero double or decimal gives true.
            if (obj is bool)
            {
                return (bool)obj;
            }
            else if (obj is short || obj is int || obj is long)
            {
                // For integral types only exactly 1 is true; 2 and -1 both give false, unlike
                // Convert.ToBoolean, which treats any nonzero number as true.
                return (ParseInteger(obj, 0) == 1);
            }
            else if (obj is string)
            {
                // Strings are lower-cased and matched against a fixed list: true, yes, y, x, 1 and
                // on map to true; false, no, n, o, 0 and off map to false.
                var strObj = obj.ToString().ToLower();
                switch (strObj)
                {
                    case "true": return true;
                    case "false": return false;
                    case "yes": return true;
                    case "no": return false;
                    case "y": return true;
                    case "n": return false;
                    case "x": return true;
                    case "o": return false;
                    case "1": return true;
                    case "0": return false;
                    case "on": return true;
                    case "off": return false;
                    default:
                        // Longer unknown text is judged by a leading 1. or 0.: "1.0" and "1.5"
                        // give true, "0.0" and "0.75" give false. Anything else falls through to
                        // Convert.ToBoolean, which accepts only true or false text in any case,
                        // with surrounding whitespace, and throws otherwise.
                        if (strObj.Length > 1)
                        {
                            if (strObj.StartsWith("1."))
                            {
                                return true;
                            }
                            if (strObj.StartsWith("0."))
                            {
                                return false;
                            }
                        }
                        else //Might be true or false based on single numeric value
                        {
                            // A single character not in the list is tried as a number: "7" gives
                            // true through Convert.ToBoolean(7), whereas the int 7 gives false in
                            // the integral branch. A non-digit such as "z" falls through to
                            // Convert.ToBoolean and throws.
                            var intVal = ParseInteger(obj, -1);
                            if (intVal != -1)
                            {
                                return Convert.ToBoolean(intVal);
                            }
                        }
                        break;
                }
            }
            return Convert.ToBoolean(obj);
        }

        public static DateTime ParseDate(object parseVal, ref bool validConversion)
        {
            DateTime convertedDate = DateTime.MinValue;
            validConversion = false;
            // A DateTime passes through unchanged, DateTime.MinValue included. null is invalid,
            // and DBNull's text is empty, so it ends invalid too.
            if (parseVal is DateTime)
            {
                convertedDate = ((DateTime)parseVal);
                validConversion = true;
            }
            else if (parseVal != null)
            {
                // Every other input is parsed from its ToString text, first with the current
                // culture's rules, which accept the usual date and time forms of that culture.
                string strVal = (parseVal.ToString());
                if (strVal.Length > 0)
                {
                    try
                    {

                        //First try the current culture
                        if (!DateTime.TryParse(strVal, CultureInfo.CurrentCulture, DateTimeStyles.None, out convertedDate))
                        {
                            int dummy = -1;
                            // A 5- or 7-digit number is treated as a date missing its leading
                            // month zero and padded: "10224" becomes "010224", read as MMddyy
                            // (month 01, day 02, year 24), and "1022024" becomes "01022024", read
                            // as MMddyyyy.
                            if (strVal.Length == 5 || strVal.Length == 7)
                            {
                                if (Int32.TryParse(strVal, out dummy))
                                {
                                    //Probably a partial number (mmdyyyy)
                                    strVal = "0" + strVal;
                                }
                            }

                            //Try the formats in the string list below
                            string[] formats = {
                                    "M/dd/yyyy h:mm:ss tt"
                                    , "M/dd/yyyy hh:mm:ss tt"
                                    , "M/d/yyyy h:mm:ss tt"
                                    , "M/d/yyyy hh:mm:ss tt"
                                    , "MM/dd/yyyy hh:mm:ss tt"
                                    , "MM/dd/yyyy h:mm:ss tt"
                                    , "M/d/yyyy"
                                    , "M/dd/yyyy"
                                    , "MMddyyyy"
                                    , "MMddyy"
                                    , "ddMMyyyy"
                                    , "ddMMyy"
                                    , "dd.MM.yyyy"
                                    ,"dd.MM.yyyy HH:mm:ss tt"
                                    ,"MM/dd/yyyy HH:mm:ss tt"
                                    , "y"
                                    , "Y"
                                    , "m"
                                    , "M"
                                    , "s"
                                    , "u"
                                    , "U"
                                    , "O"
                                    , "o"
                                    , "G"
                                    , "g"
                                    , "d"
                                    , "D"
                                    , "f"
                                    , "F"
                                    , "r"
                                    , "R"
                                    , "yyyy-MM-dd"
                };
                            // Formats are tried in array order with the invariant culture, and the
                            // first success wins, so month-first forms shadow day-first ones.
                            // "03042024" matches MMddyyyy as month 3, day 4; ddMMyyyy is reached
                            // only when the month-first reading is impossible, as in "13022024"
                            // (day 13, month 2).
                            int i = 0;
                            // When every format fails, the loop leaves through an exception, and
                            // the catch below turns that into an invalid result.
                            while (!DateTime.TryParseExact(strVal, formats[i], CultureInfo.InvariantCulture, DateTimeStyles.None, out convertedDate))
                            {
                                i++;
                            }
                            // none of them worked
                            if (i >= formats.Length)
                            {
                                throw new ValidationException();
                            }
                        }
                        validConversion = true;
                    }
                    catch
                    {
                        validConversion = false;
                    }
                }
            }

            // Failures always return DateTime.MinValue, which ParseDateString and ValueIsEmpty
            // treat as no date.
            if (!validConversion)
            {
                convertedDate = DateTime.MinValue;
            }
            return convertedDate;
        }

        public static DateTime ParseDate(object parseVal)
        {
            bool validConversion = false;
            return ParseDate(parseVal, ref validConversion);
        }

        public static string ParseDateString(object parseVal, string format = "s", bool customFormat = false)
        {
            bool validConversion = false;
            DateTime convertedDate = ParseDate(parseVal, ref validConversion);
            // A valid DateTime.MinValue input is treated like a failure and yields an empty
            // string. Without customFormat, format is an ordinary .NET format string, by default
            // "s", the sortable yyyy-MM-ddTHH:mm:ss pattern. With customFormat it is a key such as
            // D1 or f2, translated by GetDateFormatByCulture.
            if (validConversion && convertedDate != DateTime.MinValue)
            {
                return (!customFormat) ? convertedDate.ToString(format) : convertedDate.ToString(GetDateFormatByCulture(format));
            }
            return string.Empty;
        }

        public static string GetDateFormatByCulture(string format)
        {
            // Chooses a pattern by CurrentCulture.Name and by key: D1 and D2 are dates with a long
            // or short month name, F1 and F2 add a time with or without seconds to a long month,
            // and f1 and f2 do the same for a short month. en-US with D2 gives "MMM d, yyyy". An
            // unknown key in a listed culture, or any unlisted culture, falls back to "d", the
            // culture's short date pattern.
            switch (CultureInfo.CurrentCulture.Name)
            {
                case "en-US":
                case "en-CA":
                    if (format == "D1") return "MMMM dd, yyyy";
                    if (format == "D2") return "MMM d, yyyy";
                    if (format == "F1") return "MMMM dd, yyyy hh:mm:ss tt";
                    if (format == "F2") return "MMMM dd, yyyy h:mm tt";
                    if (format == "f1") return "MMM d, yyyy hh:mm:ss tt";
                    if (format == "f2") return "MMM d, yyyy h:mm tt";
                    break;
                case "de-DE":
                    if (format == "D1") return "d. MMMM yyyy";
                    if (format == "D2") return "d. MMM yyyy";
                    if (format == "F1") return "d. MMMM yyyy HH:mm:ss";
                    if (format == "F2") return "d. MMMM yyyy HH:mm";
                    if (format == "f1") return "d. MMM yyyy HH:mm:ss";
                    if (format == "f2") return "d. MMM yyyy HH:mm";
                    break;
                case "en-GB":
                case "en-IE":
                    if (format == "D1") return "d MMMM yyyy";
                    if (format == "D2") return "d MMM yyyy";
                    if (format == "F1") return "d MMMM yyyy hh:mm:ss tt";
                    if (format == "F2") return "d MMMM yyyy h:mm tt";
                    if (format == "f1") return "d MMM yyyy hh:mm:ss tt";
                    if (format == "f2") return "d MMM yyyy h:mm tt";
                    break;
                case "nl-NL":
                case "fr-CA":
                case "fr-FR":
                    if (format == "D1") return "d MMMM yyyy";
                    if (format == "D2") return "d MMM yyyy";
                    if (format == "F1") return "d MMMM yyyy HH:mm:ss";
                    if (format == "F2") return "d MMMM yyyy HH:mm";
                    if (format == "f1") return "d MMM yyyy HH:mm:ss";
                    if (format == "f2") return "d MMM yyyy HH:mm";
                    break;
                default:
                    return "d";
            }
            return "d";
        }

        public static TimeSpan ParseTimeSpan(object parseVal, out bool validConversion)
        {
            TimeSpan convertedTime = TimeSpan.MinValue;
            validConversion = false;
            if (parseVal != null && parseVal != DBNull.Value)
            {
                if (parseVal is TimeSpan)
                {
                    convertedTime = ((TimeSpan)parseVal);
                    validConversion = true;
                }
                else if (parseVal is DateTime)
                {
                    // A DateTime contributes only its time of day; the date part is dropped.
                    convertedTime = ((DateTime)parseVal).TimeOfDay;
                    validConversion = true;
                }
                else
                {
                    string strVal = (parseVal.ToString());
                    if (!string.IsNullOrEmpty(strVal))
                    {
                        try
                        {
                            // TimeSpan.Parse uses the current culture and accepts forms such as
                            // "1:30" (1 hour 30 minutes), "2.03:00:00" (2 days 3 hours) or a bare
                            // "45", read as 45 days.
                            convertedTime = TimeSpan.Parse(strVal);
                            validConversion = true;
                        }
                        catch
                        {
                            validConversion = false;
                        }
                    }
                }
            }

            // TimeSpan.MinValue is the failure marker rather than zero, so a genuine zero span
            // stays distinguishable from a failed parse.
            if (!validConversion)
            {
                convertedTime = TimeSpan.MinValue;
            }
            return convertedTime;
        }

        public static TimeSpan ParseTimeSpan(object parseVal)
        {
            bool validConversion = false;
            return ParseTimeSpan(parseVal, out validConversion);
        }

        /// <summary>
        /// Convert the object to a double value.
        /// </summary>
        /// <param name="parseVal">
        /// The object to be converted; may be NULL.
        /// </param>
        /// <param name="validConversion">
        /// <c>true</c> if successfully converted,
        /// <c>false</c> otherwise.
        /// </param>
        /// <returns>
        /// The converted <c>double</c> value.
        /// </returns>
        /// <remarks>
        /// If the conversion fails <c>0.00</c> is returned.
        /// </remarks>
        /// <example>
        /// This example shows how to use use the method
        /// <code>
        /// var numStr = "34.23";
        /// var isOk = false;
        /// var amount = ParseDouble(numStr, out isOk);
        /// if( isOk )
        /// Console.WriteLine("{0} has been converted to {1}",
        ///                   numStr, amount);
        /// else
        /// Console.WriteLine("{0} has not been converted to a double",
        ///                   numStr);
        /// </code>
        /// </example>
        public static double ParseDouble(object parseVal, out bool validConversion, bool respectCulture = false)
        {
            validConversion = false;
            double convertedValue = 0.00;
            if (parseVal != null && parseVal != DBNull.Value)
            {

                // Only double and int are converted directly. float, decimal, long and other types
                // are turned into invariant text and follow the string path below.
                if (parseVal is double || parseVal is int)
                {
                    if (respectCulture)
                    {
                        convertedValue = Convert.ToDouble(parseVal, CultureInfo.CurrentCulture);
                        validConversion = true;
                    }
                    else
                    {
                        convertedValue = Convert.ToDouble(parseVal, CultureInfo.InvariantCulture);
                        validConversion = true;
                    }
                }
                else
                {
                    // Converting to invariant text first means a decimal 2.5m becomes "2.5", and
                    // the string rules then apply to it.
                    string strVal = Convert.ToString(parseVal, CultureInfo.InvariantCulture);
                    if (strVal.Length > 0)
                    {
                        RemoveNumberTypeCharacters(ref strVal);
                        try
                        {
                            if (respectCulture)
                            {
                                // With respectCulture, the current culture is tried first with
                                // only a decimal point allowed (no sign, no group separators),
                                // then the invariant culture with any number style. In de-DE,
                                // "3,5" gives 3.5 on the first try, while "-3" fails the first try
                                // and is then read invariantly as -3.
                                if (!double.TryParse(strVal, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out convertedValue)
                                    && !double.TryParse(strVal, NumberStyles.Any, CultureInfo.InvariantCulture, out convertedValue))
                                {
                                    validConversion = false;
                                }
                                else
                                {
                                    validConversion = true;
                                }
                            }
                            else
                            {
                                // Without respectCulture, the invariant culture's default float
                                // and thousands rules apply, so "1,234.5" gives 1234.5 and "3,5"
                                // gives 35.
                                convertedValue = Double.Parse(strVal, CultureInfo.InvariantCulture);
                                validConversion = true;
                            }
                        }
                        catch
                        {
                            validConversion = false;
                        }
                    }
                }
            }

            return convertedValue;
        }

        /// <summary>
        /// Passes respectCulture through unchanged; only the fallback differs from the out
        /// overload.
        /// </summary>
        public static double ParseDouble(object parseVal, double defaultVal, bool respectCulture = false)
        {
            bool validConversion = false;
            var d = ParseDouble(parseVal, out validConversion, respectCulture);
            if (!validConversion)
            {
                d = defaultVal;
            }
            return d;
        }

        /// <summary>
        /// Convert the object to a <c>decimal</c> value.
        /// </summary>
        /// <param name="parseVal">
        /// The object to be converted; may be NULL.
        /// </param>
        /// <param name="validConversion">
        /// <c>true</c> if successfully converted,
        /// <c>false</c> otherwise.
        /// </param>
        /// <returns>
        /// The converted <c>decimal</c> value.
        /// </returns>
        /// <remarks>
        /// If the conversion fails <c>0</c> is returned.
        /// </remarks>
        /// <example>
        /// This example shows how to use use the method
        /// <code>
        /// var numStr = "34.23";
        /// var isOk = false;
        /// var amount = ParseDecimal(numStr, out isOk);
        /// if( isOk )
        /// Console.WriteLine("{0} has been converted to {1}",
        ///                   numStr, amount);
        /// else
        /// Console.WriteLine("{0} has not been converted to a double",
        ///                   numStr);
        /// </code>
        /// </example>

        public static decimal ParseDecimal(object parseVal, out bool validConversion)
        {
            decimal convertedValue = 0m;
            validConversion = false;
            try
            {
                if (parseVal != null && parseVal != DBNull.Value)
                {

                    // double, int and decimal convert directly. A double too large for decimal
                    // throws OverflowException, and the outer catch makes the result invalid.
                    if (parseVal is double || parseVal is int || parseVal is decimal)
                    {
                        convertedValue = Convert.ToDecimal(parseVal, CultureInfo.InvariantCulture);
                        validConversion = true;
                    }
                    else
                    {
                        // Other types, long and strings included, become invariant text and are
                        // cleaned by RemoveNumberTypeCharacters before parsing.
                        string strVal = Convert.ToString(parseVal, CultureInfo.InvariantCulture);
                        if (strVal.Length > 0)
                        {
                            //Clean up value
                            RemoveNumberTypeCharacters(ref strVal);
                            try
                            {
                                // Always tries the current culture with only a decimal point
                                // allowed, then the invariant culture with any style, the same
                                // order ParseDouble uses with respectCulture. In en-US,
                                // "$1,234.50" is cleaned to "1,234.50", fails the first try
                                // because group separators are not allowed, and is read as 1234.50
                                // by the second.
                                if (!decimal.TryParse(strVal, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out convertedValue)
                                    && !decimal.TryParse(strVal, NumberStyles.Any, CultureInfo.InvariantCulture, out convertedValue))
                                {
                                    validConversion = false;
                                }
                                else
                                {
                                    validConversion = true;
                                }
                            }
                            catch
                            {
                                validConversion = false;
                            }
                        }
                    }
                }
            }
            catch
            {
                validConversion = false;
            }
            if (!validConversion)
            {
                convertedValue = 0m;
            }
            return convertedValue;
        }

        /// <summary>
        /// Any failure returns 0, null and DBNull included.
        /// </summary>
        public static decimal ParseDecimal(object parseVal)
        {
            return ParseDecimal(parseVal, decimal.Zero);
        }

        public static decimal ParseDecimal(object parseVal, decimal defaultVal)
        {
            bool validConversion = false;
            decimal d = ParseDecimal(parseVal, out validConversion);
            if (!validConversion)
            {
                d = defaultVal;
            }
            return d;
        }

        /// <summary>
        /// Converts the given value to its enumerated type based on its description
        /// or enumerated name.
        /// </summary>
        /// <typeparam name="T">The Enumerator to convert into (this will be the type returned)</typeparam>
        /// <param name="parseVal">The value to parse (i.e. string, or object of type T)</param>
        /// <param name="defaultVal">The value to use if type validation fails (Default = NULL)</param>
        /// <returns>The converted data type</returns>
        public static T ParseEnumerator<T>(object parseVal, T defaultVal) where T : struct, IConvertible
        {
            Type enumType = typeof(T);
            // The struct, IConvertible constraint also admits primitives, so the enum check
            // happens at run time.
            if (!enumType.IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }
            // Check for the attribute
            bool isFlags = (enumType.GetCustomAttribute(typeof(FlagsAttribute)) != null);

            try
            {
                // null and DBNull yield the default. Any exception from the parsing or conversion
                // steps also yields the default, through the catch at the end.
                if (parseVal == null || parseVal == DBNull.Value)
                {
                    return defaultVal;
                }
                else
                {
                    if (parseVal is T)
                    {
                        return (T)parseVal;
                    }
                    else if (parseVal is string)
                    {
                        // Strings go to Enum.Parse with ignoreCase. It matches member names and
                        // comma-separated lists of names, and it also accepts numeric text, even
                        // an undefined number such as "99". DescriptionAttribute text is not
                        // consulted.
                        return (T)Enum.Parse(enumType, parseVal.ToString(), true);
                    }
                    else if (isFlags && parseVal is int)
                    {
                        // For a [Flags] enum, an int is accepted when it lies between 0 and the
                        // sum of the single-bit members, and is then unboxed straight to T, which
                        // requires an int-based enum.
                        if (IsValidFlags<T>((int)parseVal))
                        {
                            return (T)parseVal;
                        }
                        else
                        {
                            return defaultVal;
                        }
                    }
                    else if (!string.IsNullOrEmpty(Enum.GetName(enumType, parseVal)))
                    {
                        // Let's try to convert it to the enumeration
                        return (T)Enum.ToObject(enumType, parseVal);
                    }
                    else
                    {
                        // Values that Enum.GetName cannot name end here with the default. A value
                        // of a different underlying type makes GetName throw, which also leads to
                        // the default.
                        return defaultVal;
                    }
                }
            }
            catch
            {
                return defaultVal;
            }
        }

        /// <summary>
        /// Sums the members that have exactly one bit set and accepts any checkValue from 0 up to
        /// that sum. With members 0, 1, 2, 4 and a composite 3, the sum is 7, so 0 to 7 pass while
        /// 8 and -1 fail. The test is by range, not by individual bits, and the cast to int[]
        /// requires an int-based enum.
        /// </summary>
        public static bool IsValidFlags<T>(int checkValue) where T : struct, IConvertible
        {
            // This method assume T is an enum

            var values = (int[])Enum.GetValues(typeof(T));

            // Get the flags that have to be used to validate
            var flags = (
                    from val in values
                    where CountBits(val) == 1
                    select val);

            var max = flags.Sum();

            // Check that checkValue is between 0 and the sum of all flags
            return checkValue >= 0 && checkValue <= max;
        }

        public static void RemoveNumberTypeCharacters(ref string sourceText)
        {
            if (!string.IsNullOrEmpty(sourceText))
            {
                // Deletes dollar, percent, plus and both parentheses, plus the cent, pound, yen,
                // euro, won and baht signs. Commas, minus signs, spaces and other symbols are
                // kept, so "$(1,250)" becomes "1,250". null or empty input is left as it is.
                string pattern = @"[\$\%\+\(\)¢£¥€₩฿]";
                sourceText = Regex.Replace(sourceText, pattern, string.Empty);
            }
        }

        /// <summary>
        /// Parse out the first name, middle name and last name from the given name.  The string
        /// can be in '[first name] [middle name] [last name]' format or '[last name], [first name]
        /// [middle name]' format
        /// </summary>
        /// <param name="name">Name to parse.</param>
        /// <param name="firstName"></param>
        /// <param name="middleName"></param>
        /// <param name="lastName"></param>
        /// <returns>The name in the format [last name], [first name] [middle name]</returns>
        public static string ParseName(string name, out string firstName, out string middleName, out string lastName)
        {
            // The out values are the raw pieces; trimming and the final layout happen only in the
            // returned string, which the four-argument ParseName builds.
            firstName = string.Empty;
            middleName = string.Empty;
            lastName = string.Empty;

            if (string.IsNullOrEmpty(name))
                return string.Empty;
            string parseName = name.Trim();

            // A comma switches to last-name-first input. Everything before the first comma is the
            // last name, the first word after it is the first name, and the remaining words form
            // the middle name. "Smith, John Paul" gives last Smith, first John and middle "Paul "
            // with a trailing space, and returns "Smith, John Paul".
            if (parseName.IndexOf(",") != -1)
            {
                lastName = parseName.Substring(0, parseName.IndexOf(","));
                // Spaces become pipes only to feed Split. Consecutive spaces produce empty pieces,
                // which add extra spaces to the middle name; the trim in the four-argument
                // ParseName removes those at the ends.
                string remainingName = parseName.Substring(parseName.IndexOf(",") + 1, parseName.Length - parseName.IndexOf(",") - 1).TrimStart().Replace(" ", "|");
                char[] delmiter = "|".ToCharArray();
                string[] namePieces = null;
                namePieces = remainingName.Split(delmiter);
                string namePiece = string.Empty;
                System.Text.StringBuilder sbMiddle = new System.Text.StringBuilder(remainingName.Length);
                for (int i = 0; i < namePieces.Length; i++)
                {
                    namePiece = namePieces[i];

                    if (i == 0)
                    {
                        firstName = namePiece;
                    }
                    else
                    {
                        sbMiddle.AppendFormat("{0} ", namePiece);
                    }
                }

                middleName = sbMiddle.ToString();
            }
            else
            {
                // Without a comma, the first word is the first name, the last word is the last
                // name and everything between is the middle name: "John Paul Smith" splits that
                // way. A single word such as "Cher" becomes the last name only.
                string remainingName = parseName.Replace(" ", "|");
                char[] delmiter = "|".ToCharArray();
                string[] namePieces = null;
                namePieces = remainingName.Split(delmiter);
                int maxIndex = namePieces.Length - 1;
                string namePiece = String.Empty;
                System.Text.StringBuilder sbMiddle = new System.Text.StringBuilder(remainingName.Length);
                for (int i = 0; i < namePieces.Length; i++)
                {
                    namePiece = namePieces[i];

                    if (i == 0)
                    {
                        if (i == maxIndex)
                        {
                            lastName = namePiece;
                        }
                        else
                        {
                            firstName = namePiece;
                        }
                    }
                    else if (i == maxIndex)
                    {
                        lastName = namePiece;
                    }
                    else
                    {
                        sbMiddle.AppendFormat("{0} ", namePiece);
                    }
                }

                middleName = sbMiddle.ToString();
            }

            // The returned string is always last-name-first, whatever order the input used.
            parseName = ParseName(firstName, middleName, lastName, true);
            return parseName;
        }

        public static string ParseName(string name)
        {
            return ParseName(name, true);
        }

        public static string ParseName(string name, bool lastNameFirst)
        {
            string firstName = string.Empty;
            string middleName = string.Empty;
            string lastName = string.Empty;
            // The reassembly trims each piece, so the trailing space in the middle-name out value
            // does not reach the result.
            ParseName(name, out firstName, out middleName, out lastName);

            return ParseName(firstName, middleName, lastName, lastNameFirst);
        }

        public static string ParseName(string firstName, string middleName, string lastName, bool lastNameFirst)
        {
            string parsedName = string.Empty;
            // null parts are treated as empty, and every part is trimmed before joining.
            if (firstName == null)
            {
                firstName = string.Empty;
            }
            if (middleName == null)
            {
                middleName = string.Empty;
            }
            if (lastName == null)
            {
                lastName = string.Empty;
            }
            firstName = firstName.Trim();
            middleName = middleName.Trim();
            lastName = lastName.Trim();

            // Last-name-first joins as "Last, First Middle": ("John", "Paul", "Smith") gives
            // "Smith, John Paul", and with no last name ("John", "Paul", "") gives "John Paul".
            if (lastNameFirst)
            {
                parsedName = lastName;
                if (firstName.Length > 0)
                {
                    if (parsedName.Length > 0)
                    {
                        parsedName += ", ";
                    }
                    parsedName += firstName;
                }
                if (middleName.Length > 0)
                {
                    if (parsedName.Length > 0)
                    {
                        if (firstName.Length == 0)
                        {
                            parsedName += ", ";
                        }
                        parsedName += " ";
                    }
                    parsedName += middleName;
                }
            }
            else
            {
                // First-name-first joins the non-empty parts with single spaces, so ("John",
                // "Paul", "Smith") gives "John Paul Smith".
                parsedName = firstName;
                if (middleName.Length > 0)
                {
                    if (parsedName.Length > 0)
                    {
                        parsedName += " ";
                    }
                    parsedName += middleName;
                }
                if (lastName.Length > 0)
                {
                    if (parsedName.Length > 0)
                    {
                        parsedName += " ";
                    }
                    parsedName += lastName;
                }
            }

            return parsedName;
        }

        public static Type GetType(string typeName)
        {
            // null, empty or "string" in any casing gives string. "integer" in any casing gives
            // Int32, and "guid" gives Guid. Other names get the "System." prefix and are resolved
            // by Type.GetType case-sensitively without an assembly name, so "Decimal" works while
            // "decimal" and unknown names give null.
            Type valueType = typeof(string);
            if (!string.IsNullOrEmpty(typeName) && typeName.ToLower() != "string")
            {
                if (typeName.ToLower() == "integer")
                    typeName = "Int32";
                if (typeName.ToLower() == "guid")
                    typeName = "Guid";
                valueType = Type.GetType("System." + typeName);

            }
            return valueType;
        }

        public static TypeCode GetTypeCode(string typeName)
        {
            // Type.GetTypeCode(null) returns TypeCode.Empty, so an unresolved name maps to Empty
            // instead of throwing.
            return Type.GetTypeCode(GetType(typeName));
        }

        public static bool StringsAreEqual(string string1, string string2)
        {
            // null and empty count as equal to each other. Otherwise the comparison ignores case
            // using the current culture, so "abc" equals "ABC" but does not equal "abc ".
            if (string.IsNullOrEmpty(string1))
            {
                if (string.IsNullOrEmpty(string2))
                {
                    return true;
                }
                return false;
            }
            if (string.IsNullOrEmpty(string2))
            {
                return false;
            }
            return String.Equals(string1, string2, StringComparison.CurrentCultureIgnoreCase);
        }
        #endregion


        #region DataSet functions
        /// <summary>
        /// DebuggerStepThrough makes the debugger step over this helper and its overloads instead
        /// of into them.
        /// </summary>
        [DebuggerStepThrough()]
        public static bool DSHasTableAndRowCount(DataSet ds, int tableIndex, params string[] columns)
        {
            bool result = false;
            // Succeeds only for an existing table index with at least one row and, when column
            // names are given, with every one of them present. An empty names list checks only the
            // rows.
            if (ds != null && tableIndex >= 0 && ds.Tables.Count > tableIndex)
            {
                if (ds.Tables[tableIndex].Rows.Count > 0)
                {
                    result = true;
                    if (columns != null)
                    {
                        for (int i = 0; i < columns.Length; i++)
                        {
                            if (!ds.Tables[tableIndex].Columns.Contains(columns[i]))
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        [DebuggerStepThrough()]
        public static bool DSHasTableAndRowCount(DataSet ds, string tableName, int minimumColumns)
        {
            bool ok = false;
            // A minimumColumns of -1 skips the column count test; any other value requires at
            // least that many columns. The name indexer returns null for a missing table, which
            // the null test catches.
            if (tableName.Length > 0 && ds != null && ds.Tables.Count > 0 && ds.Tables[tableName] != null && ds.Tables[tableName].Rows.Count > 0)
            {
                if (minimumColumns == -1 || ds.Tables[tableName].Columns.Count >= minimumColumns)
                {
                    ok = true;
                }
            }
            return ok;
        }

        [DebuggerStepThrough()]
        public static bool DSHasTableAndRowCount(DataSet ds, string tableName, params string[] columns)
        {
            bool result = false;
            // Applies the same rules as the index-based overload, with the table located by name
            // through Tables.Contains.
            if (ds != null && !string.IsNullOrEmpty(tableName) && ds.Tables.Contains(tableName))
            {
                if (ds.Tables[tableName].Rows.Count > 0)
                {
                    result = true;
                    if (columns != null)
                    {
                        for (int i = 0; i < columns.Length; i++)
                        {
                            if (!ds.Tables[tableName].Columns.Contains(columns[i]))
                            {
                                result = false;
                                break;
                            }
                        }
                    }
                }
            }
            return result;
        }

        [DebuggerStepThrough()]
        public static bool DSHasTableAndRowCount(DataSet ds, int tableIndex, int minimumColumns)
        {
            bool ok = false;
            // Resolves the index to the table's name and defers to the name-and-count overload, so
            // the same -1 rule applies.
            if (ds != null && ds.Tables.Count > tableIndex)
            {
                string tableName = ds.Tables[tableIndex].TableName;
                ok = DSHasTableAndRowCount(ds, tableName, minimumColumns);
            }
            return ok;
        }

        [DebuggerStepThrough()]
        public static bool DSHasTable(DataSet ds, string tableName, params string[] columns)
        {
            bool result = false;
            // Unlike DSHasTableAndRowCount, an empty table passes; only the table and the named
            // columns must exist.
            if (ds != null && !string.IsNullOrEmpty(tableName) && ds.Tables.Contains(tableName))
            {
                result = true;
                if (columns != null)
                {
                    for (int i = 0; i < columns.Length; i++)
                    {
                        if (!ds.Tables[tableName].Columns.Contains(columns[i]))
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region General Utilities

        /// <summary>
        /// Validates an e-mail address and returns an error message
        /// from MailAddress.ctor if there was an error
        /// </summary>
        /// <param name="emailAddress">The e-email to validate</param>
        /// <returns>Error message if an error occurred, otherwise empty string</returns>
        public static string VerifyEmailAddress(string emailAddress)
        {
            string result = string.Empty;
            try
            {
                // The MailAddress constructor does the syntax check, and its exception message
                // becomes the result. It also accepts a display name with the address in angle
                // brackets, so a string that passes is not necessarily a bare address.
                if (string.IsNullOrEmpty(emailAddress))
                {
                    result = "The e-mail address is empty";
                }
                else
                {
                    // The created object is discarded; only whether construction throws matters.
                    MailAddress address = new MailAddress(emailAddress);
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }

            return result;
        }

        public static void SerializeToFile(XmlSerializer serializer, string path, object objectToSerialize, params Type[] extraTypes)
        {
            // A null object writes nothing and leaves any existing file as it was; otherwise the
            // file is created or overwritten.
            if (objectToSerialize != null)
            {
                // A null encoding makes XmlTextWriter write UTF-8 and omit the encoding attribute
                // from the XML declaration.
                using (XmlTextWriter writer = new XmlTextWriter(path, (System.Text.Encoding)null))
                {
                    writer.Formatting = Formatting.Indented;
                    serializer.Serialize(writer, objectToSerialize);
                }
            }
        }

        public static void SerializeToFile(string path, object objectToSerialize, params Type[] extraTypes)
        {
            if (objectToSerialize != null)
            {
                using (XmlTextWriter writer = new XmlTextWriter(path, (System.Text.Encoding)null))
                {
                    writer.Formatting = Formatting.Indented;
                    // The serializer is built from the runtime type, so a derived object is
                    // written as itself. extraTypes adds the types it can only reach through
                    // base-typed members.
                    XmlSerializer serializer = new XmlSerializer(objectToSerialize.GetType(), extraTypes);
                    serializer.Serialize(writer, objectToSerialize);
                }
            }
        }

        public static string Serialize(object objectToSerialize, params Type[] extraTypes)
        {
            string xml = string.Empty;
            if (objectToSerialize != null)
            {
                using (StringWriter writer = new StringWriter())
                {
                    // StringWriter reports UTF-16, so the XML declaration in the returned string
                    // names utf-16 even if the text is later saved in another encoding. A null
                    // object returns an empty string.
                    XmlSerializer serializer = new XmlSerializer(objectToSerialize.GetType(), extraTypes);
                    serializer.Serialize(writer, objectToSerialize);
                    xml = writer.ToString();
                }
            }
            return xml;
        }

        public static T DeSerializeFromFile<T>(string path, params Type[] extraTypes)
        {
            T reponse = default(T);
            string filePath = string.Empty;
            // When path does not exist, a file with the same name is looked for in this assembly's
            // folder instead; the directory part of path is dropped for that search.
            if (!File.Exists(path))
            {
                filePath = GetAssemblyDirectory(Path.GetFileName(path));
            }
            else
            {
                filePath = path;
            }

            // If neither location has the file, default(T) is returned without an error, so a null
            // result can simply mean a missing file.
            if (File.Exists(filePath))
            {
                using (Stream xmlStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    // XmlSerializer throws InvalidOperationException for XML that does not match
                    // T, and that exception reaches the caller.
                    XmlSerializer serializer = new XmlSerializer(typeof(T), extraTypes);
                    reponse = (T)serializer.Deserialize(xmlStream);
                }
            }
            return reponse;
        }

        public static T DeSerialize<T>(string xml, params Type[] extraTypes)
        {
            T reponse = default(T);
            // Empty or null XML returns default(T) without creating a serializer.
            if (!string.IsNullOrEmpty(xml))
            {
                using (StringReader reader = new StringReader(xml))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(T), extraTypes);
                    reponse = (T)serializer.Deserialize(reader);
                }
            }
            return reponse;
        }

        public static int GetPercent(long current, long total)
        {
            // A zero total returns 0 instead of dividing. The division is done in double and the
            // cast truncates toward zero: 25 of 200 is 12.5 and returns 12. Current values above
            // total give more than 100.
            if (total == 0)
            {
                return 0;
            }
            double d1 = current;
            double d2 = total;
            return (int)(d1 / d2 * 100);
        }

        public static bool ValueIsEmpty(object val)
        {
            // Treats each type's marker value as empty: null, DBNull, an empty string,
            // DateTime.MinValue, Guid.Empty and a NameGuidType with an empty GuidId. Numbers, 0
            // included, and whitespace-only strings are never empty.
            if (val == null || val == DBNull.Value)
            {
                return true;
            }
            if (val is string)
            {
                return string.IsNullOrEmpty((string)val);
            }
            if (val is DateTime)
            {
                return (DateTime)val == DateTime.MinValue;
            }
            if (val is Guid)
            {
                return (Guid)val == Guid.Empty;
            }
            if (val is NameGuidType)
            {
                return ((NameGuidType)val).GuidId == Guid.Empty;
            }
            return false;
        }

        public static void PreventRemotingDateConversion(ref System.Data.DataSet ds)
        {
            if (ds != null && ds.Tables.Count > 0)
            {
                DataTable dt = null;
                DataColumn dc = null;

                for (int t = 0; t < ds.Tables.Count; t++)
                {
                    dt = ds.Tables[t];
                    for (int c = 0; c < dt.Columns.Count; c++)
                    {
                        dc = dt.Columns[c];
                        if (dc.DataType == typeof(DateTime))
                        {
                            // In Unspecified mode, DateTime values are serialized without an
                            // offset, so they are not shifted to another time zone when the
                            // DataSet moves between machines. Switching from the default
                            // UnspecifiedLocal is always allowed; a column already in Local or Utc
                            // mode that has rows makes this assignment throw.
                            dc.DateTimeMode = DataSetDateTime.Unspecified;
                        }
                    }
                }
            }
        }

        public static string PrepareSqlString(string text)
        {
            string sqlString = String.Empty;
            if (!String.IsNullOrEmpty(text))
            {
                // Doubles single quotes and closing brackets, so O'Brien] becomes O''Brien]]. null
                // or empty input becomes an empty string. Callers add the surrounding quotes or
                // brackets themselves.
                sqlString = text.Replace("'", "''").Replace("]", "]]");
            }
            return sqlString;
        }

        public static string QuoteName(string text)
        {
            // Wraps the text in square brackets and doubles each closing bracket inside, so a]b
            // becomes [a]]b].
            return string.Format("[{0}]", text.Replace("]", "]]"));
        }

        public static string GetDueInString(DateTime utcDueTime)
        {
            int number = 0;
            string qualifier = string.Empty;
            // The span is now minus the due time, so a future due time gives a negative count
            // ("due in") and a past one a positive count ("overdue by"). A due time 3 hours ahead
            // yields -3 Hours, printed as "due in 3 hours".
            GetTimeSpanValue(DateTime.UtcNow - utcDueTime, out number, out qualifier);

            string direction = string.Empty;
            // A count of zero in the chosen unit reads as due now, so anything less than a minute
            // early or late counts as due now.
            if (number == 0)
            {
                return "due now";
            }
            else if (number < 0)
            {
                direction = "due in ";
            }
            else
            {
                direction = "overdue by ";
            }
            number = Math.Abs(number);
            // {0:N0} adds group separators for large counts, and ToLower turns the whole text,
            // qualifier included, to lower case.
            return string.Format("{2}{0:N0} {1}", number, qualifier, direction).ToLower();
        }

        public static string GetTimeSpanString(TimeSpan span)
        {
            int number = 0;
            string qualifier = string.Empty;
            GetTimeSpanValue(span, out number, out qualifier);
            // The sign is dropped, so past and future spans print alike: -2 hours prints "2
            // Hours".
            number = Math.Abs(number);
            return string.Format("{0:N0} {1}", number, qualifier);
        }

        public static void GetTimeSpanValue(TimeSpan span, out int number, out string qualifier)
        { 
            number = 0;
            qualifier = "Minute";
            // Only a whole number of weeks, with the Days component at least 7 and an exact
            // multiple of 7, is reported in weeks, so 14 days gives 2 Weeks and 10 days gives 10
            // Days. A negative span such as -14 days stays in days because -14 is less than 7.
            if (span.Days < 7 || span.Days % 7 != 0)
            {
                // A smaller unit is used only when the larger ones are zero, and the remaining
                // parts are ignored: 2 hours 50 minutes gives 2 Hours, and 1 day 23 hours gives 1
                // Day.
                if (span.Days == 0)
                {
                    if (span.Hours == 0)
                    {
                        number = span.Minutes;
                    }
                    else
                    {
                        number = span.Hours;
                        qualifier = "Hour";
                    }
                }
                else
                {
                    number = span.Days;
                    qualifier = "Day";
                }
            }
            else
            {
                number = span.Days / 7;
                qualifier = "Week";
            }
            // Pluralize
            if (number == 0 || number > 1 || number < -1)
            {
                // The qualifier is plural unless the count is exactly 1 or -1, so a zero span
                // gives "0 Minutes".
                qualifier += "s";
            }
        }

        //Generate unique ID with the ability to limit the size
        public static string GenerateId(int limitSize)
        {
            string retVal = string.Empty;

            // The 36-character GUID text minus its four dashes leaves 32 lower-case hex digits. A
            // limit from 1 to 31 keeps that many leading digits; 0, negative values and 32 or more
            // return all 32.
            retVal = Guid.NewGuid().ToString().Replace("-", string.Empty);
            if (limitSize > 0 && limitSize < retVal.Length)
            {
                retVal = retVal.Substring(0, limitSize);
            }

            return retVal;
        }

        

        public static string EncryptSHA1(string password)
        {
            string encryptedDataStr = String.Empty;

            // Computes a SHA-1 hash of the UTF-8 bytes and returns it as Base64, always 28
            // characters for non-empty input. The same input always gives the same output, and an
            // empty string returns empty.
            if (password.Length > 0)
            {
                System.Security.Cryptography.SHA1CryptoServiceProvider SHA1CSP = new System.Security.Cryptography.SHA1CryptoServiceProvider();

                byte[] EncryptedData = SHA1CSP.ComputeHash(System.Text.Encoding.UTF8.GetBytes(password));

                // Clear releases the provider's resources once the hash has been computed.
                SHA1CSP.Clear();

                encryptedDataStr = Convert.ToBase64String(EncryptedData);
            }

            return encryptedDataStr;
        }

        /// <summary>
        ///Increment with zero's before 
        /// </summary>
        /// <param name="numberToInc">number to increment</param>
        /// <returns></returns>
        public static string IncrementWithLeadingZeroes(string numberToInc)
        {
            if (String.IsNullOrEmpty(numberToInc))
            {
                return string.Empty;
            }

            int inc;
            // Parses the text as an int, adds one and pads with zeros back to the input's length:
            // "0099" gives "0100", while "999" gives "1000" because the result is never cut to the
            // original width. Text that is not a whole number returns empty.
            if (Int32.TryParse(numberToInc, out inc))
            {
                inc++;
                string incrementStr = inc.ToString();
                if (numberToInc.Length > incrementStr.Length)
                {
                    incrementStr = incrementStr.PadLeft(numberToInc.Length, '0');
                }
                return incrementStr;
            }
            return string.Empty;
        }

        /// <summary>
        ///Decrement with zero's before 
        /// </summary>
        /// <param name="numberToDec">number to decrement</param>
        /// <returns></returns>
        public static string DecrementWithLeadingZeroes(string numberToDec)
        {
            if (String.IsNullOrEmpty(numberToDec))
            {
                return string.Empty;
            }

            int dec;
            // Applies the same padding in the other direction: "0100" gives "0099" and "0" gives
            // "-1".
            if (Int32.TryParse(numberToDec, out dec))
            {
                dec--;
                string decrementStr = dec.ToString();
                if (numberToDec.Length > decrementStr.Length)
                {
                    decrementStr = decrementStr.PadLeft(numberToDec.Length, '0');
                }
                return decrementStr;
            }
            return string.Empty;
        }

        public static bool EnumHasSetting<T>(int settings, T settingToFind)
            where T : struct, IConvertible
        {
            // A single member uses all=false, which for one single-bit member is the same as
            // testing that bit.
            return EnumHasSettings<T>(settings, false, settingToFind);
        }

        public static bool EnumHasAnySetting<T>(int settings, params T[] settingsToFind)
            where T : struct, IConvertible
        {
            return EnumHasSettings<T>(settings, false, settingsToFind);
        }

        public static bool EnumHasAllSetting<T>(int settings, params T[] settingsToFind)
            where T : struct, IConvertible
        {
            return EnumHasSettings<T>(settings, true, settingsToFind);
        }

        private static bool EnumHasSettings<T>(int settings, bool all, params T[] settingsToFind)
            where T : struct, IConvertible
        {
            // Builds a mask by adding the numeric values of the members sought, so they need to be
            // distinct single bits; duplicates or composites add up instead of combining. With
            // settings 5 (bits 1 and 4) and members 1 and 2, the mask is 3 and the overlap is 1,
            // so the any test is true and the all test false.
            int valsToFind = 0;

            // A null or empty member list, or settings of 0 or below, return false without
            // building a mask.
            if (settingsToFind != null && settingsToFind.Length > 0 && settings > 0)
            {
                for (int i = 0; i < settingsToFind.Length; i++)
                {
                    valsToFind += Convert.ToInt32(settingsToFind[i]);
                }
                var res = valsToFind & settings;
                if (all)
                {
                    return res == valsToFind;
                }
                else
                {
                    return res > 0;
                }
            }
            return false;
        }

        public static bool CollectionIsNullOrEmpty<T>(ICollection<T> collection)
        {
            // A Count below 1 counts as empty. Arrays qualify because they implement
            // ICollection<T>, which FieldIdsToReportingField relies on.
            return collection == null || collection.Count <= 0;
        }

        /// <summary>
        /// Formats the given phone number (numbers only, no formatting)
        /// so that it matches the format passed in (example '###-####')
        /// </summary>
        /// <param name="cleanNumber">The phone number with no formatting and only numbers</param>
        /// <param name="phoneFormat">The format that the phone number should take (0's and #'s only)</param>
        /// <returns>The formatted phone number</returns>
        public static string FormatPhoneNumber(string cleanNumber, string phoneFormat)
        {
            // A null or empty value in either argument returns cleanNumber unchanged.
            if (string.IsNullOrEmpty(cleanNumber) || string.IsNullOrEmpty(phoneFormat))
                return cleanNumber;

            StringBuilder retVal = new StringBuilder();

            int numberIndex = 0;
            // Only '#' consumes a digit; every other format character, '0' included, is copied
            // as-is. "5551234" with "###-####" gives "555-1234".
            for (int i = 0; i < phoneFormat.Length; i++)
            {
                char nextChar = phoneFormat[i];
                if (nextChar == '#')
                {
                    retVal.Append(cleanNumber[numberIndex]);
                    numberIndex++;
                    // The loop stops at the placeholder that used the last digit, so literals
                    // after it are dropped: "555" with "###-####" gives "555".
                    if (numberIndex >= cleanNumber.Length)
                        break;
                }
                else
                {
                    retVal.Append(nextChar);
                }
            }

            // Digits left over after the format is exhausted are appended unformatted, so
            // "55512345" with "###-####" gives "555-12345".
            for (int i = numberIndex; i < cleanNumber.Length; i++)
            {
                retVal.Append(cleanNumber[i]);
            }

            return retVal.ToString();
        }

        public static string CleanPhoneNumber(string phoneNumber)
        {
            if (String.IsNullOrEmpty(phoneNumber))
            {
                return String.Empty;
            }
            else
            {
                // Removes everything except ASCII letters and digits, so "(555) 123-4567 x9"
                // becomes "5551234567x9"; extension letters stay.
                return _phoneCleaner.Replace(phoneNumber, "");
            }
        }

        public static void WriteToDebugLog(string msg, string filePath = @"C:\users\public\CbDebugLog.txt")
        {
            // File.AppendText creates the file if it is missing and appends otherwise. Each call
            // writes one block between dashed lines, stamped with the local time in round-trip
            // ("o") form. The folder must already exist, and I/O errors reach the caller.
            using (StreamWriter w = File.AppendText(filePath))
            {
                w.WriteLine("-------------------------------");
                w.WriteLine("Log Entry : {0}", DateTime.Now.ToString("o"));
                w.WriteLine("{0}", msg);
                w.WriteLine("-------------------------------");
            }
        }

        public static string CleanCompanyName(string company)
        {
            if (!string.IsNullOrEmpty(company))
            {
                // First replaces each parenthesized part, together with the spaces around it, by
                // one space, so "Acme (East) LLC" becomes "Acme LLC".
                var regex = @"\s*\([^)]*\)\s*";
                company = Regex.Replace(company, regex, " ");

                // Then removes a legal suffix together with an optional leading comma and spaces,
                // ignoring case: "Acme Widgets, Inc." becomes "Acme Widgets". The result is not
                // trimmed, so a parenthesized part at the end leaves a trailing space.
                regex = @"\,?\s*(inc|llc|lp|llp|incorporated)\b\.?";
                company = Regex.Replace(company, regex, "", RegexOptions.IgnoreCase);
            }
            return company;
        }

        /// <summary>
        /// Converts the ARGB as a integer to a hex string.  This method mimics
        /// how Axiom transforms the color as hex;  the color is *not* converted to RGB
        /// and does not include the alpha.  So converting the hex back will not be exactly
        /// the same.
        /// </summary>
        /// <param name="argb">The ARGB value to convert.</param>
        /// <returns>The converted color in the format RRGGBB.</returns>
        public static string ArgbToHex(object argb, bool includePound)
        {
            bool valid = false;
            // Accepts anything ParseInteger accepts, such as an int or numeric text. Invalid input
            // returns null, and so does 0, through the int overload.
            int colorCode = ParseInteger(argb, ref valid);
            if (valid)
            {
                return ArgbToHex(colorCode, includePound);
            }
            return null;
        }

        public static string ArgbToHex(int argb, bool includePound)
        {
            // Zero, which is fully transparent black, returns null. Opaque black, 0xFF000000, is
            // nonzero and gives "000000".
            if (argb == 0)
            {
                return null;
            }
            StringBuilder hexBuilder = new StringBuilder();
            if (includePound)
            {
                hexBuilder.Append("#");
            }
            // The alpha byte is never written; shifts and masks pick out red, green and blue.
            // 0xFF0000FF (-16776961 as an int) gives 00, 00 and FF, so "0000FF". The sign of a
            // negative value does no harm because each byte is masked with 0xFF.
            int rByte = (argb >> 16) & 0xFF;
            hexBuilder.Append(rByte.ToString("X2"));

            int gByte = (argb >> 8) & 0xFF;
            hexBuilder.Append(gByte.ToString("X2"));

            int bByte = argb & 0xFF;
            hexBuilder.Append(bByte.ToString("X2"));

            return hexBuilder.ToString();
        }

        public static int HexToArgb(string hexColor)
        {
            if (string.IsNullOrEmpty(hexColor))
            {
                return 0;
            }
            try
            {
                // A # is added when the text has none anywhere, so ColorTranslator.FromHtml reads
                // it as hex. "FF0000" becomes opaque red, whose ToArgb is -65536, and
                // ArgbToHex(-65536) gives "FF0000" back. Any parse error returns 0, the same value
                // used for empty input.
                if (!hexColor.Contains("#"))
                {
                    hexColor = "#" + hexColor;
                }

                var converted = System.Drawing.ColorTranslator.FromHtml(hexColor);
                return converted.ToArgb();
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static DataSet XmlToDataSet(string xmlDocumentText)
        {
            DataSet ds = null;
            // Empty or null text returns null rather than an empty DataSet. ReadXml uses any
            // inline schema and otherwise infers tables and columns, and inferred columns are
            // typed as strings.
            if (!string.IsNullOrEmpty(xmlDocumentText))
            {
                using (StringReader sr = new StringReader(xmlDocumentText))
                {
                    ds = new DataSet();
                    ds.ReadXml(sr);
                }
            }
            return ds;
        }

        public static string DataSetToXmlWithSchema(DataSet dsSource)
        {
            StringBuilder stringBuilder = new StringBuilder();
            // Writes the inline schema along with the data, so XmlToDataSet can rebuild the column
            // types. A null DataSet or one with no tables yields an empty string.
            if (dsSource != null && dsSource.Tables.Count > 0)
            {
                using (StringWriter writer = new StringWriter(stringBuilder))
                {
                    dsSource.WriteXml(writer, XmlWriteMode.WriteSchema);
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Retrieves the custom date range using the last n days/weeks/months/quarters/years
        /// based on the logic and direction provided
        /// </summary>
        /// <param name="direction">The custom range direction (past or next)</param>
        /// <param name="includeToday">Should we include today in the date range?</param>
        /// <param name="amount">How many days/weeks/months/quarters/years (Default = 0).  If
        /// zero is passed we assume the client wants to be This month/This qtr./etc.</param>
        /// <param name="unit">The units for the amount above (days/weeks/months/quarters/years)</param>
        /// <param name="firstDayOfWeek">The first day of the work week</param>
        /// <param name="startDate">The start date in the date range</param>
        /// <param name="endDate">The end date in the the date range</param>
        public static void GetCustomDateRange(DateRangeAdvPeriod direction, bool includeToday, int amount,
                                              DateUnits unit, DayOfWeek firstDayOfWeek,
                                              out DateTime? startDate, out DateTime? endDate)
        {
            startDate = null;
            endDate = null;
            // gotoDate is the far end counted in units: Past goes back amount units from the start
            // of the current unit, and Next goes forward amount + 1 because the current unit
            // itself spans one unit.
            int gotoDate = 0;
            if (direction == DateRangeAdvPeriod.Past)
            {
                gotoDate = (amount * -1);
            }
            else
            {
                gotoDate = (amount + 1);
            }
            // todayOffset moves the near end by one unit. Including today in a Past range pushes
            // the end past the current unit, and excluding today from a Next range starts the
            // range at the next unit.
            int todayOffset = 0;
            if (includeToday && direction == DateRangeAdvPeriod.Past)
            {
                todayOffset = 1;
            }
            else if (!includeToday && direction == DateRangeAdvPeriod.Next)
            {
                todayOffset = 1;
            }

            DateTime? gotoDateTime = null;
            DateTime? todayDateTime = null;

            DateTime now;
            try
            {
                now = DateTime.Now;
                // Each unit anchors at the start of the current minute, hour, day, week, month,
                // quarter or year, and both ends are offset from that anchor. With Days and today
                // T: Past 3 without today gives T-3 to T, and with today T-3 to T+1. Next 0 with
                // today gives T to T+1, and Next 1 without today gives T+1 to T+2. The end is an
                // exclusive bound; an unlisted unit such as None leaves both ends null.
                switch (unit)
                {
                    case DateUnits.Minutes:
                        todayDateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, 0);
                        gotoDateTime = SafeAddMinutes(todayDateTime.Value, gotoDate);
                        todayDateTime = SafeAddMinutes(todayDateTime.Value, todayOffset);
                        break;

                    case DateUnits.Hours:
                        todayDateTime = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0);
                        gotoDateTime = SafeAddHours(todayDateTime.Value, gotoDate);
                        todayDateTime = SafeAddHours(todayDateTime.Value, todayOffset);
                        break;
                    case DateUnits.Days:
                        todayDateTime = now.Date;
                        gotoDateTime = SafeAddDays(todayDateTime.Value, gotoDate);
                        todayDateTime = SafeAddDays(todayDateTime.Value, todayOffset);
                        break;

                    case DateUnits.Weeks:
                        // Weeks anchor on the configured first weekday at midnight and move in
                        // steps of 7 days.
                        todayDateTime = WeekFirstDay(now, firstDayOfWeek);
                        gotoDateTime = SafeAddDays(todayDateTime.Value, gotoDate * 7);
                        todayDateTime = SafeAddDays(todayDateTime.Value, todayOffset * 7);
                        break;

                    case DateUnits.Months:
                        todayDateTime = new DateTime(now.Year, now.Month, 1);
                        gotoDateTime = SafeAddMonths(todayDateTime.Value, gotoDate);
                        todayDateTime = SafeAddMonths(todayDateTime.Value, todayOffset);
                        break;

                    case DateUnits.Quarters:
                        // Quarters anchor on the first day of the current quarter and move in
                        // steps of 3 months.
                        todayDateTime = QuarterFirstDay(now);
                        gotoDateTime = SafeAddMonths(todayDateTime.Value, gotoDate * 3);
                        todayDateTime = SafeAddMonths(todayDateTime.Value, todayOffset * 3);
                        break;

                    case DateUnits.Years:
                        todayDateTime = new DateTime(now.Year, 1, 1);
                        gotoDateTime = SafeAddYears(todayDateTime.Value, gotoDate);
                        todayDateTime = SafeAddYears(todayDateTime.Value, todayOffset);
                        break;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // A range error clears only the far end, leaving that side of the range open.
                gotoDateTime = null;
            }

            // Past ranges run from the far end up to the anchor side; Next ranges run from the
            // anchor side out to the far end.
            if (direction == DateRangeAdvPeriod.Past)
            {
                startDate = gotoDateTime;

                endDate = todayDateTime;
            }
            else
            {
                startDate = todayDateTime;

                endDate = gotoDateTime;
            }


            // startDate is always greater than endDate in these entries.
            // This is confusing for clients so if we detect we have generated
            // and invalid date range set the startDate and endDate to MinValue -
            // A DateTime wildcard is invalid so we wont get results.
            if (endDate < startDate)
            {
                // Comparing against a null end yields false, so an open side never triggers this
                // reset.
                startDate = endDate = DateTime.MinValue;
            }
        }


        //First Day of Week, given what you want as the firstDayOfWeek
        public static DateTime WeekFirstDay(DateTime sourceDate, DayOfWeek firstDayOfWeek)
        {
            // Counts days back to the chosen first weekday, wrapping with + 7 and % 7. A Wednesday
            // with Monday first gives (3 - 1 + 7) % 7 = 2 days back, and a Sunday gives (0 - 1 +
            // 7) % 7 = 6, back to the previous Monday. The result is that day at midnight.
            var minus = ((int)sourceDate.DayOfWeek - (int)firstDayOfWeek + 7) % 7;
            DateTime tempDate = SafeAddDays(sourceDate, -minus);
            tempDate = new DateTime(tempDate.Year, tempDate.Month, tempDate.Day, 0, 0, 0, 0);
            return tempDate;
        }

        //First day of quarter
        public static DateTime QuarterFirstDay(DateTime sourceDate)
        {
            // The quarter runs from 1 to 4: (month - 1) / 3 + 1, so August (8) gives 3.
            int quarter = ((sourceDate.Month - 1) / 3) + 1;
            // quarter * 2 + (quarter - 2) equals 3 * quarter - 2, the first month of each quarter:
            // 2 gives 4, 3 gives 7 and 4 gives 10. Quarter 1 is handled separately, and the
            // formula would also give 1 for it.
            int month = quarter == 1 ? 1 : quarter * 2 + (quarter - 2);
            return new DateTime(sourceDate.Year, month, 1);
        }

        public static SqlDayOfWeek GetSqlDayOfWeek(DayOfWeek dotNetDayOfWeek)
        {
            // Maps each DayOfWeek by name rather than by number; only a value cast from outside
            // the enum's range reaches the default and throws.
            switch (dotNetDayOfWeek)
            {
                case DayOfWeek.Monday:
                    return SqlDayOfWeek.Monday;
                case DayOfWeek.Tuesday:
                    return SqlDayOfWeek.Tuesday;
                case DayOfWeek.Wednesday:
                    return SqlDayOfWeek.Wednesday;
                case DayOfWeek.Thursday:
                    return SqlDayOfWeek.Thursday;
                case DayOfWeek.Friday:
                    return SqlDayOfWeek.Friday;
                case DayOfWeek.Saturday:
                    return SqlDayOfWeek.Saturday;
                case DayOfWeek.Sunday:
                    return SqlDayOfWeek.Sunday;
                default:
                    throw new Exception("Unable to determine the SQL day of week");
            }
        }

        public static void GetDateRange(DateRange dateRange, DayOfWeek firstDayOfWeek,
                                        out DateTime? startDate, out DateTime? endDate)
        {
            startDate = null;
            endDate = null;
            // now is read once for the fixed presets below; the relative presets call
            // GetCustomDateRange, which reads the clock again.
            var now = DateTime.Now;
            switch (dateRange)
            {
                case DateRange.LastHour:
                    // Relative presets are GetCustomDateRange calls. Last uses Past with amount 1,
                    // excluding the current unit; This uses Next with amount 0, including it; Next
                    // uses Next with amount 1, excluding it. Each covers exactly one unit with an
                    // exclusive end.
                    GetCustomDateRange(DateRangeAdvPeriod.Past, false, 1, DateUnits.Hours,
                                       firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.ThisHour:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Hours,
                                      firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.NextHour:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, false, 1, DateUnits.Hours,
                                       firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.LastDay:
                    GetCustomDateRange(DateRangeAdvPeriod.Past, false, 1, DateUnits.Days,
                                       firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.ThisDay:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Days,
                                      firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.NextDay:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, false, 1, DateUnits.Days,
                                       firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.LastWeek:
                    GetCustomDateRange(DateRangeAdvPeriod.Past, false, 1, DateUnits.Weeks,
                                       firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.ThisWeek:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Weeks,
                                      firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.NextWeek:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, false, 1, DateUnits.Weeks,
                                       firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.LastMonth:
                    GetCustomDateRange(DateRangeAdvPeriod.Past, false, 1, DateUnits.Months,
                                       firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.ThisMonth:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Months,
                                      firstDayOfWeek, out startDate, out endDate);
                    break;
                case DateRange.ThisMonthToDate:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Months,
                                      firstDayOfWeek, out startDate, out endDate);
                    // To-date presets replace the exclusive end-of-unit bound with the current
                    // moment.
                    endDate = DateTime.Now;
                    break;

                case DateRange.NextMonth:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, false, 1, DateUnits.Months,
                                       firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.LastQuarter:
                    GetCustomDateRange(DateRangeAdvPeriod.Past, false, 1, DateUnits.Quarters,
                                       firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.ThisQuarter:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Quarters,
                                      firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.NextQuarter:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, false, 1, DateUnits.Quarters,
                                       firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.LastYear:
                    GetCustomDateRange(DateRangeAdvPeriod.Past, false, 1, DateUnits.Years,
                                       firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.ThisYear:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Years,
                                      firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.ThisYearToDate:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, true, 0, DateUnits.Years,
                                      firstDayOfWeek, out startDate, out endDate);
                    endDate = DateTime.Now;
                    break;

                case DateRange.LastYearToDate:
                    // Last year to date starts at the beginning of the previous year and ends at
                    // this same moment one year ago; the end computed by GetCustomDateRange is
                    // overwritten.
                    GetCustomDateRange(DateRangeAdvPeriod.Past, true, 1, DateUnits.Years,
                                      firstDayOfWeek, out startDate, out endDate);
                    endDate = DateTime.Now.AddYears(-1);
                    break;

                case DateRange.NextYear:
                    GetCustomDateRange(DateRangeAdvPeriod.Next, false, 1, DateUnits.Years,
                                       firstDayOfWeek, out startDate, out endDate);
                    break;

                case DateRange.All:
                    // All leaves both ends open. Past ends at today's midnight and TodayAndPast at
                    // tomorrow's; TodayAndFuture starts at today's midnight and Future at
                    // tomorrow's.
                    startDate = null;
                    endDate = null;
                    break;

                case DateRange.Past:
                    startDate = null;
                    endDate = now.Date;
                    break;
                case DateRange.TodayAndPast:
                    startDate = null;
                    endDate = SafeAddDays(now.Date, 1);
                    break;

                case DateRange.TodayAndFuture:
                    startDate = now.Date;
                    endDate = null;
                    break;
                case DateRange.Future:
                    startDate = SafeAddDays(now.Date, 1);
                    endDate = null;
                    break;

                case DateRange.FirstQuarter:
                    // First Quarter - Starts on January 1
                    startDate = new DateTime(now.Year, 1, 1);
                    // Each calendar quarter ends at its start plus 3 months plus 1 day, so the
                    // first quarter's end is the second day of April.
                    endDate = SafeAddDays(SafeAddMonths(startDate.Value, 3), 1);
                    break;

                case DateRange.SecondQuarter:
                    // Second Quarter - Starts on April 1
                    startDate = new DateTime(now.Year, 4, 1);
                    endDate = SafeAddDays(SafeAddMonths(startDate.Value, 3), 1);
                    break;

                case DateRange.ThirdQuarter:
                    // Third Quarter - Starts on July 1
                    startDate = new DateTime(now.Year, 7, 1);
                    endDate = SafeAddDays(SafeAddMonths(startDate.Value, 3), 1);
                    break;

                case DateRange.FourthQuarter:
                    // Fourth Quarter - Starts on October 1
                    startDate = new DateTime(now.Year, 10, 1);
                    endDate = SafeAddDays(SafeAddMonths(startDate.Value, 3), 1);
                    break;
                // Other values, such as Invalid, Custom, Wildcard and DateRange, leave both ends
                // null.
                default:
                    break;
            }
        }

        /// <summary>
        /// Retrieves the display text for the given date range.
        /// </summary>
        /// <param name="dateRange">The date range to inspect.</param>
        /// <returns>The display text of the date range, or an empty string if it is unknown.</returns>
        public static string GetDateRangeText(DateRange dateRange)
        {
            // Each value has a fixed display label; LastDay and NextDay read as Yesterday and
            // Tomorrow, and any value not listed returns an empty string.
            switch (dateRange)
            {
                case DateRange.Invalid:
                    return "None";
                case DateRange.ThisHour:
                    return "This Hour";
                case DateRange.ThisDay:
                    return "Today";

                case DateRange.ThisWeek:
                    return "This Week";

                case DateRange.ThisMonth:
                    return "This Month";

                case DateRange.ThisMonthToDate:
                    return "This Month to Date";

                case DateRange.ThisYear:
                    return "This Year";

                case DateRange.ThisYearToDate:
                    return "This Year to Date";

                case DateRange.LastYearToDate:
                    return "Last Year to Date";

                case DateRange.LastHour:
                    return "Last Hour";

                case DateRange.LastDay:
                    return "Yesterday";

                case DateRange.LastWeek:
                    return "Last Week";

                case DateRange.LastMonth:
                    return "Last Month";

                case DateRange.LastYear:
                    return "Last Year";

                case DateRange.LastQuarter:
                    return "Last Quarter";

                case DateRange.NextQuarter:
                    return "Next Quarter";

                case DateRange.ThisQuarter:
                    return "This Quarter";

                case DateRange.FirstQuarter:
                    return "First Quarter";

                case DateRange.SecondQuarter:
                    return "Second Quarter";

                case DateRange.ThirdQuarter:
                    return "Third Quarter";

                case DateRange.FourthQuarter:
                    return "Fourth Quarter";

                case DateRange.DateRange:
                    return "Date Range";

                case DateRange.All:
                    return "All Dates";

                case DateRange.Wildcard:
                    return "Wildcard";

                case DateRange.NextHour:
                    return "Next Hour";

                case DateRange.NextDay:
                    return "Tomorrow";

                case DateRange.NextWeek:
                    return "Next Week";

                case DateRange.NextMonth:
                    return "Next Month";

                case DateRange.NextYear:
                    return "Next Year";

                case DateRange.Past:
                    return "Past";

                case DateRange.Future:
                    return "Future";
                case DateRange.TodayAndFuture:
                    return "Today and Future";
                case DateRange.TodayAndPast:
                    return "Today and Past";
                case DateRange.Custom:
                    return "Custom";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the custom date range text based on the parameters provided
        /// </summary>
        /// <param name="direction">The custom range direction (past or next)</param>
        /// <param name="includeToday">Should we include today in the date range?</param>
        /// <param name="amount">How many days/weeks/months/quarters/years (Default = 0).  If
        /// zero is passed we assume the client wants to be This month/This qtr./etc.</param>
        /// <param name="unit">The units for the amount above (days/weeks/months/quarters/years)</param>
        /// <returns>The custom date range text, in the format {period} {amount} {unit}[*], where * signals to include today.</returns>
        public static string GetCustomDateRangeText(DateRangeAdvPeriod direction, bool includeToday, int amount,
                                                    DateUnits unit)
        {
            // An Invalid direction or unit None returns empty before anything else is checked.
            if (direction == DateRangeAdvPeriod.Invalid || unit == DateUnits.None)
                return string.Empty;

            // Amount 0 uses the preset label for the current unit, such as "Today" or "This Week".
            // Minutes has no such label and falls through to the generic text.
            if (amount == 0)
            {
                switch (unit)
                {
                    case DateUnits.Minutes:
                        break;
                    case DateUnits.Hours:
                        return GetDateRangeText(DateRange.ThisHour);

                    case DateUnits.Days:
                        return GetDateRangeText(DateRange.ThisDay);

                    case DateUnits.Weeks:
                        return GetDateRangeText(DateRange.ThisWeek);

                    case DateUnits.Months:
                        return GetDateRangeText(DateRange.ThisMonth);

                    case DateUnits.Quarters:
                        return GetDateRangeText(DateRange.ThisQuarter);

                    case DateUnits.Years:
                        return GetDateRangeText(DateRange.ThisYear);
                }
            }

            // The unit's enum name is used as text and made singular for amount 1 by dropping its
            // last character, which depends on the names ending in s: Days becomes Day.
            var val = unit.ToString();
            if (amount == 1)
            {
                val = val.Remove(val.Length - 1); // "day" not "days"
            }

            var todayFormat = string.Empty;
            if (includeToday)
            {
                todayFormat = "*";
            }

            // The result is the direction name, the amount with group separators, the unit and an
            // asterisk when today is included: Past, true, 3, Days gives "Past 3 Days*".
            return string.Format("{0} {1:N0} {2}{3}", direction, amount, val, todayFormat);
        }

        public static string GetCustomDateRangeText(CustomDateDirection direction, int amount,
                                                    DateUnits unit)
        {
            string description = string.Empty;

            // An Invalid direction or unit None returns empty at once.
            if (direction == CustomDateDirection.Invalid || unit == DateUnits.None)
                return string.Empty;

            if (amount == 0)
            {
                switch (unit)
                {
                    case DateUnits.Minutes:
                        break;
                    case DateUnits.Hours:
                        description = GetDateRangeText(DateRange.ThisHour);
                        break;
                    case DateUnits.Days:
                        description = GetDateRangeText(DateRange.ThisDay);
                        break;
                    case DateUnits.Weeks:
                        description = GetDateRangeText(DateRange.ThisWeek);
                        break;
                    case DateUnits.Months:
                        description = GetDateRangeText(DateRange.ThisMonth);
                        break;
                    case DateUnits.Quarters:
                        description = GetDateRangeText(DateRange.ThisQuarter);
                        break;
                    case DateUnits.Years:
                        description = GetDateRangeText(DateRange.ThisYear);
                        break;
                }
            }

            // Amount 0 with a labelled unit keeps that label; every other case, Minutes with 0
            // included, builds the generic text.
            if (String.IsNullOrEmpty(description))
            {
                var val = unit.ToString();
                if (amount == 1)
                {
                    val = val.Remove(val.Length - 1); // "day" not "days"
                }

                var todayFormat = string.Empty;
                // The asterisk marks the two AndToday directions.
                if (direction == CustomDateDirection.NextAndToday || direction == CustomDateDirection.LastAndToday)
                {
                    todayFormat = "*";
                }

                // Last and LastAndToday read as Past; every other direction, Next and NextAndToday
                // included, reads as Next. LastAndToday, 2, Weeks gives "Past 2 Weeks*". Here the
                // amount is printed without group separators.
                if (direction == CustomDateDirection.Last || direction == CustomDateDirection.LastAndToday)
                {
                    description = string.Format("Past {0} {1}{2}", amount, val, todayFormat);
                }
                else
                {
                    description = string.Format("Next {0} {1}{2}", amount, val, todayFormat);
                }
            }

            return description;
        }

        /// <summary>
        /// Gets the custom date range based on the parameters provided
        /// </summary>
        /// <param name="direction">The custom range direction (past or next)</param>
        /// <param name="amount">How many days/weeks/months/quarters/years</param>
        /// <param name="unit">The units for the amount above (days/weeks/months/quarters/years)</param>
        /// <param name="firstDayOfWeek">The first day of the work week</param>
        /// <param name="startDate">The start date of the range</param>
        /// <param name="endDate">The end date of the range</param>
        /// <returns></returns>
        public static void GetCustomDateRange(CustomDateDirection direction, int amount,
                                              DateUnits unit, DayOfWeek firstDayOfWeek,
                                              out DateTime? startDate, out DateTime? endDate)
        {
            // Both ends start at MinValue, so a unit with no case below, such as Minutes or None,
            // returns MinValue for both.
            startDate = DateTime.MinValue;
            endDate = DateTime.MinValue;

            // Only the three named directions change these flags; Next and any other value keep
            // toFuture true and includeToday false.
            bool includeToday = false;
            bool toFuture = true;
            try
            {
                switch (direction)
                {
                    case CustomDateDirection.Last:
                        toFuture = false;
                        break;

                    case CustomDateDirection.LastAndToday:
                        includeToday = true;
                        toFuture = false;
                        break;

                    case CustomDateDirection.NextAndToday:
                        includeToday = true;
                        break;
                }

                var now = DateTime.Now;
                switch (unit)
                {
                    case DateUnits.Hours:
                        // Every unit follows one pattern around the anchor A, the start of the
                        // current unit. Next without today starts and ends at A+1, and every other
                        // direction ends at A+1. Future directions then push the end out by amount
                        // units, and past directions pull the start back by amount units.
                        endDate = startDate = new DateTime(now.Year, now.Month, now.Day, now.Hour, 0, 0);
                        if (!includeToday && toFuture)
                        {
                            startDate = SafeAddHours(startDate.Value, 1);
                            endDate = startDate;
                        }
                        else if ((!toFuture) || includeToday)
                        {
                            // Both past directions take this branch, so their range reaches the
                            // end of the current unit. With Days and today T: Last 2 gives T-2 to
                            // T+1, Next 2 gives T+1 to T+3, and NextAndToday 2 gives T to T+3,
                            // before the final one-second step back.
                            endDate = SafeAddHours(endDate.Value, 1);
                        }
                        if (toFuture)
                        {
                            endDate = SafeAddHours(endDate.Value, amount);
                        }
                        else
                        {
                            startDate = SafeAddHours(startDate.Value, -amount);
                        }
                        break;

                    case DateUnits.Days:
                        endDate = startDate = now.Date;
                        if (!includeToday && toFuture)
                        {
                            startDate = SafeAddDays(startDate.Value, 1);
                            endDate = startDate;
                        }
                        else if ((!toFuture) || includeToday)
                        {
                            endDate = SafeAddDays(endDate.Value, 1);
                        }
                        if (toFuture)
                        {
                            endDate = SafeAddDays(endDate.Value, amount);
                        }
                        else
                        {
                            startDate = SafeAddDays(startDate.Value, -amount);
                        }
                        break;

                    case DateUnits.Weeks:
                        // Weeks anchor on WeekFirstDay and step 7 days per unit.
                        endDate = startDate = WeekFirstDay(now, firstDayOfWeek);
                        if (!includeToday && toFuture)
                        {
                            startDate = SafeAddDays(startDate.Value, 7);
                            endDate = startDate;
                        }
                        else if ((!toFuture) || includeToday)
                        {
                            endDate = SafeAddDays(endDate.Value, 7);
                        }
                        if (toFuture)
                        {
                            endDate = SafeAddDays(endDate.Value, amount * 7);
                        }
                        else
                        {
                            startDate = SafeAddDays(startDate.Value, -(amount * 7));
                        }
                        break;

                    case DateUnits.Months:
                        endDate = startDate = new DateTime(now.Year, now.Month, 1);
                        if (!includeToday && toFuture)
                        {
                            startDate = SafeAddMonths(startDate.Value, 1);
                            endDate = startDate;
                        }
                        else if ((!toFuture) || includeToday)
                        {
                            endDate = SafeAddMonths(endDate.Value, 1);
                        }
                        if (toFuture)
                        {
                            endDate = SafeAddMonths(endDate.Value, amount);
                        }
                        else
                        {
                            startDate = SafeAddMonths(startDate.Value, -amount);
                        }
                        break;

                    case DateUnits.Quarters:
                        // Quarters anchor on QuarterFirstDay and step 3 months per unit.
                        endDate = startDate = QuarterFirstDay(now);
                        if (!includeToday && toFuture)
                        {
                            startDate = SafeAddMonths(startDate.Value, 3);
                            endDate = startDate;
                        }
                        else if ((!toFuture) || includeToday)
                        {
                            endDate = SafeAddMonths(endDate.Value, 3);
                        }
                        if (toFuture)
                        {
                            endDate = SafeAddMonths(endDate.Value, amount * 3);
                        }
                        else
                        {
                            startDate = SafeAddMonths(startDate.Value, -(amount * 3));
                        }
                        break;

                    case DateUnits.Years:
                        endDate = startDate = new DateTime(now.Year, 1, 1);
                        if (!includeToday && toFuture)
                        {
                            startDate = SafeAddYears(startDate.Value, 1);
                            endDate = startDate;
                        }
                        else if ((!toFuture) || includeToday)
                        {
                            endDate = SafeAddYears(endDate.Value, 1);
                        }
                        if (toFuture)
                        {
                            endDate = SafeAddYears(endDate.Value, amount);
                        }
                        else
                        {
                            startDate = SafeAddYears(startDate.Value, -amount);
                        }
                        break;
                }
            }
            catch (ArgumentOutOfRangeException)
            {
                // A range error sets the far end to the extreme value on that side. Any other
                // exception is swallowed and leaves the ends as they were at that point.
                if (toFuture)
                {
                    endDate = DateTime.MaxValue;
                }
                else
                {
                    startDate = DateTime.MinValue;
                }
            }
            catch (Exception)
            {
            }

            // Stepping back one second turns the exclusive end into an inclusive one, so T+3
            // becomes 23:59:59 on day T+2. An end still at MinValue is left alone, so the unset
            // marker survives.
            if (endDate != DateTime.MinValue)
            {
                endDate = SafeAddSeconds(endDate.Value, -1);
            }

            // startDate is always greater than endDate in these entries.
            // This is confusing for clients so if we detect we have generated
            // and invalid date range set the startDate and endDate to MinValue -
            // A DateTime wildcard is invalid so we wont get results.
            if (endDate < startDate)
            {
                startDate = endDate = DateTime.MinValue;
            }
        }

        //Generate string to display user customizable ARC filter
        public static string GetWildcardText(int month, int day, int year)
        {
            System.Text.StringBuilder _message = new System.Text.StringBuilder(100);
            // The month name comes from formatting a date in that month with MMMM in the current
            // culture; 1900 only serves as a valid year. A month outside 1 to 12 makes the
            // DateTime constructor throw.
            if (month > 0)
            {
                _message.AppendFormat("{0:MMMM}", new DateTime(1900, month, 1));
            }
            if (day > 0)
            {
                // A day without a month reads "Day 15"; with month 3 it reads "March 15".
                if (month == 0)
                {
                    _message.Append("Day");
                }
                _message.AppendFormat(" {0}", day);
            }
            if (year > 0)
            {
                // A comma separates day and year, so (3, 15, Y) gives "March 15, Y" and (3, 0, Y)
                // gives "March Y"; parts that are zero are left out.
                if (day > 0)
                {
                    _message.Append(",");
                }
                _message.AppendFormat(" {0}", year);
            }
            return _message.ToString();
        }

        /// <summary>
        /// Retrieves the field ID formatted string for the specified object type and item type
        /// </summary>
        /// <param name="objectType">The object type of the field</param>
        /// <param name="itemType">The item type of the field</param>
        /// <returns>A field ID string that represents the object type and item type provided</returns>
        public static string GetFieldId(int objectType, int itemType)
        {
            // Joins object type and item type with a colon, so (2, 7) gives "2:7"; IsValidFieldId
            // and GetItemtypeFromFieldId read this shape back.
            return string.Format("{0}:{1}", objectType, itemType);
        }

        /// <summary>
        /// Check to see if an XXXXX:yyyyy string is a valid field ID
        /// </summary>
        /// <param name="fieldId">The string to check</param>
        /// <returns>True if the string is in XXXXX:yyyyy and both are integers and not zero, false otherwise</returns>
        public static bool IsValidFieldId(string fieldId)
        {
            bool ret = false;
            // Requires exactly one colon and two halves that ParseInteger reads as nonzero
            // integers. Negative numbers pass, while "2:x" fails because the unparsable half
            // becomes 0.
            if (!string.IsNullOrEmpty(fieldId) && fieldId.Contains(':'))
            {
                var parts = fieldId.Split(':');
                if (parts.Length == 2)
                {
                    var objectType = NorleNiaBase.ParseInteger(parts[0], 0);
                    var itemType = NorleNiaBase.ParseInteger(parts[1], 0);
                    if (objectType != 0 && itemType != 0)
                    {
                        ret = true;
                    }
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Retrieves the item type from the given field ID
        /// </summary>
        /// <param name="fieldId">The field ID in XXXXX:yyyyy format</param>
        /// <returns>The item type of the field ID, or -1 if it cannot be determined</returns>
        public static int GetItemtypeFromFieldId(string fieldId)
        {
            // For "2:7" this returns 7. A string without exactly one colon, or with an unparsable
            // second half, returns -1.
            var parts = fieldId.Split(':');
            if (parts.Length == 2)
            {
                return ParseInteger(parts[1], -1);
            }
            return -1;
        }

        /// <summary>
        /// Retrieves the field ID formatted string for the specified child object type, 
        /// child item type, parent object type and parent item type
        /// </summary>
        /// <param name="objectType">The object type of the parent field</param>
        /// <param name="itemType">The item type of the parent field</param>
        /// <param name="childObjectType">The object type of the child field</param>
        /// <param name="childItemType">The item type of the child field</param>
        /// <returns>A field ID string that represents the child and parent field combination provided</returns>
        public static string GetFieldId(int objectType, int itemType, int childObjectType, int childItemType)
        {
            // With a positive child object type and item type, the child pair comes first: (2, 7,
            // 5, 9) gives "5:9,2:7". Otherwise the plain "2:7" form is returned.
            if (childObjectType > 0 && childItemType > 0)
            {
                return string.Format("{0}:{1},{2}:{3}", childObjectType, childItemType, objectType, itemType);
            }
            else
            {
                return GetFieldId(objectType, itemType);
            }
        }

        /// <summary>
        /// Formats the field ID into the reporting field name
        /// </summary>
        /// <param name="fieldId">The field ID to convert</param>
        /// <returns>The field ID formatted into the reporting field string name format</returns>
        public static string FieldIdToReportingField(string fieldId)
        {
            if (string.IsNullOrEmpty(fieldId))
            {
                return string.Empty;
            }

            var retVal = new StringBuilder();
            // Splits the comma list into object:item pairs. Each part must contain a colon,
            // because both halves are indexed directly.
            var listOfFieldIds = fieldId.Split(',');

            int childParentObjectType = -1,
                objectType, 
                itemType,
                fieldIdIndex = 1;

            // Need to see if it is a child/parent field, first
            var fieldSet = listOfFieldIds[0].Split(':');
            objectType = ParseInteger(fieldSet[0], -1);
            itemType = ParseInteger(fieldSet[1], -1);
            // When the first pair's object type is JournalEntry, Timecard or Activity, its item
            // type is kept as childParentObjectType, and the second pair becomes the main field,
            // so later parsing starts one pair further on.
            if (objectType == (int)ObjectType.JournalEntry
                || objectType == (int)ObjectType.Timecard
                || objectType == (int)ObjectType.Activity)
            {
                childParentObjectType = itemType;

                fieldSet = listOfFieldIds[1].Split(':');
                objectType = ParseInteger(fieldSet[0], -1);
                itemType = ParseInteger(fieldSet[1], -1);
                fieldIdIndex++;
            }

            // The main field is laid out as "obj,item,parent" for a child field, otherwise as
            // "obj,-1,item". For "a:b,c:d", where a is none of those three types, the result
            // starts with "a,-1,b".
            if (childParentObjectType > 0)
            {
                retVal.AppendFormat("{0},{1},{2}", objectType, itemType, childParentObjectType);
            }
            else
            {
                retVal.AppendFormat("{0},-1,{1}", objectType, itemType);
            }

            // Combine the remaining fields, in reverse, to represent the link
            for (int i = listOfFieldIds.Length - 1; i >= fieldIdIndex; i--)
            {
                // Remaining pairs are appended from last to first, item type before object type,
                // so "a:b,c:d" gives "a,-1,b,d:c".
                fieldSet = listOfFieldIds[i].Split(':');
                objectType = ParseInteger(fieldSet[0], -1);
                itemType = ParseInteger(fieldSet[1], -1);
                retVal.AppendFormat(",{0}:{1}", itemType, objectType);
            }
            return retVal.ToString();
        }

        /// <summary>
        /// Formats the field IDs into the reporting field name
        /// </summary>
        /// <param name="fieldList">The field IDs to convert</param>
        /// <returns>The field IDs formatted into the reporting field string name format</returns>
        public static string FieldIdsToReportingField(string[] fieldList)
        {
            if (CollectionIsNullOrEmpty(fieldList))
            {
                return string.Empty;
            }

            var retVal = new StringBuilder();
            string reportField;
            // Each converted field is followed by a semicolon, the last one included, and fields
            // that convert to empty are skipped: two fields give "x;y;".
            for (int i = 0; i < fieldList.Length; i++)
            {
                reportField = FieldIdToReportingField(fieldList[i]);
                if (!string.IsNullOrEmpty(reportField))
                {
                    retVal.AppendFormat("{0};", reportField);
                }
            }
            return retVal.ToString();
        }

        /// <summary>
        /// Formats the field ID into the unique data column name
        /// </summary>
        /// <param name="fieldId">The field ID to convert</param>
        /// <returns>The field ID formatted into the unique data column name format</returns>
        public static string FieldIdToReportingColumn(string fieldId)
        {
            if (string.IsNullOrEmpty(fieldId))
            {
                return string.Empty;
            }

            var retVal = new StringBuilder();
            var listOfFieldIds = fieldId.Split(',');

            int childParentObjectType = -1,
                objectType,
                itemType,
                fieldIdIndex = 1;

            // Need to see if it is a child/parent field, first
            var fieldSet = listOfFieldIds[0].Split(':');
            objectType = ParseInteger(fieldSet[0], -1);
            itemType = ParseInteger(fieldSet[1], -1);
            if (objectType == (int)ObjectType.JournalEntry
                || objectType == (int)ObjectType.Timecard
                || objectType == (int)ObjectType.Activity)
            {
                childParentObjectType = itemType;

                fieldSet = listOfFieldIds[1].Split(':');
                objectType = ParseInteger(fieldSet[0], -1);
                itemType = ParseInteger(fieldSet[1], -1);
                fieldIdIndex++;
            }

            // Parses the same way as FieldIdToReportingField but builds a column name:
            // "f_obj_item", or "f_obj_item_parent" for a child field, then "_f_obj_item" for each
            // remaining pair from last to first, object type first. "a:b,c:d" gives "f_a_b_f_c_d".
            if (childParentObjectType > 0)
            {
                retVal.AppendFormat("f_{0}_{1}_{2}", objectType, itemType, childParentObjectType);
            }
            else
            {
                retVal.AppendFormat("f_{0}_{1}", objectType, itemType);
            }

            // Combine the remaining fields, in reverse, to represent the link
            for (int i = listOfFieldIds.Length - 1; i >= fieldIdIndex; i--)
            {
                fieldSet = listOfFieldIds[i].Split(':');
                objectType = ParseInteger(fieldSet[0], -1);
                itemType = ParseInteger(fieldSet[1], -1);
                retVal.AppendFormat("_f_{0}_{1}", objectType, itemType);
            }
            return retVal.ToString();
        }

        public static string TrimTabs(string strWithTabs)
        {
            if (string.IsNullOrEmpty(strWithTabs))
            {
                return string.Empty;
            }

            // Turns every tab into a space, then collapses double spaces repeatedly and trims:
            // "a\t\tb " becomes "a b".
            var trimmedString = strWithTabs.Replace("\t", " ");

            while (trimmedString.IndexOf("  ") > 0)
            {
                trimmedString = trimmedString.Replace("  ", " ");
            }

            return trimmedString.Trim();
        }

        public static TrustTransactionTypes GetTrustTransactionTypeEnum(string transactionTypeName)
        {
            TrustTransactionTypes transTypeEnum = TrustTransactionTypes.Invalid;
            // Each member is matched on its description, or on its name when it has none (through
            // GetEnumDescription), or on a fixed numeric string from "0" to "11". Comparison is
            // exact and case-sensitive, and no match gives Invalid.
            if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.Deposit) || transactionTypeName == "0")
            {
                transTypeEnum = TrustTransactionTypes.Deposit;
            }
            else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.Disburse) || transactionTypeName == "1")
            {
                transTypeEnum = TrustTransactionTypes.Disburse;
            }
            else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.Refund) || transactionTypeName == "2")
            {
                transTypeEnum = TrustTransactionTypes.Refund;
            }
            else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.Transfer) || transactionTypeName == "3")
            {
                transTypeEnum = TrustTransactionTypes.Transfer;
            }
            else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.ApplyToInvoice) || transactionTypeName == "4")
            {
                transTypeEnum = TrustTransactionTypes.ApplyToInvoice;
            }
            else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.PayToAccount) || transactionTypeName == "5")
            {
                transTypeEnum = TrustTransactionTypes.PayToAccount;
            }
            else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.ToAccountReversal) || transactionTypeName == "6")
            {
                transTypeEnum = TrustTransactionTypes.ToAccountReversal;
            }
            else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.ToInvoiceReversal) || transactionTypeName == "7")
            {
                transTypeEnum = TrustTransactionTypes.ToInvoiceReversal;
            }
            else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.DepositReversal) || transactionTypeName == "8")
            {
                transTypeEnum = TrustTransactionTypes.DepositReversal;
            }
            else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.DisburseReversal) || transactionTypeName == "9")
            {
                transTypeEnum = TrustTransactionTypes.DisburseReversal;
            }
            else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.RefundReversal) || transactionTypeName == "10")
            {
                transTypeEnum = TrustTransactionTypes.RefundReversal;
            }
            else if (transactionTypeName == GetEnumDescription(TrustTransactionTypes.TransferReversal) || transactionTypeName == "11")
            {
                transTypeEnum = TrustTransactionTypes.TransferReversal;
            }


            return transTypeEnum;
        }

        public static TrustTransactionTypes GetTrustTransactionTypeEnum(int transactionTypeInt)
        {
            // Maps by the members' own underlying values; any other number returns Invalid.
            switch (transactionTypeInt)
            {
                case (int)TrustTransactionTypes.Deposit:
                    return TrustTransactionTypes.Deposit;
                case (int)TrustTransactionTypes.ApplyToInvoice:
                    return TrustTransactionTypes.ApplyToInvoice;
                case (int)TrustTransactionTypes.Disburse:
                    return TrustTransactionTypes.Disburse;
                case (int)TrustTransactionTypes.Refund:
                    return TrustTransactionTypes.Refund;
                case (int)TrustTransactionTypes.Transfer:
                    return TrustTransactionTypes.Transfer;
                case (int)TrustTransactionTypes.PayToAccount:
                    return TrustTransactionTypes.PayToAccount;
                case (int)TrustTransactionTypes.ToAccountReversal:
                    return TrustTransactionTypes.ToAccountReversal;
                case (int)TrustTransactionTypes.ToInvoiceReversal:
                    return TrustTransactionTypes.ToInvoiceReversal;
                case (int)TrustTransactionTypes.DepositReversal:
                    return TrustTransactionTypes.DepositReversal;
                case (int)TrustTransactionTypes.DisburseReversal:
                    return TrustTransactionTypes.DisburseReversal;
                case (int)TrustTransactionTypes.RefundReversal:
                    return TrustTransactionTypes.RefundReversal;
                case (int)TrustTransactionTypes.TransferReversal:
                    return TrustTransactionTypes.TransferReversal;
                default:
                    return TrustTransactionTypes.Invalid;
            }
        }

        public static string GetContentType(string filePath)
        {
            string contentType = string.Empty;
            // Get the key for the file extension
            string extension = Path.GetExtension(filePath);
            // Reads the MIME type recorded for the extension under HKEY_CLASSES_ROOT in the
            // Windows registry, so the answer depends on what is installed on the machine.
            Microsoft.Win32.RegistryKey fileKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(extension);
            if (fileKey != null)
            {
                contentType = fileKey.GetValue("Content Type", string.Empty).ToString();
            }

            // A missing key or empty value falls back to the small built-in table.
            if (string.IsNullOrEmpty(contentType))
            {
                contentType = GetDefaultContentType(extension);
            }

            return contentType;
        }

        private static string GetDefaultContentType(string extension)
        {
            if (!string.IsNullOrEmpty(extension))
            {
                // The extension is lower-cased before matching. Unknown or missing extensions get
                // application/octet-stream, the generic binary type.
                switch (extension.ToLower())
                {
                    case ".pdf":
                        return "application/pdf";
                    case ".doc":
                        return "application/msword";
                    case ".docx":
                        return "application/vnd.openxmlformats-officedocument.wordprocessingml.document";
                    case ".xls":
                        return "application/vnd.ms-excel";
                    case ".xlsx":
                        return "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
                    case ".zip":
                        return "application/zip";
                    case ".msg":
                        return "application/msg";
                    case ".eml":
                        return "message/rfc822";
                    default:
                        return "application/octet-stream";
                }
            }
            return "application/octet-stream";
        }

        public static string UrlCombine(string url1, string url2)
        {
            // Either side empty returns the other untouched.
            if (string.IsNullOrEmpty(url1))
            {
                return url2;
            }
            if (string.IsNullOrEmpty(url2))
            {
                return url1;
            }

            // Trailing slashes or backslashes on the first part and leading ones on the second are
            // removed, and exactly one / joins them: "base/" and "/page" give "base/page".
            url1 = url1.TrimEnd(new char[] { '/', '\\' });
            url2 = url2.TrimStart(new char[] { '/', '\\' });

            return string.Format("{0}/{1}", url1, url2);
        }

        public static bool IsSuccessStatusCode(System.Net.HttpStatusCode statusCode)
        {
            // True for any status from 200 to 299 inclusive.
            return ((int)statusCode >= 200 && (int)statusCode <= 299);
        }

        public static string CurrencyDisplay(decimal value)
        {
            //Use accouting dispaly for negative currency
            if (value < 0)
            {
                // Negatives are formatted as a minus sign in front of the positive amount, so -5
                // in en-US reads "-$5.00" whatever negative pattern the culture defines.
                return string.Format("-{0:C}", -value);
            }
            return value.ToString("C");
        }

        // Makes sure each comma-separated string is no longer than the max length (8000 chars by default).
        // This method is used to help address the issue with passing too many comma-separated values
        public static ICollection<string> ConvertToCSVs<T>(IEnumerable<T> values, string separator = ",", int maxLength = 8000)
        {
            // A null sequence gives an empty list; each element is turned into text with ToString.
            if (values == null) return new List<string>();

            var output = new List<string>();
            var buffer = new StringBuilder();

            var query = (from v in values select v.ToString());

            foreach (var value in query)
            {
                // is this value too long on its own?
                if (value.Length > maxLength)
                {
                    // A single value longer than maxLength can never fit, so it aborts the whole
                    // call.
                    throw new Exception("Some values are longer than the max length");
                }

                // will the next item cause an overflow?
                if (buffer.Length + separator.Length + value.Length > maxLength)
                {
                    // The separator is counted before adding, so no chunk exceeds maxLength. With
                    // maxLength 7, "aaa", "bbb" and "ccc" give "aaa,bbb" (3 + 1 + 3 = 7) and then
                    // "ccc", because 7 + 1 + 3 = 11 is over the limit.
                    output.Add(buffer.ToString());
                    buffer.Clear();
                }

                // does this need a separator?
                if (buffer.Length > 0)
                {
                    buffer.Append(separator);
                }

                buffer.Append(value);
            }

            // add the any remaining buffer
            if (buffer.Length > 0)
            {
                // The last partial chunk is added after the loop.
                output.Add(buffer.ToString());
            }

            return output;
        }

        /// <summary>
        /// Determines the field type (text, numeric, label, selector, date, datetime, yes/no, 
        /// address, phone or email) based on the itemType, controlType and clientType provided
        /// </summary>
        /// <param name="itemType">The field item type</param>
        /// <param name="itemCtrlType">The field item control type</param>
        /// <param name="ctsType">The field client type</param>
        /// <param name="validation">The field client validation flags</param>
        /// <returns>The field type (text, numeric, label, selector, date, datetime, yes/no,
        /// address, phone or email)</returns>
        public static FieldType FieldTypeGet(int itemType, ItemCtrlType itemCtrlType, Type ctsType, int validation)
        {
            // Resolves in three stages that can return early: structural item types, then control
            // types, then the CLR type combined with validation flags.
            FieldType fType = FieldType.Invalid;

            switch (itemType)
            {
                // Layout items all become Label, whatever their control or data type.
                case (int)ItemType.Header:
                case (int)ItemType.StaticText:
                case (int)ItemType.HorizontalRule:
                case (int)ItemType.Spacer:
                case (int)ItemType.Panel:
                    fType = FieldType.Label;
                    return fType;

                case (int)ItemType.Selector:
                    fType = FieldType.Selector;
                    return fType;

                // Connexys URL
                case (int)ItemType.ConnexysURL:
                    fType = FieldType.URL;
                    return fType;

                case (int)ItemType.ScheduledUsers:
                    fType = FieldType.ScheduledUsers;
                    return fType;
            }

            switch (itemCtrlType)
            {
                case ItemCtrlType.Address:
                    return FieldType.Address;
                case ItemCtrlType.Lookup:
                    return FieldType.Lookup;
                case ItemCtrlType.Phone:
                    return FieldType.PhoneNumber;
                case ItemCtrlType.Email:
                    return FieldType.EmailAddress;
                // Memo is the one control type that does not return at once, but break skips the
                // default branch, so the result is still Memo.
                case ItemCtrlType.Memo:
                    fType = FieldType.Memo;
                    break;

                default:
                    // Negative validation counts as no flags. The lookup flag, or a Guid type,
                    // makes the field Text whatever else applies.
                    if (validation < 0)
                    {
                        validation = 0;
                    }
                    if ((validation & (int)ClientValidationType.FieldIsLookup) > 0 || ctsType == typeof(Guid))
                    {
                        fType = FieldType.Text;
                    }
                    else if (ctsType == typeof(string))
                    {
                        fType = FieldType.Text;
                    }
                    else if (ctsType == typeof(bool))
                    {
                        fType = FieldType.YesNo;
                    }
                    else if (ctsType == typeof(DateTime))
                    {
                        // DateTime fields become DateTime when the date-with-time flag is set,
                        // otherwise Date.
                        if ((validation & (int)ClientValidationType.FieldIsDateWithTime) > 0)
                        {
                            fType = FieldType.DateTime;
                        }
                        else
                        {
                            fType = FieldType.Date;
                        }
                    }
                    else if (SchemaItem.IsNumeric(ctsType))
                    {
                        // Numeric follows SchemaItem.IsNumeric; a type that matches none of these
                        // checks stays Invalid.
                        fType = FieldType.Numeric;
                    }
                    break;
            }

            return fType;
        }

        /// <summary>
        /// Formats the value passed in based on its field type 
        /// </summary>
        /// <param name="fieldType">The type of field to convert</param>
        /// <param name="value">The value to format</param>
        /// <param name="format">The optional format to use when formatting numerics and dates</param>
        /// <returns>The value in the format that the client can display</returns>
        public static string FormatFieldValue(FieldType fieldType, object value, string format = "")
        {
            // Starts from the plain ParseString text, which is returned for every other field type
            // and whenever the numeric or date parse fails.
            string formattedValue = ParseString(value);
            bool validConversion = false;
            switch (fieldType)
            {
                case FieldType.Numeric:
                    decimal valToUse = ParseDecimal(value, out validConversion);
                    if (validConversion)
                    {
                        if (!string.IsNullOrEmpty(format))
                        {
                            formattedValue = valToUse.ToString(format);
                        }
                        else
                        {
                            // The default numeric format N2 gives two decimals with group
                            // separators, so 1234.5 becomes "1,234.50" in en-US; format can be any
                            // .NET numeric format string.
                            formattedValue = valToUse.ToString("N2");
                        }
                    }
                    break;

                case FieldType.Date:
                case FieldType.DateTime:
                    DateTime dtVal = ParseDate(value, ref validConversion);
                    if (validConversion)
                    {
                        if (!string.IsNullOrEmpty(format))
                        {
                            formattedValue = dtVal.ToString(format);
                        }
                        else
                        {
                            // Without a format, DateTime fields use "g" (short date and short
                            // time) and Date fields use "d" (short date), both from the current
                            // culture.
                            if (fieldType == FieldType.DateTime)
                            {
                                formattedValue = dtVal.ToString("g");
                            }
                            else
                            {
                                formattedValue = dtVal.ToString("d");
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

            return formattedValue;
        }

        /// <summary>
        /// Retrieves a list of fields that should be skipped when
        /// displaying or processing against a user's form
        /// </summary>
        /// <returns>List of field IDs that should be skipped</returns>
        public static List<string> GetUserFieldIdsToSkip()
        {
            // Builds IDs in GetFieldId's object:item form, with a fixed object type of 1 and one
            // ObjectField member per entry. A new list is returned on each call, so callers may
            // modify it.
            return new List<string>() {string.Format("1:{0}",(int)ObjectField.Status),
                                       string.Format("1:{0}",(int)ObjectField.Class),
                                       string.Format("1:{0}", (int)ObjectField.Created),
                                       string.Format("1:{0}", (int)ObjectField.Modified),
                                       string.Format("1:{0}", (int)ObjectField.Owner),
                                       string.Format("1:{0}", (int)ObjectField.Creator),
                                       string.Format("1:{0}", (int)ObjectField.InactiveUserId),
                                       string.Format("1:{0}", (int)ObjectField.ManagerId),
                                       };
        }

        public static string GetCityStateZip(string city, string state, string zipcode)
        {
            // Joins the parts present as "City, ST ZIP". The comma appears only between city and
            // state, and the zip follows a space. Missing parts drop their separator, so state and
            // zip alone give "ST ZIP", and city and zip give "City ZIP".
            StringBuilder address = new StringBuilder();

            if (!string.IsNullOrEmpty(city))
            {
                address.Append(city);
            }

            if (!string.IsNullOrEmpty(state))
            {
                if (address.Length > 0)
                {
                    address.AppendFormat(", {0}", state);
                }
                else
                {
                    address.Append(state);
                }
            }

            if (!string.IsNullOrEmpty(zipcode))
            {
                if (address.Length > 0)
                {
                    address.AppendFormat(" {0}", zipcode);
                }
                else
                {
                    address.Append(zipcode);
                }
            }

            return address.ToString();
        }

        /// <summary>
        /// Determines if the given item type is an object link field.  Note:  If the function returns false
        /// that does not necessarily mean that the field is a user field.
        /// </summary>
        /// <param name="itemType">The item type of a field to check</param>
        /// <returns>True if the field is an object property, false otherwise</returns>
        public static bool IsObjectProperty(int itemType)
        {
            // The checks run in order, and the first match decides. Created and Modified are
            // properties; the inactive-user field and virtual fields are not; otherwise any item
            // type from 1 up to, but not including, ItemType.System is.
            var ret = false;
            if (itemType == (int)ItemType.Created
                || itemType == (int)ItemType.Modified)
            {
                // created / modified
                ret = true;
            }
            else if (itemType == (int?)ObjectField.InactiveUserId)
            {
                // if it's inactive, we're not returning any active data
                ret = false;
            }
            else if (NorleNiaBase.IsVirtualField(itemType))
            {
                // if this is a virtual field, it's not actually a member of the object 
                // (i.e. Contact."first_and_last_name")
                ret = false;
            }
            else if (itemType > 0 && itemType < (int)ItemType.System)
            {
                // each object type has fields from 1 - 25; any over are custom fields
                ret = true;
            }
           
            return ret;
        }

        /// <summary>
        /// Determines if the given item type is a flagged as virtual, which means it's calculated via a SQL view
        /// </summary>
        /// <param name="itemType">The item type of a field to check</param>
        /// <returns>True if the field is virtual, false otherwise</returns>
        public static bool IsVirtualField(int itemType)
        {
            // Once the cache holds a non-empty set, answers come straight from it.
            if (!CollectionIsNullOrEmpty(VirtualFields))
            {
                return VirtualFields.Contains(itemType);
            }

            // The first use scans every type in the assembly that defines CBTypeFields for its
            // subclasses and gathers their members that carry VirtualFieldAttribute.
            var cbTypeFieldsType = typeof(CBTypeFields);
            var fieldNames = cbTypeFieldsType.Assembly.DefinedTypes
                .Where(x => cbTypeFieldsType.IsAssignableFrom(x) && x != cbTypeFieldsType) // Get types defined in CbTypeFields
                .SelectMany(x => x.DeclaredMembers) // Get members defined in CbTypeFields
                .Where(x => x.GetCustomAttribute(typeof(VirtualFieldAttribute)) != null);  // Get the ones that have VirtualFieldAttribute
            
            // Put it in a hash set for quick lookup when checking if a field is virtual or not
            var virtualFields = new HashSet<int>();

            foreach (var fieldName in fieldNames)
            {
                // GetField(...).GetValue(null) reads a static field, so each marked member must be
                // a static field holding an int; its value, not its name, goes into the set.
                virtualFields.Add((int)fieldName.DeclaringType.GetField(fieldName.Name).GetValue(null));
            }
            
            // The set is cached only when it is non-empty, so if no virtual fields exist the scan
            // repeats on every call.
            if (!CollectionIsNullOrEmpty(virtualFields))
            {
                VirtualFields = virtualFields;
                return VirtualFields.Contains(itemType);
            }

            return false;
        }

        /// <summary>
        /// Converts an item type of a linked field to an object type of the linked field (i.e. converts the 
        /// linked option/merge group to a journal entry type, etc.)
        /// </summary>
        /// <param name="linkedFieldType">The item type of the linked field</param>
        /// <returns>The object type of the of the linked field</returns>
        public static int GetObjectTypeFromLinkedFieldType(int linkedFieldType)
        {
            // Groups the contact link, task link and journal entry link item types under their
            // object types; anything else returns 0.
            switch (linkedFieldType)
            {
                case (int)ItemType.ContactLink1:
                case (int)ItemType.ContactLink2:
                case (int)ItemType.ContactLink3:
                case (int)ItemType.ContactLink4:
                case (int)ItemType.ContactLink5:
                case (int)ItemType.ContactLink6:
                case (int)ItemType.ContactLink7:
                case (int)ItemType.ContactLinkOB:
                    return (int)ObjectType.Contact;

                case (int)ItemType.TaskLink1:
                case (int)ItemType.TaskLink2:
                case (int)ItemType.TaskLink3:
                case (int)ItemType.TaskLink4:
                case (int)ItemType.TaskLink5:
                case (int)ItemType.TaskLink6:
                    return (int)ObjectType.Task;

                case (int)ItemType.JournalEntryLink:
                    return (int)ObjectType.JournalEntry;

                default:
                    break;
            }
            return 0;
        }

        public static bool IsNumericType(object o)
        {
            // Decided by TypeCode, so boxed enums report their underlying integer code and count
            // as numeric, while Byte and SByte are not listed and return false.
            switch (System.Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                    return true;
                default:
                    return false;
            }
        }

        public static bool IsDateType(object o)
        {
            // Only DateTime qualifies; DateTimeOffset and TimeSpan have TypeCode.Object and return
            // false.
            switch (System.Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.DateTime:
                    return true;
                default:
                    return false;
            }
        }

        public static List<CBKeyValuePair> CBKeyValuePairsFromStringList(List<string> stringList)
        {
            if (!CollectionIsNullOrEmpty(stringList))
            {
                // Each string becomes both key and value. null or empty input gives a new empty
                // list, never null.
                return stringList.Select(x => new CBKeyValuePair()
                {
                    Key = x,
                    Value = x
                }).ToList();
            }
            return new List<CBKeyValuePair>();
        }

        public static int[] GetBooleanFieldsForObjectType(int objectType)
        {
            // Returns a new array from a fixed table that maps object types to item types; object
            // types not in the table get an empty array, never null.
            switch (objectType)
            {
                case 1:
                    return new int[] { 1011, 1013 };
                case 2:
                    return new int[] { 1221, 1237, 1238, 1290, 90000 };
                case 3:
                    return new int[] { 1003, 3638 };
                case 4:
                    return new int[] { 3638 };
                case 16:
                    return new int[] { 1626 };
                case 17:
                    return new int[] { 1411, 1415, 1416, 90007, 90000 };
                case 30:
                    return new int[] { 3099, 3009, 3067, 3078, 3085, 3087, 90000 };
                case 31:
                    return new int[] { 3103 };
                case 32:
                    return new int[] { 3203, 3255, 3256, 3257, 3271, 3272, 3094 };
                case 33:
                    return new int[] { 3304 };
                case 35:
                    return new int[] { 3541, 3542 };
                case 48:
                    return new int[] { 4836 };
                case 50:
                    return new int[] { 5004 };
                case 51:
                    return new int[] { 6112 };
                case 55:
                    return new int[] { 5502, 5513 };
                case 57:
                    return new int[] { 6112 };
                case 61:
                    return new int[] { 6112, 6108, 6111 };
                case 69:
                    return new int[] { 6907 };
                case 72:
                    return new int[] { 6112 };
                case 73:
                    return new int[] { 7308, 7310 };
                case 76:
                    return new int[] { 6112 };
                case 1001:
                    return new int[] { 1047, 1048, 1073, 1074 };
                default:
                    return new int[] { };
            }
        }

        public static string FormatBytes(long bytes)
        {
            string[] Suffix = { "B", "KB", "MB", "GB", "TB" };
            double dblBytes = bytes;
            int i = 0;
            // Divides by 1024 until the value drops below 1024 or the unit reaches TB: 1536 gives
            // "1.5 KB" and 1048576 gives "1 MB". "0.##" keeps at most two decimals and drops
            // trailing zeros. Negative counts stay in bytes.
            while (dblBytes >= 1024 && i < Suffix.Length - 1)
            {
                dblBytes /= 1024;
                i++;
            }
            return string.Format("{0:0.##} {1}", dblBytes, Suffix[i]);
        }

        public static string GetFilePathFromWebUrl(string webUrl, string fileName)
        {
            // The Uri must be absolute, or the constructor throws. LocalPath is the unescaped path
            // part, and every occurrence of fileName in it is removed: path /docs/a.pdf with a.pdf
            // gives /docs/.
            Uri uri = new Uri(webUrl);
            return uri.LocalPath.Replace(fileName, "");
        }

        public static DateTime SafeAddSeconds(DateTime dateTime, int interval)
        {
            DateTime retVal;

            // Clamps instead of throwing. A positive interval that would pass DateTime.MaxValue
            // returns MaxValue, and a zero or negative one that would fall below MinValue returns
            // MinValue. A value already at that boundary is returned unchanged.
            if (interval > 0)
            {
                try
                {
                    retVal = (dateTime == DateTime.MaxValue) ? dateTime : dateTime.AddSeconds(interval);
                }
                catch
                {
                    // Any exception, not only ArgumentOutOfRangeException, is mapped to the
                    // boundary value.
                    retVal = DateTime.MaxValue;
                }
            }
            else
            {
                try
                {
                    retVal = (dateTime == DateTime.MinValue) ? dateTime : dateTime.AddSeconds(interval);
                }
                catch
                {
                    retVal = DateTime.MinValue;
                }
            }

            return retVal;
        }

        public static DateTime SafeAddMinutes(DateTime dateTime, double interval)
        {
            DateTime retVal;

            // Clamps the same way as SafeAddSeconds; the interval is a double, so fractional
            // minutes can be passed.
            if (interval > 0)
            {
                try
                {
                    retVal = (dateTime == DateTime.MaxValue) ? dateTime : dateTime.AddMinutes(interval);
                }
                catch
                {
                    retVal = DateTime.MaxValue;
                }
            }
            else
            {
                try
                {
                    retVal = (dateTime == DateTime.MinValue) ? dateTime : dateTime.AddMinutes(interval);
                }
                catch
                {
                    retVal = DateTime.MinValue;
                }
            }

            return retVal;
        }

        public static DateTime SafeAddHours(DateTime dateTime, int interval)
        {
            DateTime retVal;

            // Clamps the same way as SafeAddSeconds; the hour-based range calculations use it.
            if (interval > 0)
            {
                try
                {
                    retVal = (dateTime == DateTime.MaxValue) ? dateTime : dateTime.AddHours(interval);
                }
                catch
                {
                    retVal = DateTime.MaxValue;
                }
            }
            else
            {
                try
                {
                    retVal = (dateTime == DateTime.MinValue) ? dateTime : dateTime.AddHours(interval);
                }
                catch
                {
                    retVal = DateTime.MinValue;
                }
            }

            return retVal;
        }

        public static DateTime SafeAddDays(DateTime dateTime, int interval)
        {
            DateTime retVal;

            // Clamps the same way as SafeAddSeconds; the week ranges call it with multiples of 7.
            if (interval > 0)
            {
                try
                {
                    retVal = (dateTime == DateTime.MaxValue) ? dateTime : dateTime.AddDays(interval);
                }
                catch
                {
                    retVal = DateTime.MaxValue;
                }
            }
            else
            {
                try
                {
                    retVal = (dateTime == DateTime.MinValue) ? dateTime : dateTime.AddDays(interval);
                }
                catch
                {
                    retVal = DateTime.MinValue;
                }
            }

            return retVal;
        }

        public static DateTime SafeAddMonths(DateTime dateTime, int interval)
        {
            DateTime retVal;

            // AddMonths keeps the day where it can and moves to the last day of a shorter month;
            // clamping works as in SafeAddSeconds.
            if (interval > 0)
            {
                try
                {
                    retVal = (dateTime == DateTime.MaxValue) ? dateTime : dateTime.AddMonths(interval);
                }
                catch
                {
                    retVal = DateTime.MaxValue;
                }
            }
            else
            {
                try
                {
                    retVal = (dateTime == DateTime.MinValue) ? dateTime : dateTime.AddMonths(interval);
                }
                catch
                {
                    retVal = DateTime.MinValue;
                }
            }

            return retVal;
        }

        public static DateTime SafeAddYears(DateTime dateTime, int interval)
        {
            DateTime retVal;

            // AddYears turns February 29 into February 28 when the target year is not a leap year;
            // clamping works as in SafeAddSeconds.
            if (interval > 0)
            {
                try
                {
                    retVal = (dateTime == DateTime.MaxValue) ? dateTime : dateTime.AddYears(interval);
                }
                catch
                {
                    retVal = DateTime.MaxValue;
                }
            }
            else
            {
                try
                {
                    retVal = (dateTime == DateTime.MinValue) ? dateTime : dateTime.AddYears(interval);
                }
                catch
                {
                    retVal = DateTime.MinValue;
                }
            }

            return retVal;
        }

        #endregion
    }
}
