/*
 * Reads bill-to names, address and phone for a billable object or a client, falling back to the
 * client's values for any group left blank, and answers smaller billing questions by reading
 * single field values through the shared request manager. Invoice billing details come from
 * GetInvoiceModel, and the payment client type in MainSettings decides whether the contact or the
 * company is reported as the client. The trust routine chooses a transaction type from the payee
 * and void status, saves the transaction through SaveTransaction and, for voids, marks the voided
 * check and relinks it to the saved transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using RestSharp;
using Newtonsoft.Json;
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;
using Domain;
using Models;

namespace Domain.GalreTec
{
    public partial class BillingHelper :  IBillingHelper
    {

        #region Client and Matter
        public BillToFieldsSettings GetBillToFieldsSettings(Guid? objectId, bool isBillableObject)
        {
            // The flag starts false and is set only when both names end up taken from the client
            // field's display value.
            BillToFieldsSettings retVal = new BillToFieldsSettings();
            retVal.defaultedToMatterClientName = false;

            // A null or empty id returns the new settings object without any request.
            if(objectId == null || objectId == Guid.Empty)
            {
                return retVal;
            }

            Guid currObjectId = (Guid)objectId;

            int objectType;
            int billToContactField;
            int billToCompanyField;
            int addressField;
            int phoneField;
            int clientField = -1;

            // Each branch picks its own object type and field numbers; only the billable branch
            // reads a client field from MainSettings, so a non-billable call keeps clientField at
            // -1.
            if (isBillableObject)
            {
                objectType = 1001;
                billToContactField = 1056;
                billToCompanyField = 1057;
                addressField = 1058;
                phoneField = 1059;

                clientField = this.Settings.MainSettings.BillableObjectClientField;
            }
            else
            {
                objectType = 3;
                billToContactField = 3639;
                billToCompanyField = 3640;
                addressField = 3641;
                phoneField = 3642;
            }

            // Each address part has its own composite id built from the address field, and each is
            // read back below into one property: 913 into Address1 through 920 into Country.
            string field_913 = NorleNiaBase.GetFieldId(objectType, addressField, 53, 1027);
            string field_914 = NorleNiaBase.GetFieldId(objectType, addressField, 53, 1028);
            string field_915 = NorleNiaBase.GetFieldId(objectType, addressField, 53, 1029);
            string field_917 = NorleNiaBase.GetFieldId(objectType, addressField, 53, 1030);
            string field_918 = NorleNiaBase.GetFieldId(objectType, addressField, 53, 1031);
            string field_919 = NorleNiaBase.GetFieldId(objectType, addressField, 53, 1032);
            string field_920 = NorleNiaBase.GetFieldId(objectType, addressField, 53, 1033);

            // The request asks for the one object by id, with plain field numbers in Fields and
            // the composite address ids in FieldIds.
            ObjectListRequest req = new ObjectListRequest();
            req.ObjectIds = new List<Guid>() {currObjectId}; 
            req.ObjectType = objectType;
            req.Fields = new List<int>() { billToContactField, billToCompanyField, addressField, phoneField };
            req.FieldIds = new List<string>() { field_913, field_914, field_915, field_917, field_918, field_919, field_920};
            // The client field is requested only when it is a positive number on a billable
            // object, because the fallback below reads the client id from this object.
            if (isBillableObject && clientField > 0)
                req.Fields.Add(clientField);

            ObjectListResult oList = _requestManager.ObjectListRequest(req);
            // A null result or an empty object list returns the settings with nothing filled in.
            if (oList != null && !NorleNiaBase.CollectionIsNullOrEmpty(oList.Objects))
            {
                BasicObject basObj = oList.Objects[0]; //only one object in the array, we just searched for one object by ID
                retVal.BillToCompanyName = basObj.GetDisplayValue(billToCompanyField);
                retVal.BillToContactName = basObj.GetDisplayValue(billToContactField);
                retVal.Address1 = basObj.GetDisplayValue(field_913);
                retVal.Address2 = basObj.GetDisplayValue(field_914);
                retVal.Address3 = basObj.GetDisplayValue(field_915);
                retVal.City = basObj.GetDisplayValue(field_917);
                retVal.State = basObj.GetDisplayValue(field_918);
                retVal.Zip = basObj.GetDisplayValue(field_919);
                retVal.Country = basObj.GetDisplayValue(field_920);
                retVal.BillToPhoneNumber = basObj.GetDisplayValue(phoneField);
                // UseClientSettings is true only for a billable object whose names, address and
                // phone are all empty.
                retVal.UseClientSettings = isBillableObject && retVal.NamesAreEmpty && retVal.AddressIsEmpty && string.IsNullOrEmpty(retVal.BillToPhoneNumber);

                // If any group is empty, the client is loaded by a recursive non-billable call and
                // only the empty groups are copied from it. For example, a matter with a company
                // name but no address or phone keeps its names and takes the client's address and
                // phone.
                if (retVal.NamesAreEmpty || retVal.AddressIsEmpty || string.IsNullOrEmpty(retVal.BillToPhoneNumber))
                {
                    Guid clientID = NorleNiaBase.ParseGuid(basObj.GetDataValue(clientField));
                    BillToFieldsSettings clientFields = this.GetBillToFieldsSettings(clientID, false);

                    if (retVal.NamesAreEmpty)
                    {
                        retVal.BillToCompanyName = clientFields.BillToCompanyName;
                        retVal.BillToContactName = clientFields.BillToContactName;
                    }
                    if (retVal.AddressIsEmpty)
                    {
                        retVal.Address1 = clientFields.Address1;
                        retVal.Address2 = clientFields.Address2;
                        retVal.Address3 = clientFields.Address3;
                        retVal.Country = clientFields.Country;
                        retVal.City = clientFields.City;
                        retVal.State = clientFields.State;
                        retVal.Zip = clientFields.Zip;
                    }
                    if (string.IsNullOrEmpty(retVal.BillToPhoneNumber))
                    {
                        retVal.BillToPhoneNumber = clientFields.BillToPhoneNumber;
                    }
                    // If both names are still empty after the client fallback, the display value
                    // of the client field becomes the contact name and defaultedToMatterClientName
                    // is set.
                    if (string.IsNullOrEmpty(retVal.BillToContactName) && string.IsNullOrEmpty(retVal.BillToCompanyName))
                    {
                        retVal.BillToContactName = basObj.GetDisplayValue(clientField);
                        retVal.defaultedToMatterClientName = true;
                    }
                }
            }

            return retVal;
        }
        #endregion

        #region Invoices
        /// <summary>
        /// Builds invoice parameters with parent type 30 and line item type 32 and loads the
        /// invoice; if the model is null, the returned object is left as constructed.
        /// </summary>
        public Models.ClientAndBillableForPayment GetInvoiceBillableInformation(Guid invoiceId)
        {
            Models.ClientAndBillableForPayment billInfo = new Models.ClientAndBillableForPayment();
            
            InvoiceViewModel invoiceParams = new InvoiceViewModel();
            invoiceParams.ParentId = invoiceId;
            invoiceParams.ParentType = 30;
            invoiceParams.LineItemType = 32;

            InvoiceModel invoiceInformation = this.GetInvoiceModel(invoiceParams, false, false);
            if(invoiceInformation != null)
            {
                billInfo.BillableId = invoiceInformation.Case;
                billInfo.BillableName = invoiceInformation.Casename;

                // A date whose date part equals DateTime.MinValue becomes an empty string; any
                // other date is formatted with the short date pattern "d" of the current culture.
                billInfo.StartDate = (invoiceInformation.StartDate.Date == DateTime.MinValue) ? "" : invoiceInformation.StartDate.ToString("d");
                billInfo.EndDate = (invoiceInformation.EndDate.Date == DateTime.MinValue) ? "" : invoiceInformation.EndDate.ToString("d");

                // A payment client type of 4 reports the bill-to contact and customer name; any
                // other value reports the company.
                if(this.Settings.MainSettings.PaymentClientType == 4)
                {
                    billInfo.ClientId = invoiceInformation.BillToContact;
                    billInfo.ClientName = invoiceInformation.CustomerName;
                }
                else
                {
                    billInfo.ClientId = invoiceInformation.Company;
                    billInfo.ClientName = invoiceInformation.CompanyName;
                }
            }

            return billInfo;
        }
        #endregion

        #region Time/Expense
        /// <summary>
        /// An entry counts as split when field 3232 of object type 32 parses to a non-empty Guid.
        /// </summary>
        public bool IsSplitBillingEntry(Guid entryId)
        {
            Guid splitId = NorleNiaBase.ParseGuid(_requestManager.GetFieldValue(entryId, 32, 3232));
            return splitId != Guid.Empty;
        }
        #endregion

        #region VendorBills
        public Models.VendorBillSettings GetVendorBillSettings()
        {
            // Only the opening date is copied from MainSettings.
            Models.VendorBillSettings retVal = new Models.VendorBillSettings();
            retVal.OpeningDate = this._settings.MainSettings.OpeningDate;

            return retVal;
        }
        #endregion
        #region Payments
        public bool IsReversalPayment(Guid paymentId)
        {
            // A payment is a reversal when field 4901 of object type 48 parses to a non-empty
            // Guid.
            Guid reversalId = NorleNiaBase.ParseGuid(_requestManager.GetFieldValue(paymentId, 48, 4901));
            return (reversalId != Guid.Empty);
        }
        #endregion
        #region Trust
        /// <summary>
        /// Errors are returned through errorMessage with an early return, before anything is saved;
        /// onlyValidate is passed to both saves.
        /// </summary>
        private void _createTransactionForCheck(CheckObjectModel checkModel, out bool transactionIsNew, out string errorMessage, bool onlyValidate = false) {
            transactionIsNew = false;
            errorMessage = string.Empty;

            Guid? voidOf = null;

            if(checkModel.VoidOf != Guid.Empty)
            {
                // For a void, voidOf is the transaction linked to the voided check, and a check
                // with no linked transaction stops with an error.
                voidOf = NorleNiaBase.ParseGuid(_requestManager.GetFieldValue(checkModel.VoidOf, ObjectTypes.TrustCheck, TrustCheckFields.TrustTransaction));
                if (voidOf == Guid.Empty)
                {
                    errorMessage = "Voided " + _requestManager.GetObjectTypeName(ObjectTypes.TrustCheck) + " does not exist in the system.";
                    return;
                }
            }

            // With no payee the type stays Deposit_Check; a Contact payee gives Transfer_Out, a
            // Matter payee keeps Deposit_Check, and any other type stops with an error.
            TrustTransactionTypes toCreateType = TrustTransactionTypes.Deposit_Check;

            Guid payeeID = NorleNiaBase.ParseGuid(checkModel.Payee?.Key);
            if (payeeID != Guid.Empty)
            {
                int payeeType = _requestManager.GetObjectType(payeeID);
                if (payeeType == ObjectTypes.Contact)
                    toCreateType = TrustTransactionTypes.Transfer_Out;
                else if (payeeType != ObjectTypes.Matter)
                {
                    errorMessage = "Payee has unexpected item type.";
                    return;
                }
            }

            DateTime checkDate = NorleNiaBase.ParseDate(checkModel.CheckDate);
            decimal? amountP1 = null;
            decimal? amountP2 = checkModel.Amount;

            // A void with a negative amount moves the amount, made positive, into the first amount
            // slot and clears the second: -250 gives amountP1 = 250 and amountP2 = null, with
            // Transfer_Out becoming Checks_and_Transfers and Deposit_Check becoming
            // Deposit_Reversal. A void with a non-negative amount keeps its type and amountP2.
            if (voidOf != null && checkModel.Amount < 0)
            {
                amountP2 = null;
                amountP1 = checkModel.Amount * (-1);
                if (toCreateType == TrustTransactionTypes.Transfer_Out)
                    toCreateType = TrustTransactionTypes.Checks_and_Transfers;
                else
                    toCreateType = TrustTransactionTypes.Deposit_Reversal;
            }

            string checkType = NorleNiaBase.GetEnumDescription(BillingPaymentTypes.Checks);

            // The transaction already linked to this check is looked up first, so transactionIsNew
            // is true only when the check had no linked transaction before the save.
            Guid newTransID = NorleNiaBase.ParseGuid(_requestManager.GetFieldValue(checkModel.CheckGuid, ObjectTypes.TrustCheck, TrustCheckFields.TrustTransaction));

            transactionIsNew = newTransID == Guid.Empty;
            string transType = NorleNiaBase.GetEnumDescription(toCreateType);
            newTransID = NorleNiaBase.ParseGuid(SaveTransaction(newTransID, transType, checkModel.MatterId, null, checkDate, amountP1, amountP2, checkType, payeeID, checkModel.Memo, checkModel.Payee?.Value, null, null, checkModel.TrustId, null,
                                                                            checkModel.AccountId, "", null, false, false, onlyValidate, voidOf).ID);

            // The saved transaction's id is written back onto the check model for the caller.
            checkModel.LinkedObjectId = newTransID;

            // For a void, the voided check is set to Voided "true" and its trust transaction field
            // is pointed at the transaction just saved.
            if (voidOf != null)
            {
                List<CBKeyValuePair> altFields = new List<CBKeyValuePair>();
                altFields.Add(new CBKeyValuePair(NorleNiaBase.GetFieldId(ObjectTypes.TrustCheck, TrustCheckFields.Voided), "true"));
                altFields.Add(new CBKeyValuePair(NorleNiaBase.GetFieldId(ObjectTypes.TrustCheck, TrustCheckFields.TrustTransaction), newTransID.ToString()));
                _requestManager.SaveObject(checkModel.VoidOf, ObjectTypes.TrustCheck, altFields.ToArray(), onlyValidate);
            }
        }
        #endregion
        
    }

    public class BillingHelperSettings
    {
        public CbGridSettings InvoiceGridSettings { get; set; }
        public CbGridSettings TransactioHistoryGridSettings { get; set; }
        public CbGridSettings OpenItemsGridSettings { get; set; }
        public CbGridSettings StatementOfAccountGridSettings { get; set; }
        public CbGridSettings VendorGridSettings { get; set; }
        /// <summary>
        /// MainSettings supplies the billable-object client field, the payment client type and the
        /// opening date read by the billing helper.
        /// </summary>
        public AllBillingSettings MainSettings { get; set;}

        public BillingHelperSettings()
        {
            this.InvoiceGridSettings = new CbGridSettings();
            this.TransactioHistoryGridSettings = new CbGridSettings();
            this.VendorGridSettings = new CbGridSettings();
            this.MainSettings = new AllBillingSettings();
        }
    }
}
