using MesaUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using InvoiceModels = MesaUtilities.InvoiceModels;

namespace Domain.GalreTec
{
    /// <summary>
    /// common class for handling LEDES file validation and syntax
    /// can be inherited to handle subtle differences for each LEDES format (specific character replacement, etc)
    /// </summary>
    public abstract class EbillProcessor
    {
        #region Properties

        /// <summary>
        /// SettingsModel has these readable
        /// used when initializing settings in InitializeModel()
        /// and a few other places
        /// </summary>
        protected abstract IEnumerable<EBillSettingsValueView> AllKeys { get; }

        /// <summary>
        /// Requests can only be made by objects that can access the data tier (Domain)
        /// </summary>
        protected ICBRequestManager RequestManager { get; }

        /// <summary>
        /// Whether to skip validation
        /// If true, will apply all line item filters and return result after that
        /// </summary>
        protected bool SkipValidation { get; set; }

        /// <summary>
        /// Fetched by InitializeModel - should be set before being used
        /// </summary>
        protected EBillSettingsModel SettingsModel { get; set; }

        /// <summary>
        /// currently initialized invoice - this is the default mechanism for LEDES data construction,
        /// where each generator pulls the info for generating the line/invoice from this structure
        /// </summary>
        protected InvoiceModels.InvoiceModel InvoiceData { get; set; }

        /// <summary>
        /// Filled only by the list overload of GenerateEBill. While the abstract GenerateEBill
        /// runs, InvoiceData is null in that mode and set in the single-invoice mode.
        /// </summary>
        protected List<InvoiceModels.InvoiceModel> MultiInvoiceData { get; set; }
        #endregion

        /// <summary>
        /// Settings are not loaded here. GetProcessor calls InitializeSettings afterwards. Without
        /// that, SettingsModel stays null and GenerateEBill(Guid) returns an error result from its
        /// catch.
        /// </summary>
        protected EbillProcessor(ICBRequestManager requestManager)
        {
            RequestManager = requestManager;
        }

        /// <summary>
        /// Pulls the default date format for the data type
        /// </summary>
        /// <returns>various date formats, or "" if no default</returns>
        protected abstract string GetDefaultFormat(string dataType);

        /// <summary>
        /// Extension defaults to "txt" and leading dots are trimmed, so ".xml" becomes "xml". The
        /// name is InvoiceName unless EBilling_OldStyleName is true, then "Invoice" plus
        /// InvoiceNumber, else "InvoiceExport". For example, number "1234" gives "Invoice1234.txt".
        /// In the multi-invoice mode InvoiceData is null, so the name is always "InvoiceExport".
        /// </summary>
        private string GetFileName()
        {
            var extension = "txt";
            if (SettingsModel != null && !string.IsNullOrEmpty(SettingsModel.Extension))
            {
                extension = SettingsModel.Extension.TrimStart('.');
            }
            bool oldInvoiceName = RequestManager.GetServerSettingBool("EBilling_OldStyleName", false);
            var filename = "InvoiceExport";
            //On Single Invoice Exports, by default now return the contextualized name. If the settings indicate it should do the old style, return that
            if (InvoiceData != null && !string.IsNullOrEmpty(InvoiceData.InvoiceName) && !oldInvoiceName)
            {
                filename = InvoiceData.InvoiceName;
            }
            else if (InvoiceData != null && !string.IsNullOrEmpty(InvoiceData.InvoiceNumber))
            {
                filename = $"Invoice{InvoiceData.InvoiceNumber}";
            }
            var invalidChars = System.IO.Path.GetInvalidFileNameChars();
            for (int i = 0; i < invalidChars.Length; i++)
            {
                // Each character the platform forbids in file names becomes "_", so "A/B" becomes
                // "A_B".
                filename = filename.Replace(invalidChars[i].ToString(), "_");
            }
            return $"{filename}.{extension}";
        }

        /// <summary>
        /// common, public interface for e-billing - creates file contents for an invoice based on the settings in the database
        /// </summary>
        /// <param name="invoiceId">Invoice to use as source for e-billing file creation</param>
        /// <param name="eBillSettingsId">LEDES settings to use for layout</param>
        /// <param name="skipValidation">causes result to be returned even if validation fails (line item filtering still happens)</param>
        /// <returns>result object containing file contents, validity of file, and error messages</returns>
        public static EBillResult GenerateEBill(ICBRequestManager requestManager, int eBillSettingsId, Guid invoiceId, bool skipValidation = false)
        {
            // Missing settings or an unsupported format come back as an invalid result, not null.
            var processor = GetProcessor(requestManager, eBillSettingsId);
            if (processor == null)
            {
                return new EBillResult { GeneralErrorMessage = "No e-billing processor could be created for the specified settings", IsValid = false };
            }
            return processor.GenerateEBill(invoiceId, skipValidation);
        }

        public static EbillProcessor GetProcessor(ICBRequestManager requestManager, int eBillSettingsId)
        {
            // Returns null when the settings row is missing or its format has no case below.
            // Several formats share one processor class and differ only by constructor flags.
            var settings = requestManager.GetEntityById<EBillSetting>(eBillSettingsId);
            if (settings == null)
            {
                return null;
            }
            EbillProcessor processor;
            switch (settings.Format)
            {
                case EBillFormats.LEDES1998B:
                    processor = new Ledes1998BProcessor(requestManager);
                    break;
                case EBillFormats.LEDES1998BTAX:
                    processor = new Ledes1998BProcessor(requestManager, isAddTaxLineE124: true);
                    break;
                case EBillFormats.LEDES1998BTAXE123:
                    processor = new Ledes1998BProcessor(requestManager, isAddTaxLineE123: true);
                    break;
                case EBillFormats.LEDES1998BI:
                    processor = new Ledes98BIProcessor(requestManager);
                    break;
                case EBillFormats.LEDESXML2000:
                    processor = new Ledes2000Processor(requestManager);
                    break;
                case EBillFormats.LEDESXML20:
                    processor = new Ledes2dot0Processor(requestManager);
                    break;
                case EBillFormats.LEDESXML20ZIP:
                    processor = new Ledes2dot0Processor(requestManager, true);
                    break;
                case EBillFormats.LEDES1998BZIP:
                    processor = new Ledes1998BProcessor(requestManager, isAddZip: true);
                    break;
                default:
                    return null;
            }
            // This runs after the subclass constructor has finished, so the AllKeys and
            // GetDefaultFormat overrides see that subclass's fields set.
            processor.InitializeSettings(settings);
            return processor;
        }

        /// <summary>
        /// common, public interface for e-billing - creates file contents for an invoice based on the settings in the database
        /// </summary>
        /// <param name="invoiceId">Invoice to use as source for e-billing file creation</param>
        /// <param name="skipValidation">causes result to be returned even if validation fails (line item filtering still happens)</param>
        /// <returns>result object containing file contents, validity of file, and error messages</returns>
        public EBillResult GenerateEBill(Guid invoiceId, bool skipValidation = false)
        {
            try
            {
                // This throw, and any other failure below, is caught and returned as an invalid
                // result carrying the full exception text.
                if (invoiceId == Guid.Empty)
                {
                    throw new Exception("No Invoice ID was specified");
                }
                SkipValidation = skipValidation;
                InvoiceData = RequestManager.GetModelDetails(invoiceId, SettingsModel.BillingEntryFieldColumns, null, SettingsModel.InvoiceFieldColumns, false);
                // Hidden line items are dropped before generation, so no format ever sees them.
                InvoiceData.LineItems = InvoiceData.LineItems.Where(a => !a.HideFromInvoice).ToList();

                var fields = new List<int>() { InvoiceFields.TaxItem };
                var fieldIds = new List<string> { InvoiceFields.TaxItem.ToString() };

                // A separate request reads only the TaxItem field. If it returns no object,
                // TaxItem keeps the value GetModelDetails set.
                var objectListRequest = new ObjectListRequest
                {
                    ObjectIds = new List<Guid> { invoiceId },
                    ObjectType = (int)Mesa.ObjectType.Invoice,
                    Fields = fields,
                    FieldIds = fieldIds
                };
                var objectListResult = RequestManager.ObjectListRequest(objectListRequest);
                if (objectListResult != null && !NorleNiaBase.CollectionIsNullOrEmpty(objectListResult.Objects))
                {
                    var invoiceObject = objectListResult.Objects[0];
                    InvoiceData.TaxItem = invoiceObject.GetDataValue(InvoiceFields.TaxItem).ParseGuid();
                }

                var result = GenerateEBill();
                if (result != null)
                {
                    // The file name is set after generation because it is built from InvoiceData.
                    result.FileName = GetFileName();
                }
                return result;
            } catch (Exception ex)
            {
                return new EBillResult { GeneralErrorMessage = ex.ToString(), IsValid = false };
            }
        }

        /// <summary>
        /// common, public interface for e-billing - creates file contents for several invoices based on the settings in the database
        /// </summary>
        /// <param name="invoiceIds">Invoices to use as source for e-billing file creation</param>
        /// <param name="progressFileName">File that receives the number of invoices processed so far</param>
        /// <param name="skipValidation">causes result to be returned even if validation fails (line item filtering still happens)</param>
        /// <returns>result object containing file contents, validity of file, and error messages</returns>
        public EBillResult GenerateEBill(List<Guid> invoiceIds, string progressFileName, bool skipValidation = false)
        {
            try
            {
                if (NorleNiaBase.CollectionIsNullOrEmpty(invoiceIds))
                {
                    throw new Exception("No Invoice IDs were provided");
                }
                SkipValidation = skipValidation;
                // InvoiceData stays null for the whole batch, which makes the file name fall back
                // to "InvoiceExport".
                InvoiceData = null;
                MultiInvoiceData = new List<InvoiceModels.InvoiceModel>();
                var currInvoiceNum = 1;
                foreach (var id in invoiceIds)
                {
                    try
                    {
                        // Before each invoice, the number finished so far is written. For 3
                        // invoices this writes "0", "1" and "2", never "3". OpenWrite does not
                        // truncate the file. Since the count only grows, each write covers the
                        // previous one.
                        using (System.IO.FileStream fs = System.IO.File.OpenWrite(progressFileName))
                        {
                            if (fs.CanWrite)
                            {
                                Byte[] info = Encoding.ASCII.GetBytes((currInvoiceNum - 1).ToString());
                                fs.Write(info, 0, info.Length);
                            }
                        }

                    }
                    catch (Exception)
                    {
                    }

                    // One invoice that fails to load aborts the whole batch through the outer
                    // catch.
                    var multiInvoicedata = RequestManager.GetModelDetails(id, SettingsModel.BillingEntryFieldColumns, null, SettingsModel.InvoiceFieldColumns, false);
                    multiInvoicedata.LineItems = multiInvoicedata.LineItems.Where(a => !a.HideFromInvoice).ToList();

                    MultiInvoiceData.Add(multiInvoicedata);
                    currInvoiceNum += 1;
                }

                var result = GenerateEBill();
                InvoiceData = null;
                if (result != null)
                {
                    result.FileName = GetFileName();
                }
                return result;
            }
            catch (Exception ex)
            {
                return new EBillResult { GeneralErrorMessage = ex.ToString(), IsValid = false };
            }
        }

        /// <summary>
        /// File creation details implemented here - uses the currently stored settings and invoice data
        /// </summary>
        /// <returns>object containing the contents, errors, and validity of the file</returns>
        protected abstract EBillResult GenerateEBill();

        /// <summary>
        /// The model is rebuilt from defaults first, so earlier overrides never carry over. With
        /// null settings only the defaults remain and the extension falls back to "txt".
        /// </summary>
        protected void InitializeSettings(EBillSetting settings)
        {
            ResetSettingsModel();
            if (settings == null)
            {
                return;
            }
            SettingsModel.Extension = settings.Extension;

            //settings overrides
            MergeSettings(settings.Settings);
        }

        /// <summary>
        /// Initialize SettingsModel object with all possible settings
        /// </summary>
        private void ResetSettingsModel()
        {
            // Every key from AllKeys is added with its data type's default format. Only these keys
            // can be overridden later, because MergeSettings ignores any other key.
            SettingsModel = new EBillSettingsModel();
            foreach (var key in AllKeys)
            {
                var s = key.Clone();
                s.FormatString = GetDefaultFormat(key.DataType);
                SettingsModel.SettingsValues.Add(s.Key, s);
            }
        }

        /// <summary>
        /// Apply settings overrides to the settings already present in the model
        /// </summary>
        /// <param name="settings">Settings overrides to apply to the model</param>
        private void MergeSettings(List<EbillSettingsValue> settings)
        {
            // Null entries and unknown keys are skipped. A key given twice is merged twice, in
            // list order.
            if (NorleNiaBase.CollectionIsNullOrEmpty(settings)) { return; }
            foreach (var setting in settings)
            {
                if (setting == null)
                {
                    continue;
                }
                if (SettingsModel.SettingsValues.ContainsKey(setting.Key))
                {
                    var settingsValue = SettingsModel.SettingsValues[setting.Key];
                    settingsValue.Merge(setting);//preserve isUsed flag here

                    //special handling for CB setting, field-based settings fetching
                    //  a few custom methods are needed to actually get this data - mimicking the methods used to render the grid rows for the settings
                    if (!string.IsNullOrEmpty(setting.TorlaroSettingKey))
                    {
                        // The server setting replaces any TextValue merged from the override just
                        // above.
                        settingsValue.TextValue = RequestManager.GetServerSetting(setting.TorlaroSettingKey);
                    }
                    else if (settingsValue.ObjectType > 0 && !string.IsNullOrEmpty(settingsValue.FieldId))
                    {
                        // Field ids are gathered per object type. Other object types are ignored
                        // here.
                        switch (settingsValue.ObjectType)
                        {
                            case (int)Mesa.ObjectType.Invoice:
                                SettingsModel.InvoiceFields.Add(settingsValue.FieldId);
                                break;
                            case (int)Mesa.ObjectType.Timecard:
                                SettingsModel.BillingEntryFields.Add(settingsValue.FieldId);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Attempts to retrieve the value for the invoice specified using the settings from database
        /// 
        /// First, tries to retrieve the value of the text stored in the value (two-levels of merge fields?)
        /// Second, tries to retrieve the value of the field specified as the value (one-level)
        /// </summary>
        /// <param name="settingKey">The key uniquely identifying a row from the EbillSettingsValue TorlaRo setting</param>
        /// <returns>invalid if setting is invalid or not found. valid string of value if available, or empty string if ther is none</returns>
        protected string GetInvoiceValueBySettingKey(string settingKey)
        {
            EBillSettingsValueView settingsValue;
            if (SettingsModel == null)
            {
                return "";
            }
            if (!SettingsModel.SettingsValues.TryGetValue(settingKey, out settingsValue))
            {
                return "";
            }
            var val = "";
            if (!string.IsNullOrEmpty(settingsValue.TextValue))
            {
                val = settingsValue.TextValue;
            }
            else if (!string.IsNullOrEmpty(settingsValue.FieldId) && !NorleNiaBase.CollectionIsNullOrEmpty(InvoiceData.AdditionalFields))
            {
                var field = InvoiceData.AdditionalFields.Find(f => f.FieldId == settingsValue.FieldId);
                if (field != null)
                {
                    val = field.DisplayValue;
                }
            }
            return val;
        }

        /// <summary>
        /// Same lookup as GetInvoiceValueBySettingKey, except it never uses TextValue and returns
        /// the raw DataValue instead of DisplayValue.
        /// </summary>
        protected string GetDataValueBySettingKey(string settingKey)
        {
            EBillSettingsValueView settingsValue;
            if (SettingsModel == null)
            {
                return "";
            }
            if (!SettingsModel.SettingsValues.TryGetValue(settingKey, out settingsValue))
            {
                return "";
            }
            var val = "";
            if (!string.IsNullOrEmpty(settingsValue.FieldId) && !NorleNiaBase.CollectionIsNullOrEmpty(InvoiceData.AdditionalFields))
            {
                var field = InvoiceData.AdditionalFields.Find(f => f.FieldId == settingsValue.FieldId);
                if (field != null)
                {
                    val = field.DataValue;
                }
            }
            return val;
        }
    }
}
