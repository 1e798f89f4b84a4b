using ZenreZo;
using MesaUtilities;

namespace CBWordAddIn.Controllers
{
    public partial class MergeController
    {
        private ThisAddIn _Addin;

        /// <summary>
        /// Hides the mail-merge controls (template buttons, galleries, field buttons) when the logged-in user may
        /// not use mail merge; shows them when the user may, or while nobody is logged in.
        /// </summary>
        public static void ShowHideProhibitedFields(CBRibbon cbRibbon)
        {
            bool allowed = !WordRequestManager.IsLoggedIn || WordRequestManager.Instance.HasPermissions(UserPermissions.MailMerge);

            cbRibbon.btnOpenTemplate.Visible = allowed;
            cbRibbon.btnSaveTemplate.Visible = allowed;
            cbRibbon.btnSaveAsTemplate.Visible = allowed;
            cbRibbon.btnFieldProperties.Visible = allowed;
            cbRibbon.btnRemove.Visible = allowed;
            cbRibbon.btnReset.Visible = allowed;

            if (allowed)
            {
                // the galleries take turns (ToggleItemTypeSelected); after being hidden both, the item types come back
                if (!cbRibbon.ItemTypesGallery.Visible && !cbRibbon.FieldsGallery.Visible)
                    ToggleItemTypeSelected(cbRibbon, false);
            }
            else
            {
                cbRibbon.ItemTypesGallery.Visible = false;
                cbRibbon.FieldsGallery.Visible = false;
            }
        }
    }
}
