// Stand-in for the VSTO runtime (not rebuilt): the ribbon event delegates and argument types of
// Microsoft.Office.Tools.Ribbon, and the IRibbonExtension marker.
using System;

namespace Microsoft.Office.Tools.Ribbon
{
    public delegate void RibbonControlEventHandler(object sender, RibbonControlEventArgs e);

    public delegate void RibbonUIEventHandler(object sender, RibbonUIEventArgs e);

    public class RibbonUIEventArgs : EventArgs
    {
    }

    public class RibbonControlEventArgs : EventArgs
    {
        public RibbonControlEventArgs(RibbonControl control)
        {
            Control = control;
        }

        /// <summary>The control that raised the event.</summary>
        public RibbonControl Control { get; }
    }

    /// <summary>A ribbon object an add-in hands to the host (RibbonBase).</summary>
    public interface IRibbonExtension
    {
    }
}
