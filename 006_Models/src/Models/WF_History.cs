/*
 * Holds one workflow history row, with every value, dates included, stored as a string.
 */
using Newtonsoft.Json;

/*********************************************************************
* Purpose : This file contains the view model for building workflow histories
*            
*********************************************************************/
namespace Models
{
    public class WF_History
    {
        /// <summary>
        /// Dates are strings, so any formatting is done before this model is filled and sorting
        /// them compares text, not time.
        /// </summary>
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string TaskName { get; set; }
        public string ActionTaken { get; set; }
        public string UserName { get; set; }
        public string WorkflowName { get; set; }
        public string AssignedToName { get; set; }
        public string Errors { get; set; }
    }
}
