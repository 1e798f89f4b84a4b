/*
 * Maps file explorer requests onto an item metadata store and a physical attachment directory:
 * each operation reads or changes item records through the data service and, where a file body
 * changes, reads or writes the matching disk file under _fileDirectory. Paths are virtual,
 * slash-separated collection paths. Item ids, object ids and paths are translated into each other
 * through repeated GetItem lookups, with a detour through RelatedItemId for client portal copies.
 * GetCollectionItems, rename and copy/move gather result items on the shared
 * _currentFileExplorerResponse field through AppendItemToResponse, while most other operations
 * build a fresh FileExplorerResponse and report data-service failures as error responses. New
 * names are kept unique by probing ItemExists and appending an ordinal, and a helper region
 * derives the largest allowed upload size from the web configuration.
 */
using Torlaro.FileSystem.Data;
using Domain.GalreTec;
using MesaUtilities;
using Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Configuration;
using System.Xml;

namespace Domain
{
   /// <summary>
   /// An instance holds the data services for one user plus a response field that several
   /// operations share, so the result of one call on an instance can still be in that field when
   /// the next call reads it.
   /// </summary>
   public class FileExplorerService : IFileExplorerService
   {
      /// <summary>
      /// _dataService is set by both constructors; _userService only by the session-based one, and
      /// it stays null after the connection-string constructor.
      /// </summary>
      readonly IFileSystemDataService _dataService;
      readonly IFileSystemUserService _userService;

      /// <summary>
      /// Root of the physical attachment store; every disk path in this class joins this directory
      /// with a relative path taken from an item record. It is replaced by a non-empty constructor
      /// argument or by the server configuration.
      /// </summary>
      readonly string _fileDirectory = @"C:\CB Files\Attachments";
      /// <summary>
      /// Response under construction for GetCollectionItems, RenameItem and the paste operations;
      /// AppendItemToResponse creates it lazily when it is null and adds items to it.
      /// </summary>
      FileExplorerResponse _currentFileExplorerResponse;

      /// <summary>
      /// Connection-string constructor: an empty or null fileDirectory keeps the default root, any
      /// other value replaces it.
      /// </summary>
      public FileExplorerService(Guid userId, string connectionString, string fileDirectory = "")
      {
         if (!string.IsNullOrEmpty(fileDirectory))
         {
            this._fileDirectory = fileDirectory;
         }
         _dataService = new FileSystemDataService(userId, connectionString);

      }

      /// <summary>
      /// Session constructor: resolves the config directory, loads the server config, and validates
      /// the session before the data service is built on top of the user service, so the data
      /// service only exists after GetUserSession has run.
      /// </summary>
      public FileExplorerService(UserData userData, ServerConfigOptions serverConfigOptions)
      {

         // Configure services
         serverConfigOptions.ServerConfigDirectory = FileSystemUtilities.GetServerConfigDirectory(serverConfigOptions.ServerConfigDirectory);

         var serverConfig = MesaUtilities.ServerConfig.Load(serverConfigOptions.ServerConfigDirectory);
         var serverConfigService = new ServerConfigService(serverConfig, serverConfigOptions);

         _userService = new FileSystemUserService(serverConfigService);

         // validate user session and connect user
         _userService.GetUserSession(userData.SessionId, userData.UserId);

         _dataService = new FileSystemDataService(_userService);

         // Replaces the field initializer's default root with the configured attachment directory.
         _fileDirectory = serverConfigService.GetFileDirectory();
      }

      /// <summary>
      /// carries out a quicksearch when user types into an active field
      /// </summary>
      /// <param name="currentCollectionPath">collection path being used to search</param>
      /// <param name="searchString">entered search string</param>
      /// <returns></returns>
      public List<FileExplorerItem> QuickSearch(string currentCollectionPath, string searchString)
      {
         // The data service receives the search string first and the collection path second, the
         // reverse of this method's parameters; each result record is converted to a
         // FileExplorerItem.
         return this._dataService.QuickSearch(searchString, currentCollectionPath).Select(item => item.ToFileExplorerItem()).ToList();
      }


      public FileExplorerItem FindMappedTypeFolder(Int32 objectType)
      {
         FileExplorerItem explorerItem = null;

         // Takes the first record with ItemType 0 whose ObjectType matches; if several match, only
         // the first one the data service returns is used, and null comes back when none does.
         var mappedTypeFolder = this._dataService.FilterItems(item => item.ItemType == 0 && item.ObjectType == objectType).FirstOrDefault();
         if (mappedTypeFolder != null)
         {
            explorerItem = mappedTypeFolder.ToFileExplorerItem();
         }

         return explorerItem;
      }


      public FileExplorerResponse GetCollectionItems(string targetPath = null, string specified = null)
      {
         // Replaces whatever response earlier calls left on this instance, so items appended by a
         // previous rename or paste are discarded.
         _currentFileExplorerResponse = new FileExplorerResponse()
         {
            CurrentFolderPath = targetPath
         };

         var items = _dataService.GetCollectionItemsWithChildren(targetPath, specified);

         // Hidden files are dropped before conversion, so the response can list fewer items than
         // the data service returned.
         _currentFileExplorerResponse.Items = items
             .Where(item => !item.IsHiddenFile())
             .Select(item => item.ToFileExplorerItem())
             .ToList();

         return _currentFileExplorerResponse;
      }

      public FileExplorerResponse CreateFolder(string collectionPath, string folderName)
      {
         // The name is made unique within the collection first, so creating an existing name
         // yields an ordinal-suffixed path from IncrementOrdinalFilePath instead of a conflict.
         var fullPath = CombineUniqueVirtualPath(collectionPath, folderName);
         var actionResult = this._dataService.CreateItem(fullPath, true, 0, -1);

         // The response echoes the requested folderName even when the path was given an ordinal;
         // the actual path is in the item's VirtualPath.
         return FinalizeCreateFolderResponse(folderName, actionResult);
      }

      public Guid GetObjectIdFromPath(string path, Boolean getClientPortalCopy = false)
      {//adding exception for Client Portal copies
         var itemFile = this._dataService.GetItem(path);

         if (itemFile != null)
         {
            // With getClientPortalCopy set, a portal copy that has a RelatedItemId resolves to the
            // original's ObjectId, and yields Guid.Empty if the original is missing or has none,
            // without falling back to the copy's own id. A copy with no RelatedItemId falls
            // through to its own ObjectId below.
            if (itemFile.IsClientPortalCopy.ParseBoolean() && getClientPortalCopy)
            {
               if (itemFile.RelatedItemId.HasValue)
               {
                  var originalFile = this._dataService.GetItem(itemFile.RelatedItemId.Value);

                  if (originalFile != null && originalFile.ObjectId.HasValue)
                  {
                     return originalFile.ObjectId.Value;
                  }

                  return Guid.Empty;
               }
            }
            //fallback to returning ObjectId in case the client portal gets messed and its not a Portal Copy
            if (itemFile.ObjectId.HasValue)
            {
               return itemFile.ObjectId.Value;
            }
         }

         // Guid.Empty stands for either an unknown path or a record without an ObjectId.
         return Guid.Empty;
      }

      public Guid GetObjectParentId(string path)
      {
         var itemFile = this._dataService.GetItem(path);

         if (itemFile != null)
         {
            if (itemFile.ParentObjectId.HasValue)
            {
               return itemFile.ParentObjectId.Value;
            }
         }

         // Guid.Empty when the path is unknown or the record has no parent object.
         return Guid.Empty;
      }

      public Int64 GetItemIdFromObjectId(Guid objectId)
      {
         var itemFile = this._dataService.GetItem(objectId);

         if (itemFile == null)
         {
            // -1 is the not-found value; callers must check for it before using the id.
            return -1;
         }

         return itemFile.ItemId;
      }

      public Guid GetObjectIdFromItemId(Int64 itemId, Boolean getOriginalIdForClientPortalCopy = false)
      {//adding exception for Client Portal copies
         var itemFile = this._dataService.GetItem(itemId);

         if (itemFile != null)
         {
            Boolean isClientPortalCopy = itemFile.IsClientPortalCopy.ParseBoolean();

            // Unlike GetObjectIdFromPath, the record's own non-empty ObjectId wins even when the
            // original is requested; the RelatedItemId lookup is reached only when the own id is
            // null or Guid.Empty.
            if (itemFile.ObjectId.HasValue)
            {
               //If this is called from Client Portal then we need to test if 
               //item was created from client portal or not.
               if (itemFile.ObjectId.Value != Guid.Empty)
               {
                  return itemFile.ObjectId.Value;
               }
            }

            if (isClientPortalCopy && getOriginalIdForClientPortalCopy)
            {
               if (itemFile.RelatedItemId.HasValue)
               {
                  var originalFile = this._dataService.GetItem(itemFile.RelatedItemId.Value);

                  if (originalFile != null)
                  {
                     if (originalFile.ObjectId.HasValue)
                     {
                        if (originalFile.ObjectId.Value != Guid.Empty)
                        {
                           return originalFile.ObjectId.Value;
                        }
                     }
                  }
               }
            }
         }

         // Guid.Empty when there is no record, no usable own id and no usable original id.
         return Guid.Empty;
      }

      public FileExplorerResponse CreateFolder(Int64 collectionItemId, string folderName)
      {
         // With collectionItemId of zero or less, folderName is used as the whole path and, unlike
         // the branch below, is not passed through the uniqueness check.
         var fullPath = folderName;

         if (collectionItemId > 0)
         {
            var collectionItem = this._dataService.GetItem(collectionItemId);

            if (collectionItem == null)
            {
               // An unknown positive id gives the default error response instead of creating the
               // folder at the top level.
               return FileExplorerErrorResponse();
            }

            fullPath = CombineUniqueVirtualPath(collectionItem.VirtualPath, fullPath);
         }

         var actionResult = this._dataService.CreateItem(fullPath, true, 0, -1);

         return FinalizeCreateFolderResponse(folderName, actionResult);
      }

      // Note: objType can be null and the top level folder will just be created as a regular folder with no object association
      public FileExplorerResponse CreateTopLevelFolder(string folderName, Int32? objType = null)
      {
         var actionResult = this._dataService.CreateTopLevelFolder(folderName, objType);

         return FinalizeCreateFolderResponse(folderName, actionResult);
      }

      public FileExplorerResponse AutoGenerateFolder(Guid objectId)
      {
         //genteate folder like the Data Service would. The folder could already exist, 
         //but the Data Service checks for folder existence before generating
         FileSystemActionResult actionResult;
         // SaveTorlaroObjectToItem returns the item id of the folder for objectId, whether newly
         // made or already present; the record is then reread to build the response.
         var itemId = this._dataService.SaveTorlaroObjectToItem(objectId);
         var createdItem = this._dataService.GetItem(itemId);

         if (createdItem != null)
         {
            // The result is reported as Created even when the folder already existed, because it
            // is rebuilt from the reread record rather than taken from the data service.
            actionResult = FileSystemActionResult.Created(createdItem.ItemId, createdItem.ObjectId, createdItem.VirtualPath);

            return FinalizeCreateFolderResponse(createdItem.Name, actionResult);
         }

         return FileExplorerErrorResponse("There was an error creating a folder for this record");
      }

      public FileExplorerResponse AssociateExistingFolder(string folderPath, Int32 objType, Guid objId)
      {
         var actionResult = this._dataService.AssociateExistingFolder(folderPath, objType, objId);

         // folderPath, not only the folder's own name, becomes the FileName of the returned item.
         return FinalizeCreateFolderResponse(folderPath, actionResult);
      }
      #region MOVING COPYING AND RENAMING

      //copy paste actions work on a single path AND oldschool vva current frames that use numerous paths for parameters
      public FileExplorerResponse CopyItem(string originPath, string destinationCollectionPath)
      {
         if (string.IsNullOrEmpty(originPath))
         {
            return FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError.InvalidSourcePath);
         }

         var itemPathList = new List<string> { originPath };
         // PasteItemList writes its outcome into _currentFileExplorerResponse, which is returned
         // afterwards: the pasted item on success, an error response on failure.
         this.PasteItemList(destinationCollectionPath, itemPathList, FileSystemHelper.FileExplorerAction.Copy);

         return this._currentFileExplorerResponse;
      }

      public FileExplorerResponse CopyItemList(string destinationCollectionPath, List<string> itemPaths)
      {
         // With an empty list PasteItemList does nothing, and the field is returned as earlier
         // calls left it.
         this.PasteItemList(destinationCollectionPath, itemPaths, FileSystemHelper.FileExplorerAction.Copy);

         return this._currentFileExplorerResponse;
      }

      public FileExplorerResponse MoveItem(string originPath, string destinationCollectionPath)
      {
         if (string.IsNullOrEmpty(originPath))
         {
            return FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError.InvalidSourcePath);
         }

         var itemPathList = new List<string> { originPath };
         this.PasteItemList(destinationCollectionPath, itemPathList, FileSystemHelper.FileExplorerAction.Move);

         return this._currentFileExplorerResponse;
      }

      public FileExplorerResponse MoveItemList(string destinationCollectionPath, List<string> itemPaths)
      {
         this.PasteItemList(destinationCollectionPath, itemPaths, FileSystemHelper.FileExplorerAction.Move);

         return this._currentFileExplorerResponse;
      }

      public FileExplorerResponse RenameItem(Int64 itemId, string newName)
      {
         // Ids of zero or below are refused before any data-service call.
         if (itemId <= 0)
         {
            return FileExplorerErrorResponse();
         }

         var renameResult = this._dataService.RenameItem(itemId, newName);
         // A failed rename returns the data service's description; on success the record is reread
         // by id and appended to the shared response, which this method does not reset.
         if (!renameResult.ActionSuccess())
         {
            return FileExplorerErrorResponse(renameResult.StatusDescription);
         }

         AppendItemToResponse(itemId);

         return this._currentFileExplorerResponse;
      }

      public FileExplorerResponse RenameItem(string itemPath, string newName)
      {
         var renamedItem = this._dataService.GetItem(itemPath);

         if (renamedItem == null)
         {
            return FileExplorerErrorResponse();
         }

         // Resolves the path to an id and defers to the id overload, so an unknown path gives the
         // same default error as a non-positive id.
         return RenameItem(renamedItem.ItemId, newName);
      }

      #endregion

      #region DELETE

      public FileExplorerResponse DeleteItem(string itemPath)
      {
         // DeleteSingleItem removes the record and hands the result to the physical file step
         // before the status is mapped to a response.
         var deleteResult = DeleteSingleItem(itemPath);
         return ProcessDeleteResult(deleteResult);
      }

      public FileExplorerResponse DeleteItem(Int64 itemId)
      {
         var deleteResult = DeleteSingleItem(itemId);
         return ProcessDeleteResult(deleteResult);
      }

      public FileExplorerResponse DeleteItemList(long[] itemIds)
      {
         // Select with ToList runs every deletion even after one fails, so later items are still
         // deleted; only the combined outcome is reported.
         var deleteSuccess = itemIds.Select(DeleteSingleItem).ToList();
         return ProcessDeleteResult(deleteSuccess);
      }

      public FileExplorerResponse DeleteItemList(string[] itemPaths)
      {
         var deleteSuccess = itemPaths.Select(DeleteSingleItem).ToList();
         return ProcessDeleteResult(deleteSuccess);
      }

      /// <summary>
      /// Success gives an empty response; status 403 maps to DeleteForbidden and any other failure
      /// to DeleteFailed.
      /// </summary>
      static FileExplorerResponse ProcessDeleteResult(FileSystemActionResult deleteResult)
      {
         if (deleteResult.ActionSuccess())
         {
            return new FileExplorerResponse();
         }

         // Forbidden
         if (deleteResult.StatusCode == 403)
         {
            return FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError.DeleteForbidden);
         }

         return FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError.DeleteFailed);
      }

      static FileExplorerResponse ProcessDeleteResult(List<FileSystemActionResult> deleteResults)
      {
         // An empty list counts as success, because All is true when there are no elements.
         if (deleteResults.All(r => r.ActionSuccess()))
         {
            return new FileExplorerResponse();
         }

         // Forbidden
         var isForbidden = deleteResults.Any(r => r.StatusCode == 403);
         // One forbidden deletion outranks all other failures: if any result is 403 the whole
         // batch reports DeleteForbidden.
         if (isForbidden)
         {
            return FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError.DeleteForbidden);
         }

         return FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError.DeleteFailed);
      }
      #endregion

      public FileExplorerResponse GetClientPortalCopyByOriginalObjectId(Guid objectId)
      {
         // This one preset 404 response serves every failure path below.
         var resultResponse = new FileExplorerResponse()
         {
            StatusCode = 404,
            ErrorMessage = "Get Client Portal copy request invalid."
         };

         if (objectId == Guid.Empty)
         {
            return resultResponse;
         }

         var originalItem = this._dataService.GetItem(objectId);

         if (originalItem == null)
         {
            return resultResponse;
         }

         // The portal copy is the item whose RelatedItemId points at the original's ItemId; the
         // response carries its id and path but not its ObjectId.
         var clientPortalItem = this._dataService.GetItemByRelatedItemId(originalItem.ItemId);

         if (clientPortalItem != null)
         {
            return new FileExplorerResponse()
            {
               Items = {
                  new FileExplorerItem()
                  {
                     FileName = Path.GetFileName(clientPortalItem.VirtualPath),
                     VirtualPath = clientPortalItem.VirtualPath,
                     ItemId = clientPortalItem.ItemId
                  }
               }
            };
         }

         return resultResponse;
      }

      public FileExplorerResponse Upload(string collectionPath, MesaFile uploadedFile, Boolean overwriteExisting = false, Boolean isClientPortalCopy = false)
      {
         // A missing collection path or file is reported as status 404 instead of throwing.
         if (string.IsNullOrEmpty(collectionPath) || uploadedFile == null)
         {
            return new FileExplorerResponse()
            {
               StatusCode = 404,
               ErrorMessage = "Upload request invalid."
            };
         }

         FileExplorerResponse response = null;
         // The target is built by plain concatenation, e.g. 'Reports' and 'a.docx' give
         // 'Reports/a.docx', and existence is checked against that exact path.
         var targetFilePath = collectionPath + "/" + uploadedFile.FileName;
         var existingFile = this._dataService.GetItem(targetFilePath);

         //file with the same name does not exist -- process upload in a new file record
         if (existingFile == null)
         {
            // append '(n)' to the end of the virtual path if there's a naming collision
            // e.g. 'New Text Document (1).docx' if New Text Document already exists and this is the second
            // time a document is created
            var uniqueVirtualPath = EnsureUniqueVirtualPath(targetFilePath);
            //Note - For new file uploads, default the Media_Type to Windows_File(2)
            var actionResult = this._dataService.CreateItem(uniqueVirtualPath, false, uploadedFile.FileSize, 2, isClientPortalCopy);

            // A failed record creation returns before anything is written to disk.
            if (!actionResult.ActionSuccess())
            {
               return new FileExplorerResponse()
               {
                  StatusCode = actionResult.StatusCode,
                  ErrorMessage = actionResult.StatusDescription
               };
            }

            // A successful result must still carry the relative disk path; without it there is no
            // location for the bytes.
            if (string.IsNullOrEmpty(actionResult?.ResultFileAction?.CreateFilePath))
            {
               return new FileExplorerResponse()
               {
                  StatusCode = actionResult.StatusCode,
                  ErrorMessage = "A problem occurred while saving file metadata."
               };
            }

            // write the destination file only after the Item record was created successfully
            var path = Path.Combine(_fileDirectory, actionResult.ResultFileAction.CreateFilePath);
            FileSystemUtilities.VerifyPathDirectories(path);
            File.WriteAllBytes(path, uploadedFile.FileContents_Bytes);

            // Update the custom properties of the word document.
            _ = this._dataService.UpdateWordDocumentProperties(uniqueVirtualPath, _fileDirectory).ActionSuccess();

            //newly uploaded files produce valid upsert results. Should include an Object Id (or zero guid)
            response = new FileExplorerResponse();
            // The Word property update above runs after the bytes are on disk and its result is
            // discarded, so it cannot fail the upload. The item uses the path the data service
            // reports, which can differ from targetFilePath after the uniqueness step, and
            // includes the ObjectId from the create result.
            response.Items.Add(new FileExplorerItem()
            {
               FileName = Path.GetFileName(actionResult.ItemVirtualPath),
               VirtualPath = actionResult.ItemVirtualPath,
               ItemId = actionResult.ItemId,
               ObjectId = actionResult.ObjectId,
            });
         }
         //Overwrite - Save the file in an existing document
         else if (overwriteExisting)
         {
            //First save the file in file directory
            var path = Path.Combine(_fileDirectory, existingFile.GetDiskPath());
            // Order is the reverse of the new-file branch: the disk file is written first, then
            // the existing record's size and modified time are updated, the time in UTC.
            FileSystemUtilities.VerifyPathDirectories(path);
            File.WriteAllBytes(path, uploadedFile.FileContents_Bytes);

            // update the existing system Item record to reflect changes to file size and modified date
            this._dataService.UpdateItemProperties(targetFilePath, uploadedFile.FileSize, null, DateTime.UtcNow, null, null);

            response = new FileExplorerResponse();
            // The overwrite response carries the existing ItemId but no ObjectId.
            response.Items.Add(new FileExplorerItem()
            {
               FileName = Path.GetFileName(targetFilePath),
               VirtualPath = targetFilePath,
               ItemId = existingFile.ItemId
            });
         }

         //no Overwrite was declared, but there is a file wih a matching filename. registers should be aware of this winning and autocancel
         else
         {
            // A name collision without overwriteExisting returns the PasteWouldOverride error and
            // writes nothing.
            response = FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError.PasteWouldOverride);
         }

         return response;
      }

      #region LOCK AND ASSOCIATE

      public FileExplorerResponse UnlockFile(string path, Guid? token)
      {
         var result = _dataService.RemoveItemLock(path, token);
         var status = result.StatusCode;
         // Any 2xx status counts as unlocked, e.g. 204; for any other status the data service's
         // description becomes ErrorMessage. The status code is passed through in both cases.
         var successfulUnlock = status >= 200 && status < 300;
         var message = "";

         if (!successfulUnlock)
         {
            message = result.StatusDescription;
         }

         return new FileExplorerResponse()
         {
            StatusCode = result.StatusCode,
            ErrorMessage = message
         };
      }


      public FileExplorerResponse AssociateDocuments(string collectionPath, List<DocumentsFile> documentFiles)
      {
         var fileExplorerResponse = new FileExplorerResponse();
         var errorResponse = new FileExplorerResponse()
         {
            StatusCode = 404,
            ErrorMessage = "Associate request invalid."
         };

         // The collection must exist as a record, because its ItemId becomes the ParentItemId of
         // every associated file.
         if (string.IsNullOrEmpty(collectionPath) || documentFiles == null)
         {
            return errorResponse;
         }

         var parentCollection = this._dataService.GetItem(collectionPath);

         if (parentCollection == null)
         {
            return errorResponse;
         }

         foreach (var file in documentFiles)
         {
            // Entries without an object id are skipped silently and get no response item.
            if (file.Id == Guid.Empty)
            {
               continue;
            }

            var targetFilePath = collectionPath + "/" + file.Name;

            // append '(n)' to the end of the virtual path if there's a naming collision
            // e.g. 'New Text Document (1).docx' if New Text Document already exists and this is the second
            // time a document is created
            var uniqueVirtualPath = EnsureUniqueVirtualPath(targetFilePath);
            // Only a parsed date other than DateTime.MinValue is copied onto the record; otherwise
            // FileDate is left unset here.
            var fileDate = file.FileDate.ParseDate();

            // The record links the document object, its linked parent object and the parent
            // collection; ContentLength comes from the caller's metadata, not from a disk file.
            var item = new FileSystemItem()
            {
               ObjectId = file.Id,
               ObjectType = file.ObjectType,
               ParentObjectId = file.LinkedToId,
               ParentItemId = parentCollection.ItemId,
               ItemType = 2,
               VirtualPath = uniqueVirtualPath,
               Name = file.Name,
               ContentLength = file.FileSize,
               FileExtension = Path.GetExtension(file.Name).Trim(),
            };

            if (fileDate != DateTime.MinValue)
            {
               item.FileDate = fileDate;
            }

            // Path.GetExtension returns everything after the last dot, so a name like 'Scan.final
            // report' yields '.final report'; an extension containing a space is stored as null.
            if (item.FileExtension.Contains(" "))
            {
               item.FileExtension = null;
            }

            var actionResult = this._dataService.AssociateFile(item);

            if (!actionResult.ActionSuccess())
            {
               // If the associated Metadata exists, but no file, don't create File System Item record
               if (actionResult.StatusCode != 404)
               {
                  continue;
               }

               // If this direct creation also fails, the loop stops and an error response replaces
               // everything gathered so far, although files handled earlier remain associated.
               actionResult = this._dataService.CreateFileSystemItemRecord(item);

               if (actionResult.ActionSuccess())
               {
                  fileExplorerResponse.Items.Add(new FileExplorerItem()
                  {
                     FileName = Path.GetFileName(actionResult.ItemVirtualPath),
                     VirtualPath = actionResult.ItemVirtualPath,
                  });
                  continue;
               }
               else
               {
                  //alert for sad panda
                  return new FileExplorerResponse()
                  {
                     StatusCode = actionResult.StatusCode,
                     ErrorMessage = actionResult.StatusDescription
                  };
               }
            }

            // Response items from this method carry only a name and a path, no ids.
            fileExplorerResponse.Items.Add(new FileExplorerItem()
            {
               FileName = Path.GetFileName(actionResult.ItemVirtualPath),
               VirtualPath = actionResult.ItemVirtualPath
            });
         }

         return fileExplorerResponse;
      }



      #endregion

      public FileExplorerDownload Download(string targetItemPath)
      {
         var itemFile = this._dataService.GetItem(targetItemPath);

         if (itemFile == null)
         {
            // Null, not an error response, signals an unknown path.
            return null;
         }

         // The attachment root and the record's disk path are joined with the virtual-path
         // combiner.
         var diskPath = FileSystemUtilities.CombineVirtualPath(_fileDirectory, itemFile.GetDiskPath());

         // A record whose disk file is absent is treated the same as an unknown path.
         if (!File.Exists(diskPath))
         {
            return null;
         }

         // Update the custom properties of the word document.
         _ = this._dataService.UpdateWordDocumentProperties(itemFile, _fileDirectory).ActionSuccess();

         // The Word properties above are refreshed in the disk file before the stream is opened,
         // so the download includes them; the result of that update is ignored.
         var friendlyFileName = itemFile.GetFileName();

         // The stream is opened read-only with read sharing and handed over to the caller, who
         // must dispose it.
         return new FileExplorerDownload()
         {
            DiskPath = diskPath,
            FriendlyFileName = friendlyFileName,
            OutputStream = new FileStream(diskPath, FileMode.Open, FileAccess.Read, FileShare.Read)
         };
      }

      public FileExplorerDownload DownloadArchive(List<string> filePathList)
      {
         // Unknown paths and collections are dropped, so folders in the list add nothing to the
         // archive.
         var files = filePathList.Select(targetItemPath => this._dataService.GetItem(targetItemPath))
            .Where(targetItem => targetItem != null && !targetItem.IsCollection())
            .ToList();

         // The archive name comes from the parent of the first path even if that path was dropped;
         // the list must hold at least one entry.
         var parentCollectionPath = FileSystemUtilities.GetParentCollectionPath(filePathList[0]);
         // Slashes become underscores and every character other than letters, digits and
         // underscore is removed, e.g. 'Clients/Acme Corp' becomes 'Clients_AcmeCorp'.
         var sanitizedFolderName = Regex.Replace(parentCollectionPath.Replace("/", "_"), "[^0-9a-zA-Z_]+", "");

         // The "s" format gives local time as yyyy-MM-ddTHH:mm:ss, colons included.
         var friendlyArchiveName = $"TorlaroFilePackage-{sanitizedFolderName}-{DateTime.Now:s}.zip";

         // The whole archive is built in a MemoryStream, so its size is bounded by available
         // memory.
         var outputFile = new FileExplorerDownload()
         {
            FriendlyFileName = friendlyArchiveName,
            OutputStream = new MemoryStream()
         };

         // Leave the stream open after disposing zip archive so it can be written to http stream
         using (var archive = new ZipArchive(outputFile.OutputStream, ZipArchiveMode.Create, true))
         {
            foreach (var file in files)
            {
               var diskPath = FileSystemUtilities.CombineVirtualPath(_fileDirectory, file.GetDiskPath());
               // Each entry is named with the file's friendly name; CreateEntryFromFile reads the
               // disk file, so a record whose file is gone throws here.
               _ = archive.CreateEntryFromFile(diskPath, file.GetFileName());
            }
         }

         // Disposing the archive writes the zip's central directory, so the rewind happens after
         // it, letting the caller read the stream from its first byte.
         outputFile.OutputStream.Seek(0, SeekOrigin.Begin);

         return outputFile;
      }

      /// <summary>
      /// On success the response lists a single folder item named folderName, with the local
      /// current time as DateModified and the path from the action result; otherwise the data
      /// service's description becomes the error.
      /// </summary>
      static FileExplorerResponse FinalizeCreateFolderResponse(string folderName, FileSystemActionResult actionResult)
      {
         if (actionResult.ActionSuccess())
         {
            return new FileExplorerResponse()
            {
               Items = new List<FileExplorerItem>() { new FileExplorerItem() {
                           FileName = folderName,
                           FileType = "Folder",
                           DateModified = DateTime.Now,
                           VirtualPath = actionResult.ItemVirtualPath } }
            };
         }

         return FileExplorerErrorResponse(actionResult.StatusDescription);
      }

      #region Client Portal calls

      public FileExplorerResponse UpdateRelatedItemId(Int64 portalCopyItemId, Int64 originalItemId)
      {
         var resultResponse = new FileExplorerResponse()
         {
            StatusCode = 404,
            ErrorMessage = "Update related item request invalid."
         };

         var portalFile = this._dataService.GetItem(portalCopyItemId);

         if (portalFile == null)
         {
            return resultResponse;
         }

         // Both items must exist; either one missing gives the preset 404 response and nothing is
         // changed.
         var originalFile = this._dataService.GetItem(originalItemId);

         if (originalFile == null)
         {
            return resultResponse;
         }

         // The id is set on the loaded record and the whole record is passed to UpdateRelatedItem.
         portalFile.RelatedItemId = originalItemId;
         var actionResult = this._dataService.UpdateRelatedItem(portalFile);

         if (!actionResult.ActionSuccess())
         {
            return FileExplorerErrorResponse(actionResult.StatusDescription);
         }

         // Success is an empty response with no items.
         return new FileExplorerResponse()
         {
         };
      }

      public FileExplorerResponse UpdateItemName(Int64 itemId, string newName)
      {
         var resultResponse = new FileExplorerResponse()
         {
            StatusCode = 404,
            ErrorMessage = "Update item name request invalid."
         };

         // The name is passed straight to the data service, and only its failure description is
         // surfaced.
         var actionResult = this._dataService.UpdateItemName(itemId, newName);

         if (!actionResult.ActionSuccess())
         {
            return FileExplorerErrorResponse(actionResult.StatusDescription);
         }

         return new FileExplorerResponse()
         {
         };
      }
      #endregion

      /// <summary>
      /// Pastes each path in order into destinationCollectionPath and stops at the first failure,
      /// replacing the shared response with an error; paths handled before the failure stay moved
      /// or copied.
      /// </summary>
      private void PasteItemList(
         string destinationCollectionPath,
         IEnumerable<string> itemPaths,
         FileSystemHelper.FileExplorerAction fileExplorerAction)
      {
         foreach (var originPath in itemPaths)
         {
            if (string.IsNullOrEmpty(originPath))
            {
               // An empty path anywhere in the list aborts the rest and discards the items
               // appended so far.
               this._currentFileExplorerResponse = FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError.InvalidSourcePath);
               return;
            }

            var originalFileName = Path.GetFileName(originPath);
            // The target keeps the source's last path segment from Path.GetFileName, placed under
            // the destination collection.
            var targetPath = FileSystemUtilities.CombineVirtualPath(destinationCollectionPath, originalFileName);

            // Pasting an item into the collection it already sits in changes nothing and only
            // reports the item.
            if (originPath == targetPath)
            {
               AppendItemToResponse(targetPath);
               continue;
            }

            var isUnchecked = false;

            // An existing target switches to unchecked mode, which overwrites instead of renaming;
            // a free target goes through EnsureUniqueVirtualPath, which returns it unchanged
            // unless it has become taken in between.
            if (!IsUniqueVirtualPath(targetPath))
            {
               //mark the file actions as unchecked to bypass naming conflicts
               isUnchecked = true;
            }
            else
            {
               targetPath = EnsureUniqueVirtualPath(targetPath);
            }

            // Preset success result, kept only when the action is neither Move nor Copy.
            var pasteResult = new FileSystemActionResult(
                0, null, "", 200, "", ""
            );
            if (fileExplorerAction == FileSystemHelper.FileExplorerAction.Move)
            {
               // Moves are done entirely by the data service; no disk file is touched in this
               // class.
               pasteResult = this._dataService.MoveItem(originPath, targetPath, isUnchecked);
            }
            else if (fileExplorerAction == FileSystemHelper.FileExplorerAction.Copy)
            {//attempting to split copy actions by overwrite/non-overwrite to avoid conflict datetime errors
             //new TorlaRo logic doesn't seem to overwrite live metadata, so changing ItemMode
               if (isUnchecked)
               {

                  // Overwriting copy: both records must exist, and the source file's bytes replace
                  // the destination's disk file while the destination record keeps its ids.
                  var sourceItem = this._dataService.GetItem(originPath);
                  var destItem = this._dataService.GetItem(targetPath);
                  //write source file contents in destination file. 
                  var sourceFilePath = Path.Combine(_fileDirectory, sourceItem.GetDiskPath());
                  var destFilePath = Path.Combine(_fileDirectory, destItem.GetDiskPath());
                  using var sourceFileStream = new FileStream(sourceFilePath, FileMode.Open);
                  // The whole file is read into one buffer sized from the stream length cast to
                  // int.
                  int numBytesToRead = (int)sourceFileStream.Length;
                  Byte[] buffer = new byte[numBytesToRead];
                  sourceFileStream.Read(buffer, 0, numBytesToRead);
                  File.WriteAllBytes(destFilePath, buffer);
                  //run file size calc
                  this._dataService.UpdateItemProperties(targetPath, numBytesToRead, null, DateTime.UtcNow);
                  // Size and modified time are updated on the destination record before the
                  // Overwritten result is built from it.
                  pasteResult = FileSystemActionResult.Overwritten(destItem.ItemId, destItem.ObjectId, destItem.VirtualPath);
               }
               else
               {
                  // Non-overwriting copy: the data service creates the new record and returns
                  // relative disk paths for the new file and its source; the bytes are copied here
                  // only when that succeeded, and the Word properties are refreshed afterwards.
                  pasteResult = this._dataService.CopyItem(originPath, targetPath, true, isUnchecked);

                  if (pasteResult.ActionSuccess())
                  {
                     var newItemFilePath = Path.Combine(_fileDirectory, pasteResult.ResultFileAction.CreateFilePath);
                     FileSystemUtilities.VerifyPathDirectories(newItemFilePath);

                     using (var fileStream = new FileStream(Path.Combine(_fileDirectory, pasteResult.ResultFileAction.CopySourceFilePath), FileMode.Open))
                     {
                        int numBytesToRead = (int)fileStream.Length;
                        Byte[] buffer = new byte[numBytesToRead];
                        fileStream.Read(buffer, 0, numBytesToRead);
                        File.WriteAllBytes(newItemFilePath, buffer);
                     }
                     // Update the custom properties of the word document.
                     this._dataService.UpdateWordDocumentProperties(pasteResult.ItemVirtualPath, _fileDirectory);
                  }

               }
            }

            // A failed step stops the loop; the error replaces the items already gathered.
            if (!pasteResult.ActionSuccess())
            {
               this._currentFileExplorerResponse = FileExplorerErrorResponse(pasteResult.StatusDescription);
               return;
            }

            // Each successful paste is reread by its final path and appended to the shared
            // response.
            AppendItemToResponse(targetPath);
         }
      }

      void AppendItemToResponse(Int64 itemId)
      {
         // An unknown id appends nothing.
         var responseItem = this._dataService.GetItem(itemId);

         if (responseItem == null)
         {
            return;
         }

         AppendItemToResponse(responseItem);
      }

      void AppendItemToResponse(string itemPath)
      {
         var responseItem = this._dataService.GetItem(itemPath);

         if (responseItem == null)
         {
            return;
         }

         AppendItemToResponse(responseItem);
      }

      void AppendItemToResponse(FileSystemItem responseItem)
      {
         if (responseItem == null)
         {
            return;
         }

         if (this._currentFileExplorerResponse == null)
         {
            // Created lazily when no response exists yet, with CurrentFolderPath taken from the
            // directory of the first item appended.
            this._currentFileExplorerResponse = new FileExplorerResponse()
            {
               CurrentFolderPath = FileSystemUtilities.GetFixedDirectoryName(responseItem.VirtualPath)
            };
         }

         var hasChildren = false;

         // Children are only counted for collections, and only children with types 0, 1 or 3
         // count.
         if (responseItem.IsCollection())
         {
            hasChildren = this._dataService.ItemHasChildren(responseItem.ItemId, new int[] { 0, 1, 3 });
         }

         this._currentFileExplorerResponse.Items.Add(responseItem.ToFileExplorerItem(hasChildren));
      }

      private FileSystemActionResult DeleteSingleItem(string itemPath)
      {
         var result = this._dataService.DeleteItem(itemPath);
         // The deletion result and the attachment root are passed on so the disk side of the
         // deletion is carried out before the result returns.
         FileSystemUtilities.ProcessPhysicalFileActions(result, _fileDirectory);

         return result;
      }

      private FileSystemActionResult DeleteSingleItem(Int64 itemId)
      {
         var result = this._dataService.DeleteItem(itemId);
         FileSystemUtilities.ProcessPhysicalFileActions(result, _fileDirectory);

         return result;
      }

      static FileExplorerResponse FileExplorerErrorResponse(string errorMessage)
      {
         return FileSystemHelper.FileExplorerErrorResponse(errorMessage);
      }

      static FileExplorerResponse FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError errorType = FileSystemHelper.FileExplorerServiceError.Default)
      {
         // Called with no argument, this gives the Default error; both overloads delegate to
         // FileSystemHelper.
         return FileSystemHelper.FileExplorerErrorResponse(errorType);
      }

      /// <summary>
      /// Probes ItemExists and, while the path is taken, replaces it with IncrementOrdinalFilePath
      /// of itself; the first free path is returned, and the loop ends only when one is found.
      /// </summary>
      string EnsureUniqueVirtualPath(string virtualPath)
      {
         while (true)
         {
            var uniqueName = virtualPath;

            if (!this._dataService.ItemExists(uniqueName))
            {
               return uniqueName;
            }
            else
            {
               virtualPath = FileSystemUtilities.IncrementOrdinalFilePath(uniqueName);
            }
         }
      }

      bool IsUniqueVirtualPath(string virtualPath)
      {
         if (this._dataService.ItemExists(virtualPath))
         {
            return false;
         }
         return true;
      }

      //2019-04-05 next two methods exist to see if a file name is already in use in a path
      public bool IsUniqueVirtualPath(string folder, string filename)
      {
         // True when no item exists at the folder and file name joined by the virtual-path
         // combiner.
         var virtualPath = FileSystemUtilities.CombineVirtualPath(folder, filename);
         if (this._dataService.ItemExists(virtualPath))
         {
            return false;
         }
         return true;
      }
      string CombineUniqueVirtualPath(params string[] pathParts)
      {
         // Joins the parts with the virtual-path combiner, then hands the result to
         // EnsureUniqueVirtualPath.
         string targetPath = FileSystemUtilities.CombineVirtualPath(pathParts);

         return EnsureUniqueVirtualPath(targetPath);
      }


      #region Helper

      /// <summary>
      /// Reads httpRuntime maxRequestLength, which is given in kilobytes, and converts it to bytes.
      /// </summary>
      private Int64 GetMaxRequestLengthBytes()
      {
         //bytes
         try
         {
            var section = (HttpRuntimeSection)ConfigurationManager.GetSection("system.web/httpRuntime");
            if (section != null)
            {
               var maxRequestLengthKB = section.MaxRequestLength;//kb
               // Values over 2097152 KB are capped at 2147483648 bytes, which equals 2097152 ×
               // 1024; e.g. 4096 KB becomes 4194304 bytes.
               if (maxRequestLengthKB > 2097152)
               {
                  return 2147483648;
               }
               return (maxRequestLengthKB * 1024L);
            }
         }
         catch (Exception)
         {
         }
         // Returned when the section is missing or reading it throws.
         return 4096000;//4mb
      }

      private Int64 GetMaxAllowedContentLengthBytes()
      {
         //bytes
         try
         {
            // Loads web.config from the application root as XML; with XmlResolver null, no
            // external resources referenced by the document are fetched.
            using (StreamReader objReader = new StreamReader(HttpRuntime.AppDomainAppPath + "/web.config"))
            {
               XmlDocument vXml = new XmlDocument();
               vXml.XmlResolver = null;
               vXml.LoadXml(objReader.ReadToEnd());

               // Only the first requestLimits element is read, and the attribute name must match
               // exactly.
               if (vXml.GetElementsByTagName("requestLimits").Count > 0)
               {
                  var lengthAttribute = vXml.GetElementsByTagName("requestLimits")[0]
                     .Attributes.Cast<XmlAttribute>()
                     .FirstOrDefault(attribute => attribute.Name.Equals("maxAllowedContentLength"));
                  if (lengthAttribute != null)
                  {
                     var maxValueBytes = lengthAttribute.Value.ParseLong();//bytes
                     // Values of zero or below fall through to the default; larger ones are capped
                     // at 4294967295, the largest unsigned 32-bit value.
                     if (maxValueBytes > 0)
                     {
                        if (maxValueBytes > 4294967295)
                        {
                           return 4294967295;
                        }
                        return maxValueBytes;
                     }
                  }
               }
            }
         }
         catch (Exception)
         {
         }
         // Used when the file, element or attribute is missing, the value is not positive, or
         // reading throws.
         return 30000000;// 30mb default max length
      }

      public Int64 GetMaxAllowedFileUploadSizeBytes()
      {
         //bytes
         var maxContentLength = GetMaxAllowedContentLengthBytes();
         var maxRequestLength = GetMaxRequestLengthBytes();

         // The smaller of the two limits wins, e.g. 30000000 bytes against 4096 KB (4194304 bytes)
         // returns 4194304.
         if (maxContentLength < maxRequestLength)
         {
            return maxContentLength;
         }
         return maxRequestLength;
      }
      #endregion
   }
}
