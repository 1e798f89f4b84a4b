// Stand-in for the VSTO runtime (not rebuilt): Microsoft.Office.Tools.Ribbon.RibbonFactory (creates ribbon components
// and knows the ribbons created with it).
using System.Collections.Generic;

namespace Microsoft.Office.Tools.Ribbon
{
    public class RibbonFactory
    {
        private readonly List<RibbonBase> _ribbons = new List<RibbonBase>();

        public RibbonDropDownItem CreateRibbonDropDownItem() => new RibbonDropDownItem();

        public RibbonButton CreateRibbonButton() => new RibbonButton();

        public RibbonGallery CreateRibbonGallery() => new RibbonGallery();

        public RibbonLabel CreateRibbonLabel() => new RibbonLabel();

        public RibbonGroup CreateRibbonGroup() => new RibbonGroup();

        public RibbonTab CreateRibbonTab() => new RibbonTab();

        /// <summary>The ribbons created with this factory, in creation order.</summary>
        internal IReadOnlyList<RibbonBase> Ribbons => _ribbons;

        internal void Register(RibbonBase ribbon)
        {
            if (!_ribbons.Contains(ribbon)) _ribbons.Add(ribbon);
        }
    }
}
