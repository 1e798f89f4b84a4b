using MesaUtilities;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace Domain.GalreTec
{
    public class SettingsHelper
    {                
        /// <summary>
        /// Built once and reused, because constructing an XmlSerializer generates serialization
        /// code for the type each time.
        /// </summary>
        static XmlSerializer _cbSettingsSerializer = new XmlSerializer(typeof(Models.CBInfo));
        /// <summary>
        /// Never returns null: a missing or unreadable file yields a new CBInfo, and both cases
        /// pass through SetMissingDefaultSettings.
        /// </summary>
        public static Models.CBInfo loadCbSettings(String configFile, ICBRequestManager _requestManager)
        {            
            Models.CBInfo info = null;
            if (File.Exists(configFile))
            {
                Stream fs = new FileStream(configFile, FileMode.Open, FileAccess.Read);

                try
                {
                    // A malformed file throws here; the exception is swallowed and info stays
                    // null, so defaults take over below.
                    info = _cbSettingsSerializer.Deserialize(fs) as Models.CBInfo;
                }
                catch (Exception) { }
                finally
                {
                    fs.Close();
                }
            }

            if (info == null)
            {
                info = new Models.CBInfo();
            }
            info.SetMissingDefaultSettings();

            return info;
        }
        public static void renameXMLNode(XmlDocument doc, XmlNode oldRoot, String newname)
        {
            XmlNode newroot1 = doc.CreateElement(newname); //Create your new node.
            foreach (XmlNode LeftNode in oldRoot.ChildNodes)
            {
                newroot1.AppendChild(LeftNode.CloneNode(true));
            }
            // Read the parent before RemoveChild, which detaches oldRoot and leaves its ParentNode
            // null.
            XmlNode parentnode = oldRoot.ParentNode;
            // The renamed node is appended last under the parent, not put in oldRoot's place, and
            // oldRoot's attributes are not copied.
            parentnode.AppendChild(newroot1);
            parentnode.RemoveChild(oldRoot);
        }
        public static void serializeAppendObjToXmlNode(XmlNode parentNode, object obj)
        {
            using (XmlWriter xw = parentNode.CreateNavigator().AppendChild())
            {
                XmlSerializer serlzr = new XmlSerializer(obj.GetType());

                xw.WriteWhitespace("");
                serlzr.Serialize(xw, obj);
                xw.Close();
            } 
        }
        public static string getFormattedXmlNodeString(XmlNode node)
        {
            var mem = new MemoryStream();
            XmlTextWriter write = new XmlTextWriter(mem, System.Text.Encoding.Unicode);
            write.Formatting = System.Xml.Formatting.Indented;
            node.WriteTo(write);
            write.Flush();
            mem.Flush();
            // Rewind so ReadToEnd starts at the first byte written instead of at the end.
            mem.Position = 0;

            return new StreamReader(mem).ReadToEnd();
        }
        /// <summary>
        /// Returns an empty string on success; otherwise it returns a message and ChangePassword is
        /// not called.
        /// </summary>
        public String newPassUpdate (String oldPass, String newPass, ICBRequestManager _requestManager)
        {
            if (string.IsNullOrEmpty(oldPass))
            {
                return "Please enter your old password.";
            }

            if (string.IsNullOrEmpty(newPass))
            {
                return "Please enter a new password.";
            }

            string passRegEx = _requestManager.GetServerSetting("PasswordValidationRegex");
            string passWordDesc = _requestManager.GetServerSetting("PasswordValidationDescription");

            // With no regex configured on the server, any non-empty password is accepted.
            if (!string.IsNullOrEmpty(passRegEx))
            {
                bool passwordIsValid = System.Text.RegularExpressions.Regex.IsMatch(newPass, passRegEx);
                if (!passwordIsValid)
                {
                    string passwordFailureMessage = "Password does not match the following requirements: <div style='text-align:left;'> " + passWordDesc + "</div>";

                    return passwordFailureMessage;
                }
            }
            _requestManager.ChangePassword(oldPass, newPass);
            return "";
        }
    }
}
