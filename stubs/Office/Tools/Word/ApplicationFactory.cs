// Stand-in for the VSTO runtime (not rebuilt): Microsoft.Office.Tools.Word.ApplicationFactory (the type of the
// generated Globals.Factory), with one RibbonFactory per ApplicationFactory.
using Microsoft.Office.Tools.Ribbon;

namespace Microsoft.Office.Tools.Word
{
    public class ApplicationFactory
    {
        private readonly RibbonFactory _ribbonFactory = new RibbonFactory();

        public RibbonFactory GetRibbonFactory() => _ribbonFactory;
    }
}
