/*
 * Defines bill template settings in three shapes. One is a settings object holding an InvoiceView
 * value and a list of templates. One is the BillTemplateSettings table row with name, file name
 * and protected and hidden flags. The last is a list model that carries only id, name and the
 * protected flag.
 */
using MesaUtilities;
using MesaUtilities.EntityFramework;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Web;

namespace MesaUtilities
{
    [SettingsDataObject]
    public class BillTemplateSystemSettings
    {
        [SettingData("InvoiceView")]
        public string InvoiceView { get; set; }
        public List<BillTemplateSetting> SettingsList { get; set; }
    }

    [Table("BillTemplateSettings")]
    public class BillTemplateSetting : IEntityObject
    {
        public int id { get; set; }
        public string Name { get; set; }
        public string FileName { get; set; }
        public bool IsProtected { get; set; }
        public bool IsHidden { get; set; }
    }

    public class BillTemplateListModel
    {
        public int id { get; set; }
        public string Name { get; set; }
        public bool IsProtected { get; set; }
    }
}
