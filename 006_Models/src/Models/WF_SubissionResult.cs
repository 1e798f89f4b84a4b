/*
 * Same shape as SubissionResult: a message plus an error flag.
 */
using System.Web;

namespace Models
{
    public class WF_SubissionResult
    {
        public string Message { get; set; }

        public bool IsError { get; set; }
    }
}
