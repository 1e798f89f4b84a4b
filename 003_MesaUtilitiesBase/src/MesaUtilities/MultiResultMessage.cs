using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MesaUtilities
{
    /// <summary>
    /// Turns result rows into one line each and flags when any counted row is not marked complete.
    /// </summary>
    public class MultiResultMessage
    {
        public string Message { get; set; }
        public bool HasWarnings { get; set; }

        /// <summary>
        /// Sets the values from an SqlResult in the form of: ("{0} emails have been created.", "{0} emails were not created due to invalid addresses."
        /// </summary>
        /// <param name="reader"></param>
        public void FromDataReader(IDataReader reader)
        {
            // A null reader leaves Message and HasWarnings as they were.
            if(reader != null)
            {
                var messages = new List<string>();
                HasWarnings = false;

                while(reader.Read())
                {
                    var cnt = reader["cnt"].ParseInteger(0);
                    var msg = reader["msg"].ParseString(false);

                    // A row needs a positive count and a message, e.g. cnt 3 gives "3 emails have
                    // been created."; other rows add no line and can raise no warning.
                    if(cnt > 0 && !string.IsNullOrEmpty(msg))
                    {
                        messages.Add(string.Format("{0} {1}", cnt, msg));

                        if(!reader["iscompleterow"].ParseBoolean(false))
                        {
                            HasWarnings = true;
                        }
                    }
                }

                // No qualifying rows gives an empty Message.
                Message = string.Join(Environment.NewLine, messages);
            }
        }
    }
}
