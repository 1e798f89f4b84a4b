/*
 * Writes, voids and validates bank checks, and saves products and tax items, through the
 * `_requestManager` object store. `WriteCheck` saves the check through `SaveCheckObject`. For
 * trust or retainer checks it first creates a transaction and afterwards links the check back to
 * it. For operating checks it then saves line items or a vendor bill payment. If any step fails,
 * it deletes what it had just created. `VoidCheckRecord` loads an existing check and creates a
 * reversing object for its linked record. It then writes a negated copy of the check through
 * `WriteCheck` and marks the original check and the reversing object as voided. When
 * `onlyValidate` is set, the flag is passed on to each save call.
 */
using MesaUtilities;
using MesaUtilities.InvoiceModels;
using MesaUtilities.VendorModels;
using Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Contexts;
using System.ServiceModel;
using System.Threading.Tasks;

namespace Domain.GalreTec
{
    public partial class BillingHelper : IBillingHelper
    {
        #region Public Methods


        /// <summary>
        /// Every out parameter is set to `Guid.Empty` or an empty string before any work starts. If
        /// transaction creation reports an error, the method returns quietly with `errorMessage`
        /// filled in, so callers must test `errorMessage` as well as catch exceptions. Every other
        /// failure is rethrown with an "ERROR" prefix after partial objects are removed.
        /// </summary>
        public void WriteCheck(CheckObjectModel checkModel, out string errorMessage, out Guid checkGuid, out Guid transactionId, out Guid savedVendorBillPaymentId, bool onlyValidate = false, bool doNotSaveVendorBillPayment = false, bool isDuplicateCheck = false)
        {
            // Captured before the save replaces `CheckGuid`. It tells the rollback whether this
            // call created the check, in which case it may delete it, or edited an existing one,
            // which must be kept.
            var checkGuidIsEmpty = checkModel.CheckGuid == Guid.Empty;

            // `checkGuid` stays empty until `SaveCheckObject` returns. So if that save throws, the
            // rollback finds no check id and deletes nothing for it.
            checkGuid = Guid.Empty;
            var transactionAlreadySaved = false;


            transactionId = Guid.Empty;
            savedVendorBillPaymentId = Guid.Empty;
            errorMessage = string.Empty;

            try
            {
                // Checks already linked to a Trust object skip transaction creation here. Only
                // other trust or retainer checks get a transaction before the check is saved.
                if (checkModel.IsTrustOrRetainerCheck && checkModel.LinkedObjectType != (int)StandardBillingObjectTypes.Trust)
                {
                    // `_createTransactionForCheck` can change `checkModel`. Its `LinkedObjectId`
                    // is read just below as the transaction id, and `transactionAlreadySaved`
                    // later decides whether the rollback deletes that transaction.
                    _createTransactionForCheck(checkModel, out transactionAlreadySaved, out errorMessage, onlyValidate);
                    // An error here ends the method before the check is saved, so there is nothing
                    // to roll back.
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        return;
                    }

                    // If the model has no linked id, `transactionId` stays `Guid.Empty`.
                    if (checkModel.LinkedObjectId.HasValue)
                    {
                        transactionId = checkModel.LinkedObjectId.Value;
                    }
                }

                // `SaveCheckObject` returns the id of the saved check, whether new or existing.
                // Writing it back onto the model lets `BillPaymentFromCheck` copy the real check
                // id into the payment.
                checkGuid = SaveCheckObject(checkModel, onlyValidate);

                checkModel.CheckGuid = checkGuid;

                // Check for linking trust transaction.
                if (checkModel.IsTrustOrRetainerCheck && checkModel.LinkedObjectType != (int)StandardBillingObjectTypes.Trust)
                {
                    // Check for bill payment type trust transaction.
                    var fieldsToSave = new List<CBKeyValuePair>();
                    // The trust transaction is updated with the check id in field 3509 only when a
                    // check id came back.
                    if (checkGuid != Guid.Empty)
                    {
                        fieldsToSave.Add(new CBKeyValuePair { Key = NorleNiaBase.GetFieldId(35, 3509), Value = checkGuid.ToString() });
                        // The save targets `transactionId` as object type 35. This happens after
                        // the check save, because the check id must exist before it can be stored
                        // on the transaction.
                        _requestManager.SaveObject(transactionId, 35, fieldsToSave.ToArray(), onlyValidate);
                    }
                }

                // Operating checks take one of two paths. Line-item checks save their items.
                // Otherwise a check linked to a vendor bill gets a bill payment, unless the caller
                // set `doNotSaveVendorBillPayment`, as `VoidCheckRecord` does.
                if (checkModel.IsOperatingCheck)
                {
                    if (checkModel.UsesLineItems)
                    {
                        if (!checkModel.LineItems.CollectionIsNullOrEmpty())
                        {
                            // Looks up the grid column whose `DataField` is "istaxable", ignoring
                            // case. If that column is visible, the user could set taxability, and
                            // the line items keep their own `IsTaxable` values.
                            var isTaxableCol = _settings.VendorGridSettings?.Columns?.FirstOrDefault(x => x.DataField.ToLower() == "istaxable");

                            // If the column is missing or hidden (`Hide` is "true" in any case),
                            // taxability cannot come from the user. It is taken from the product
                            // each line item refers to.
                            if (isTaxableCol == null || isTaxableCol.Hide.ToLower() == "true")
                            {
                                // Loads the list once and reuses it for every line item, instead
                                // of querying per item.
                                var productsList = GetProducts((int)ProductTypes.Service, (int)ProductExpenseTypes.Item, -1);

                                foreach (var lineItem in checkModel.LineItems)
                                {
                                    var matchingProduct = productsList.FirstOrDefault(x => x.ObjectId == lineItem.ProductId);

                                    if (matchingProduct != null)
                                    {
                                        lineItem.IsTaxable = matchingProduct.IsTaxable;
                                    }
                                    else
                                    {
                                        // A line item whose `ProductId` matches no product in the
                                        // list is saved as non-taxable.
                                        lineItem.IsTaxable = false;
                                    }
                                }
                            }
                        }
                        // Runs even when `LineItems` is empty, so the deletions listed in
                        // `DeletedLineItems` are still applied.
                        SaveCheckLineItems(checkGuid, checkModel.DeletedLineItems, checkModel.LineItems, isDuplicateCheck, onlyValidate);
                    }
                    else if (checkModel.LinkedObjectType.HasValue && !doNotSaveVendorBillPayment && checkModel.LinkedObjectType.Value == (int)StandardBillingObjectTypes.VendorBill)
                    {
                        // Reads the bill payment id already stored on the check (object type 61,
                        // field 6157). The payment built below carries that id, so rewriting a
                        // check targets its existing payment.
                        var billPaymentId = _requestManager.GetFieldValue(checkGuid, 61, 6157).ParseGuid();
                        var billPayment = new VendorBillPayment
                        {
                            Id = billPaymentId
                        };

                        // Returns false when the payee is missing or is not a Vendor. Then no
                        // payment is saved and `savedVendorBillPaymentId` stays empty.
                        if (BillPaymentFromCheck(checkModel, ref billPayment))
                        {
                            var saveError = string.Empty;
                            // The payment is saved with locks. Its error text comes back through
                            // `saveError` rather than as an exception.
                            var billPaymentResult = SaveVendorBillPaymentWithLocks(billPayment, ref saveError, false, onlyValidate);

                            // Turns a reported save error into an exception, so the catch block
                            // below rolls back the check and transaction just as it would for a
                            // thrown failure.
                            if (!string.IsNullOrEmpty(saveError))
                            {
                                throw new Exception(saveError);
                            }

                            // Only set after a successful save, so callers can treat an empty id
                            // as "no payment was saved".
                            savedVendorBillPaymentId = billPaymentResult.Id;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Validation-only runs saved nothing, so there is nothing to delete.
                if (!onlyValidate)
                {
                    var objectsToDelete = new List<Guid>();

                    // Uses `&`, so both operands are evaluated. The check is deleted only if an id
                    // was obtained and the model arrived without a `CheckGuid`. For example,
                    // editing an existing check that fails later leaves the check in place.
                    if (checkGuid != Guid.Empty & checkGuidIsEmpty)
                    {
                        objectsToDelete.Add(checkGuid);
                    }
                    // The transaction is queued for deletion only when it has an id and
                    // `_createTransactionForCheck` set `transactionAlreadySaved` to true.
                    if (transactionId != Guid.Empty & transactionAlreadySaved)
                    {
                        objectsToDelete.Add(transactionId);
                    }

                    if (objectsToDelete.Any())
                    {
                        try
                        {
                            // Both ids are deleted in one call.
                            _requestManager.DeleteObjects(objectsToDelete);
                        }
                        catch (Exception ex2)
                        {
                            // If cleanup also fails, both messages are joined and the original
                            // exception becomes the inner exception. The throw skips the generic
                            // message below.
                            errorMessage = $"ERROR SAVING CHECK: {ex.Message} ; ERROR DELETING PARTIAL OBJECTS: {ex2.Message}";
                            throw new Exception(errorMessage, ex);
                        }
                    }
                }

                // Reached after a successful cleanup, or when there was nothing to delete or only
                // validation ran.
                errorMessage = $"ERROR: {ex.Message}";
                throw new Exception(errorMessage, ex);
            }
        }

        /// <summary>
        /// Applies deletions first, then saves new or changed line items one at a time. A null or
        /// empty array or list skips that half.
        /// </summary>
        private void SaveCheckLineItems(Guid checkId, string[] deletedLineItems, List<LineItemModel> lineItems, bool isDuplicateCheck = false, bool onlyValidate = false)
        {
            // Each deleted entry is parsed as a Guid. Entries that parse to `Guid.Empty` are
            // dropped, so the batch below runs only when at least one usable id remains.
            if (!deletedLineItems.CollectionIsNullOrEmpty())
            {
                var deletedLineItemList = new List<Guid>(deletedLineItems.Length);

                // organize the deleted items into a list for processing
                for (int i = 0; i < deletedLineItems.Length; i++)
                {
                    // Entries that parse to `Guid.Empty` are left out of the batch.
                    Guid _id = deletedLineItems[i].ParseGuid();
                    if (_id != Guid.Empty)
                    {
                        deletedLineItemList.Add(_id);
                    }
                }

                // create the multiple deleted line items
                if (!onlyValidate && deletedLineItemList.Count > 0)
                {
                    // Uploads the ids as a result set. The three calls below act on that whole set
                    // by its id, rather than object by object.
                    var __resultSetId = _requestManager.UploadResultSet(deletedLineItemList);

                    // Links the uploaded set to the check. `isDuplicateCheck` is passed through
                    // unchanged.
                    _requestManager.LinkMultipleObjects(__resultSetId, false, isDuplicateCheck, new string[] { checkId.ToString() });
                    // Replaces field 3261 of object type 32 across all items in the set with an
                    // empty value. The item count is passed along with it.
                    _requestManager.ReplaceMultipleFields(__resultSetId, deletedLineItemList.Count, 32, 0, 3261, "", "", true);

                    // Updates the billing tables for type 32 from the same set. This runs last,
                    // after the link and field changes above.
                    _requestManager.Set_UpdateBillingTablesByResultSet(__resultSetId, 32);
                }
            }

            // A line item whose ID parses to empty is always saved. An existing item is saved only
            // if at least one grid field has `ValueChanged`. For example, an item whose ID is
            // empty is saved, while an existing one with no changed fields is skipped.
            if (!lineItems.CollectionIsNullOrEmpty())
            {
                foreach (var i in lineItems)
                {
                    // For new items this is `Guid.Empty`, and the two field reads below are made
                    // with that id.
                    var li_id = i.ID.ParseGuid();

                    // ignore saving for line items that have no modifications
                    if (li_id != Guid.Empty && !i.GridFields.Any(gf => gf.ValueChanged))
                    {
                        continue;
                    }

                    // Reads the stored vendor group (field 3276). A non-empty value overrides the
                    // `VendorId` on the incoming item.
                    var vgId_str = _requestManager.GetFieldValue(li_id, 32, 3276);
                    var __vendorGroupId = vgId_str.ParseGuid();

                    // Reads the invoice already stored for the item (field 3230). It replaces the
                    // model's `InvoiceId` only when non-empty, and is also the invoice argument of
                    // the save.
                    var invoiceIdAfterSave = _requestManager.GetFieldValue(li_id, 32, 3230).ParseGuid();
                    if (invoiceIdAfterSave != Guid.Empty)
                    {
                        i.InvoiceId = invoiceIdAfterSave;
                    }

                    // Every saved item gets the check id when the check has one, which ties new
                    // items to this check.
                    if (checkId != Guid.Empty)
                    {
                        i.CheckId = checkId;
                    }
                    if (__vendorGroupId != Guid.Empty)
                    {
                        i.VendorId = __vendorGroupId;
                    }

                    // Each item is saved separately. Empty or unchanged deletions never reach this
                    // path.
                    SaveLineItem(invoiceIdAfterSave, i, null, null, checkId, onlyValidate);
                }
            }
        }

        /// <summary>
        /// Creates a Vendor Bill Payment from a Check if the Check's payee is a Vendor.
        /// </summary>
        /// <param name="checkModel">A client-side object describing an operating Check.</param>
        /// <param name="billPayment">The VendorBillPayment to apply the check's information to. </param>
        /// <returns> Void returns false, else true.</returns>
        private bool BillPaymentFromCheck(CheckObjectModel checkModel, ref VendorBillPayment billPayment)
        {
            // A null model returns false before anything is touched. `billPayment` keeps its `Id`,
            // and only the fields below are overwritten.
            if (checkModel == null)
            {
                return false;
            }

            // The payee key is parsed and its object type looked up. Only a Vendor payee fills the
            // payment, while vendor groups and other types return false.
            if (checkModel.Payee != null)
            {
                var payeeGuid = checkModel.Payee.Key.ParseGuid();
                var payeeObjectType = _requestManager.GetObjectType(payeeGuid);

                // Payment method is the payee, and the payee is a vendor.
                if (payeeObjectType == (int)StandardBillingObjectTypes.Vendor)
                {
                    // `HasBankAccount` is true only when the check's account has the Operating
                    // bank type.
                    var hasBankAccount = _requestManager.GetAccountType(checkModel.AccountId).AccountTypeId == (int)BankTypes.Operating;
                    billPayment.CheckId = checkModel.CheckGuid;
                    billPayment.VendorId = payeeGuid;
                    billPayment.AccountId = checkModel.AccountId;
                    billPayment.DateReceived = checkModel.CheckDate.ParseDate();
                    billPayment.Amount = checkModel.Amount;
                    // The payment type is stored as the description text of
                    // `BillingPaymentTypes.Check`, not as its number.
                    billPayment.VendorBillPaymentType = BillingPaymentTypes.Check.GetEnumDescription();
                    billPayment.ReferenceNumber = checkModel.CheckNumber;
                    billPayment.Notes = checkModel.Memo;
                    billPayment.ToBeDeleted = checkModel.ToBeDeleted;
                    billPayment.Distributions = checkModel.Distributions;
                    billPayment.HasBankAccount = hasBankAccount;
                    billPayment.ToBePrinted = checkModel.ToBePrinted;

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Loads the check and creates a reversing object for its linked record. It then writes a
        /// new check with a negated amount and negated line items, and marks the original and the
        /// linked reversal as voided. It returns the new void check's id, so `checkId` stays the
        /// original check throughout.
        /// </summary>
        public Guid VoidCheckRecord(Guid checkId, string voidDateStr, bool onlyValidate = false)
        {
            // `checkInfo` is this check's model, and it is changed below into the model of the
            // void check.
            var checkInfo = _requestManager.GetCheckObject(checkId, false);
            var voidDate = voidDateStr.ParseDate();

            // Void operating linked objects
            var shouldGenerateLinkedObject = checkInfo.LinkedObjectId.HasValue && checkInfo.LinkedObjectId.Value != Guid.Empty && checkInfo.LinkedObjectType.HasValue;
            var linkToGeneratedParent = false;
            var derivedLinkedObjectType = 0;
            // A reversal is made only when the check has a non-empty linked id and a linked type.
            // A check without them gets no reversal and no void flag on any linked object.
            if (shouldGenerateLinkedObject)
            {
                var createdLinkedObject = Guid.Empty;
                derivedLinkedObjectType = checkInfo.LinkedObjectType.Value;
                // Each branch replaces `LinkedObjectId` with the new reversing object, so the void
                // check and the void flag below point at the reversal instead of the original
                // linked record. Trust transactions are only validated and keep their link.
                switch (derivedLinkedObjectType)
                {
                    case (int)StandardBillingObjectTypes.VendorBill:
                        createdLinkedObject = CreateVendorBillPaymentForVoidCheck(checkInfo.LinkedObjectId.Value, voidDate, onlyValidate);
                        checkInfo.LinkedObjectId = createdLinkedObject;
                        break;
                    case (int)StandardBillingObjectTypes.Trust:
                        // A deposited trust transfer stops the void with an exception, before
                        // anything has been saved.
                        if (checkInfo.IsTrustBankTransferDeposited)
                        {
                            var entry1 = _requestManager.GetObjectTypeName(61, false);
                            var entry2 = _requestManager.GetObjectTypeName((int)StandardBillingObjectTypes.Trust, false);
                            throw new Exception($"The {entry1} cannot be voided because its linked {entry2} has been deposited.");
                        }
                        // `onlyValidate` is passed on, so validation runs reach the same checks
                        // without saving.
                        createdLinkedObject = CreateTrustBankTransferForVoidCheck(checkInfo.LinkedObjectId.Value, voidDate, onlyValidate);
                        checkInfo.LinkedObjectId = createdLinkedObject;
                        break;
                    case (int)StandardBillingObjectTypes.TrustTransaction:
                        // Throws if the user lacks editor rights on the account for the
                        // transaction type. The void check stays linked to the same trust
                        // transaction.
                        ValidateTrustTransactionCheck(checkInfo);
                        break;
                    case (int)StandardBillingObjectTypes.Receipt:
                        createdLinkedObject = CreateRefundForVoidCheck(checkInfo.LinkedObjectId.Value, voidDate, onlyValidate);
                        checkInfo.LinkedObjectId = createdLinkedObject;
                        break;
                    // Any other linked type gets no reversal. The second switch below finds no
                    // field for it either.
                    default:
                        break;
                }
            }
            
            // Line items of the original check. Each one gets a negated copy for the void check.
            var originalLineItems = _requestManager.GetCheckBaseLineItems(checkId);
            var originalInvoicedLineItems = new List<LineItemModel>();
            var lineItemsToVoid = new List<LineItemModel>();

            if (!originalLineItems.CollectionIsNullOrEmpty())
            {
                foreach (var originalLineItem in originalLineItems)
                {
                    // Originals without an invoice are collected in `originalInvoicedLineItems`.
                    // After the void check is written they get fields 3255 and 3256 set to "true".
                    if (originalLineItem.InvoiceId == Guid.Empty)
                    {
                        // We need to save the queried original line items again with updated properties
                        originalLineItem.IsNonBillable = true;
                        originalLineItem.HideFromInvoice = true;
                        originalInvoicedLineItems.Add(originalLineItem);
                    }

                    // Creation of new void line items                    
                    var lineItemToVoid = originalLineItem.Copy();

                    // Trailing elements must be emptied out.
                    lineItemToVoid.ID = String.Empty;
                    // The copy's ID, invoice and check are cleared, so it is saved as a new item
                    // tied to the new check rather than rewriting the original.
                    lineItemToVoid.InvoiceId = Guid.Empty;
                    lineItemToVoid.CheckId = Guid.Empty;

                    // Prices are negated, so a line priced 40 gives a void line priced -40.
                    lineItemToVoid.Price *= -1;
                    lineItemToVoid.ActualPrice *= -1;
                    // a line item is saved from its grid fields: the copy gets its own, with the negated prices
                    lineItemToVoid.GridFields = originalLineItem.GridFields.Select(g => new LineItemGridField
                    {
                        ItemType = g.ItemType,
                        ValueChanged = g.ValueChanged,
                        Value = g.ItemType == (int)BillingEntry.Rate ? lineItemToVoid.Price.ToString(CultureInfo.InvariantCulture)
                            : g.ItemType == (int)BillingEntry.ActualRate ? lineItemToVoid.ActualPrice.ToString(CultureInfo.InvariantCulture) : g.Value
                    }).ToList();

                    // Every original item gets a negated copy, whether or not it was invoiced.
                    lineItemsToVoid.Add(lineItemToVoid);
                }
            }
            
            // The original date and memo are captured here, because both fields are overwritten
            // just below.
            var originalCheckDate = checkInfo.CheckDate.ParseDate();
            var memo = checkInfo.Memo;

            // The memo starts with "Void of Check dated" and the original short date. For an
            // original memo "Rent", ". Original memo: Rent" is appended.
            checkInfo.Memo = $"Void of Check dated {originalCheckDate.ToShortDateString()}";

            // An empty or null original memo adds nothing after the date text.
            if (!string.IsNullOrEmpty(memo))
            {
                checkInfo.Memo = $"{checkInfo.Memo}. Original memo: {memo}";
            }

            // Set the object info.
            checkInfo.CheckDate = voidDateStr;
            // The amount is negated, so a check of 250 produces a void check of -250.
            checkInfo.Amount *= -1;
            // An empty `CheckGuid` makes `WriteCheck` create a new check. If that write fails, its
            // rollback may delete the new check.
            checkInfo.CheckGuid = Guid.Empty;
            // Reconciliation, trust transaction id and bank transaction id are cleared, so the
            // void check is saved unreconciled through `SaveCheck` rather than
            // `SaveReconciledCheck`.
            checkInfo.TrustTransactionId = Guid.Empty;
            checkInfo.IsCheckReconciled = false;
            checkInfo.PlaidTransactionId = string.Empty;

            // Set the Line items...
            checkInfo.LineItems = lineItemsToVoid;
            // `VoidOf` records the original check's id. `SaveCheckObject` passes it through to
            // `SaveCheck`.
            checkInfo.VoidOf = checkId;

            var errorMessage = string.Empty;
            var checkGuid = Guid.Empty;
            var transactionId = Guid.Empty;
            var savedVendorBillPaymentId = Guid.Empty;

            // Save the check object with thee generated line items...
            WriteCheck(checkInfo, out errorMessage, out checkGuid, out transactionId, out savedVendorBillPaymentId, onlyValidate, true, false);
            // `WriteCheck` can report an error without throwing. This turns that into an
            // exception, so the original check is not marked voided.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                throw new Exception(errorMessage);
            }

            // Update the old line items... We do not need the created void check to be in UIL
            var originalLineItemFieldsToChange = new CBKeyValuePairCollection();

            // Runs only after the void check was written. Both flags are set through one shared
            // field collection.
            if (!originalInvoicedLineItems.CollectionIsNullOrEmpty())
            {
                originalLineItemFieldsToChange.Add(new CBKeyValuePair()
                {
                    Key = NorleNiaBase.GetFieldId(32, 3255),
                    Value = "true"
                });
                originalLineItemFieldsToChange.Add(new CBKeyValuePair()
                {
                    Key = NorleNiaBase.GetFieldId(32, 3256),
                    Value = "true"
                });

                foreach (var originalToChange in originalInvoicedLineItems)
                {
                    // The shared field collection is saved on each original line item, one at a
                    // time.
                    _requestManager.SaveObject(new Guid(originalToChange.ID), 32, originalLineItemFieldsToChange.ToArray(), onlyValidate);
                }
            }

            // Now that we gotten the "void" objects, we must identify this Check as being voided.
            var newCheckFields = new CBKeyValuePairCollection();

            // Targets the original check by `checkId` as object type 61. The new void check's id
            // is stored in field 6161.
            var checkResponse = new CBObjectInfo()
            {
                ObjectType = 61,
                ObjectId = checkId.ToString()
            };

            // Field 6108 is set to "true", and field 1211 gets the "*** VOIDED ***" prefix
            // followed by the original memo, which may be empty.
            newCheckFields.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(61, 6108),
                Value = "true"
            });

            newCheckFields.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(61, 1211),
                Value = $"*** VOIDED *** {memo}"
            });

            newCheckFields.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(61, 6161),
                Value = checkGuid.ToString()
            });

            // For vendor bill links the payee key is also written to field 6156 of the original
            // check.
            if (shouldGenerateLinkedObject && derivedLinkedObjectType == (int)StandardBillingObjectTypes.VendorBill)
            {
                newCheckFields.Add(new CBKeyValuePair()
                {
                    Key = NorleNiaBase.GetFieldId(61, 6156),
                    Value = checkInfo.Payee.Key
                });
            }
            
            // The original check is updated only after the void check and line item changes are
            // saved.
            _requestManager.SaveObject(checkResponse, newCheckFields, false, null, null, onlyValidate, false);

            // Set void flag on target linked object...
            if (shouldGenerateLinkedObject && derivedLinkedObjectType != (int)StandardBillingObjectTypes.TrustTransaction)
            {
                // Picks the void field for the linked type: field 5761 of type 57, 7261 of type
                // 72, or 5108 of type 51. An unlisted type leaves the field id empty, and nothing
                // is saved.
                var voidFieldId = string.Empty;
                switch (derivedLinkedObjectType)
                {
                    case (int)StandardBillingObjectTypes.VendorBill:
                        voidFieldId = NorleNiaBase.GetFieldId(57, 5761);
                        break;
                    case (int)StandardBillingObjectTypes.Trust:
                        voidFieldId = NorleNiaBase.GetFieldId(72, 7261);
                        break;
                    case (int)StandardBillingObjectTypes.Receipt:
                        voidFieldId = NorleNiaBase.GetFieldId(51, 5108);
                        break;
                }

                // Skips the save when no field was chosen for the type.
                if (!string.IsNullOrEmpty(voidFieldId))
                {
                    var updatedLinkedObjectId = new CBObjectInfo();
                    updatedLinkedObjectId.ObjectType = derivedLinkedObjectType;
                    // Uses the `LinkedObjectId` set by the first switch, so the void check's id is
                    // stored on the newly created reversal object.
                    updatedLinkedObjectId.ObjectId = checkInfo.LinkedObjectId.Value.ToString();

                    var voidedFields = new CBKeyValuePairCollection();
                    voidedFields.Add(new CBKeyValuePair()
                    {
                        Key = voidFieldId,
                        Value = checkGuid.ToString()
                    });

                    _requestManager.SaveObject(updatedLinkedObjectId, voidedFields, false, null, null, onlyValidate, false);
                }
            }

            // Returns the id of the newly written void check.
            return checkGuid;
        }

        #region Custom for Trust Transaction Checks

        /// <summary>
        /// Throws unless the user has Editor access on the check's account for the right action.
        /// Trust-to-billing transactions need Disbursements and transfers between trust ledgers
        /// need Deposits. Any other trust transaction type passes with no rights check.
        /// </summary>
        public void ValidateTrustTransactionCheck(CheckObjectModel model)
        {
            // For trust-to-billing transactions, the message uses the plural Receipt type name.
            if (model.TrustTransactionType.Equals(TrustTransactionTypes.TrustToBilling))
            {
                var currentAccessRights = _requestManager.GetBankAccountSecurityRightsForUser(model.AccountId);
                if (!currentAccessRights.GetAccessRight(AccessRightType.Disbursements, AccessRightsLevel.Editor))
                {
                    var entityName = _requestManager.GetObjectTypeName((int)StandardBillingObjectTypes.Receipt, true);
                    throw new Exception($"User is unauthorized to manage {entityName} for this account");
                }
            }
            else if (model.TrustTransactionType.Equals(TrustTransactionTypes.TransferBetweenTrustLedger))
            {
                // For transfers between trust ledgers, the message uses the plural Trust type
                // name.
                var currentAccessRights = _requestManager.GetBankAccountSecurityRightsForUser(model.AccountId);
                if (!currentAccessRights.GetAccessRight(AccessRightType.Deposits, AccessRightsLevel.Editor))
                {
                    var entityName = _requestManager.GetObjectTypeName((int)StandardBillingObjectTypes.Trust, true);
                    throw new Exception($"User is unauthorized to manage {entityName} for this account");
                }
            }
        }

        #endregion

        #endregion


        #region Helpers

        /// <summary>
        /// Sorts the payee into a vendor or vendor group id and the linked object into one of four
        /// parent ids. It then saves through either `SaveReconciledCheck` or `SaveCheck`, and
        /// returns the saved check's id.
        /// </summary>
        public Guid SaveCheckObject(CheckObjectModel checkModel, bool onlyValidate = false)
        {
            // All six ids start as null. Only one payee id and one parent id can be set below, and
            // the rest reach `SaveCheck` as null.
            Guid? payeeVendorId = null, payeeVendorGroupId = null, parentReceiptId = null, parentTrustTransactionId = null, parentTrustBankTransferId = null, parentVendorBillPaymentId = null;
            string payee = null;
            bool saveLinked = false;

            // A payee of any other type, or with an empty key, sets neither payee id, but its
            // `Value` text is still passed on as `payee`.
            if (checkModel.Payee != null)
            {
                Guid payeeId = checkModel.Payee.Key.ParseGuid();
                if (payeeId != Guid.Empty)
                {
                    // Current functionality is only on vendors and vendor groups.
                    var payeeObjectType = _requestManager.GetObjectType(payeeId);
                    // Payees are only classified here as Vendor or VendorGroup.
                    if (payeeObjectType == (int)StandardBillingObjectTypes.Vendor)
                    {
                        payeeVendorId = payeeId;
                    }
                    else if (payeeObjectType == (int)StandardBillingObjectTypes.VendorGroup)
                    {
                        payeeVendorGroupId = payeeId;
                    }
                }

                payee = checkModel.Payee.Value;
            }

            // A null or empty linked id sets `saveLinked` instead of a parent id. A linked object
            // of any type not listed below sets no parent id and leaves `saveLinked` false.
            if (checkModel.LinkedObjectId.GetValueOrDefault() != Guid.Empty)
            {
                // Current functionality is on Vendor Bills, Receipts, Trust Transactions and Trust Transfers.
                var objectType = _requestManager.GetObjectType(checkModel.LinkedObjectId.Value);
                if (objectType == (int)StandardBillingObjectTypes.VendorBill)
                {
                    parentVendorBillPaymentId = checkModel.LinkedObjectId.Value;
                }
                else if (objectType == (int)StandardBillingObjectTypes.Receipt)
                {
                    parentReceiptId = checkModel.LinkedObjectId.Value;
                }
                else if (objectType == (int)StandardBillingObjectTypes.Trust)
                {
                    parentTrustBankTransferId = checkModel.LinkedObjectId.Value;
                }
                else if (objectType == (int)StandardBillingObjectTypes.TrustTransaction)
                {
                    parentTrustTransactionId = checkModel.LinkedObjectId.Value;
                }
            }
            else
            {
                // `saveLinked` is true only when the check has no linked object.
                saveLinked = true;
            }

            // The actual guid of the saved check object.
            var resultCheckGuid = Guid.Empty;

            // Reconciled checks bypass `SaveCheck`. Only the model and the payee text go to
            // `SaveReconciledCheck`, so the payee and parent ids found above are not passed.
            if (checkModel.IsCheckReconciled)
            {
                resultCheckGuid = SaveReconciledCheck(checkModel, payee, onlyValidate);
            }
            else
            {
                // This if statement will not be reached if the check is already reconciled.

                resultCheckGuid = SaveCheck(
                                                checkModel.CheckGuid,
                                                checkModel.CheckDate,
                                                checkModel.AccountId,
                                                checkModel.Amount,
                                                payeeVendorId,
                                                payeeVendorGroupId,
                                                parentTrustBankTransferId,
                                                parentVendorBillPaymentId,
                                                parentTrustTransactionId,
                                                parentReceiptId,
                                                checkModel.Memo,
                                                true,
                                                checkModel.CheckNumber,
                                                checkModel.Address,
                                                saveLinked,
                                                checkModel.PlaidTransactionId,
                                                checkModel.ToBePrinted,
                                                payee,
                                                onlyValidate,
                                                checkModel.VoidOf);
            }

            // The id from whichever save ran. `WriteCheck` copies it onto the model.
            return resultCheckGuid;
        }

        #endregion


        #region More Helpers

        /// <summary>
        /// Builds the field set for a product (object type 31) and saves it in one call. An empty
        /// `ObjectId` leaves the object id unset, so the product is saved as new. Any other value
        /// updates that product.
        /// </summary>
        public CBObjectData SaveProduct(ProductModel productModel, bool isBillingCodesStyle)
        {
            var fieldsToSave = new CBKeyValuePairCollection();

            bool isNew = true;

            // Income and expense accounts are written only when accounting is enabled and the
            // billing codes style is used.
            bool accountingEnabled = _requestManager.GetAccountingEnabled();

            var objInfo = new CBObjectInfo()
            {
                ObjectType = 31,
            };

            // A set `ObjectId` marks an edit. Edits trigger the in-use check that can freeze the
            // type fields below.
            if (productModel.ObjectId != Guid.Empty)
            {
                objInfo.ObjectId = productModel.ObjectId.ToString();
                isNew = false;
            }

            //If it's not a new one, we probably shouldn't be able to change the income and Expense Account  but the old code is already there so ... 
            if (accountingEnabled && isBillingCodesStyle)
            {
                // Each account key is added only when that account is present.
                if (productModel.IncomeAccount != null)
                {
                    fieldsToSave.Add(new CBKeyValuePair()
                    {
                        Key = NorleNiaBase.GetFieldId(31, 3104),
                        Value = productModel.IncomeAccount.Key
                    });
                }

                if (productModel.ExpenseAccount != null)
                {
                    fieldsToSave.Add(new CBKeyValuePair()
                    {
                        Key = NorleNiaBase.GetFieldId(31, 3105),
                        Value = productModel.ExpenseAccount.Key
                    });
                }
            }

            fieldsToSave.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(31, 1026),
                Value = productModel.Name
            });

            fieldsToSave.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(31, 1211),
                Value = productModel.Description
            });

            // Price is formatted with the invariant culture, so a price like 12.5 is always
            // written with a dot whatever the server's locale.
            fieldsToSave.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(31, 3102),
                Value = productModel.Price.ToString(CultureInfo.InvariantCulture)
            });

            fieldsToSave.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(31, 3103),
                Value = productModel.IsTaxable.ToString()
            });

            // Any product type other than Service is saved as the Item description.
            var type = ProductTypes.Item.GetEnumDescription();

            if (productModel.ProductType == (int)ProductTypes.Service)
            {
                type = ProductTypes.Service.GetEnumDescription();
            }

            bool billingCodeInUse = false;
            // since when editing product you cannot set a type, we set it as readonly in the UI, but here we just force it to not break true
            if (!isNew)
            {
                // For an existing product that is in use as a billing code, the stored type in
                // field 3106 is kept.
                billingCodeInUse = _requestManager.GetBillingCodeInUse(productModel.ObjectId);

                if (billingCodeInUse)
                {
                    // The stored text replaces the type computed above, so a request cannot change
                    // the type of a billing code already in use.
                    type = _requestManager.GetFieldValue(productModel.ObjectId, 31, 3106).ParseString(false);
                }
            }

            fieldsToSave.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(31, 3106),
                Value = type
            });

            // With a null `ExpenseType`, field 3107 is not sent at all. Otherwise any value other
            // than Charge is saved as the Item description.
            if (productModel.ExpenseType != null)
            {
                var expenseType = ProductExpenseTypes.Item.GetEnumDescription();

                if (productModel.ExpenseType == (int)ProductExpenseTypes.Charge)
                {
                    expenseType = ProductExpenseTypes.Charge.GetEnumDescription();
                }

                // since when editing product you cannot set a type, we set it as readonly in the UI, but here we just force it to not break true
                if (!isNew && billingCodeInUse)
                {
                    // For an in-use product the stored expense type (field 3107) is kept, like the
                    // product type above.
                    expenseType = _requestManager.GetFieldValue(productModel.ObjectId, 31, 3107).ParseString(false);
                }

                fieldsToSave.Add(new CBKeyValuePair()
                {
                    Key = NorleNiaBase.GetFieldId(31, 3107),
                    Value = expenseType
                });
            }

            // Category is sent only when set.
            if (productModel.Category != null)
            {
                fieldsToSave.Add(new CBKeyValuePair()
                {
                    Key = NorleNiaBase.GetFieldId(31, 2),
                    Value = productModel.Category.Value.ToString()
                });
            }


            fieldsToSave.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(31, 3108),
                Value = productModel.LEDESCode
            });

            // The field set is saved in one call.
            return _requestManager.SaveObject(objInfo, fieldsToSave, false);
        }

        /// <summary>
        /// Builds the field set for a tax item (object type 78) and saves it in one call. An empty
        /// `ObjectId` leaves the object id unset, so the item is saved as new.
        /// </summary>
        public CBObjectData SaveTaxItem(TaxItemModel taxItemModel)
        {
            var fieldsToSave = new CBKeyValuePairCollection();

            var objInfo = new CBObjectInfo()
            {
                ObjectType = 78
            };

            // A non-empty `ObjectId` targets that tax item.
            if (taxItemModel.ObjectId != Guid.Empty)
            {
                objInfo.ObjectId = taxItemModel.ObjectId.ToString();
            }

            // required fields.
            fieldsToSave.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(78, 1026),
                Value = taxItemModel.Name
            });

            fieldsToSave.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(78, 1211),
                Value = taxItemModel.Description
            });

            fieldsToSave.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(78, 7801),
                Value = taxItemModel.Rate.ToString(CultureInfo.InvariantCulture)
            });

            // only saving these fields for Taxes to be laster paied by the company.
            if (taxItemModel.Type == (int)TaxItemTypes.PayableToTaxAgency)
            {
                // Account, agency and jurisdiction are added only for items payable to a tax
                // agency. Other types send only name, description, rate and type.
                fieldsToSave.Add(new CBKeyValuePair()
                {
                    Key = NorleNiaBase.GetFieldId(78, 7806),
                    Value = taxItemModel.TaxAccount.ToString()
                });

                fieldsToSave.Add(new CBKeyValuePair()
                {
                    Key = NorleNiaBase.GetFieldId(78, 7804),
                    Value = taxItemModel.TaxAgency.ToString()
                });

                fieldsToSave.Add(new CBKeyValuePair()
                {
                    Key = NorleNiaBase.GetFieldId(78, 7807),
                    Value = taxItemModel.TaxJurisdiction
                });
            }

            // The type is stored as its integer value in text.
            fieldsToSave.Add(new CBKeyValuePair()
            {
                Key = NorleNiaBase.GetFieldId(78, 7802),
                Value = taxItemModel.Type.ToString()
            });

            // The fields are saved in one call, and its result is returned.
            return _requestManager.SaveObject(objInfo, fieldsToSave, false);
        }

        #endregion
    }
}
