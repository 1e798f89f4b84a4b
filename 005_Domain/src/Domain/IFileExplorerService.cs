/*
 * Contract for a file explorer that works on collection paths and numeric item ids. It covers
 * searching, listing, creating, copying, moving, renaming, deleting, uploading, unlocking and
 * downloading items. It also maps between items, paths and object Guids. Most operations return a
 * FileExplorerResponse, while the two download calls return a FileExplorerDownload. Several
 * operations come in overloads that take either a path string or a long item id.
 */
using MesaUtilities;
using Models;
using System;
using System.Collections.Generic;

namespace Domain
{
    public interface IFileExplorerService
    {
        List<FileExplorerItem> QuickSearch(string currentCollectionPath, string searchString);

        FileExplorerItem FindMappedTypeFolder(int objectType);

        FileExplorerResponse GetClientPortalCopyByOriginalObjectId(Guid objectId);

        /// <summary>
        /// Both arguments are optional and default to null, so a caller can list items without
        /// giving a target path.
        /// </summary>
        FileExplorerResponse GetCollectionItems(string targetPath = null, string specified = null);

        FileExplorerResponse AutoGenerateFolder(Guid objectId);

        FileExplorerResponse AssociateDocuments(string collectionPath, List<DocumentsFile> documentFiles);

        FileExplorerResponse AssociateExistingFolder(string folderPath, int objType, Guid objId);

        FileExplorerResponse UpdateRelatedItemId(long portalCopyItemId, long originalItemId);

        FileExplorerResponse UpdateItemName(long itemId, string newName);

        FileExplorerResponse CreateFolder(string collectionPath, string folderName);

        FileExplorerResponse CreateFolder(long collectionItemId, string folderName);

        /// <summary>
        /// The object type is optional and is null when the caller omits it.
        /// </summary>
        FileExplorerResponse CreateTopLevelFolder(string folderName, int? objType = null);

        FileExplorerResponse CopyItem(string originPath, string destinationCollectionPath);

        FileExplorerResponse CopyItemList(string destinationCollectionPath, List<string> itemPaths);

        FileExplorerResponse MoveItem(string originPath, string destinationCollectionPath);

        FileExplorerResponse MoveItemList(string destinationCollectionPath, List<string> itemPaths);

        FileExplorerResponse RenameItem(long itemId, string newName);

        FileExplorerResponse RenameItem(string itemPath, string newName);

        FileExplorerResponse DeleteItem(string itemPath);

        FileExplorerResponse DeleteItem(long itemId);

        FileExplorerResponse DeleteItemList(long[] itemIds);

        FileExplorerResponse DeleteItemList(string[] itemPaths);

        /// <summary>
        /// When the caller omits them, overwriteExisting and isClientPortalCopy both default to
        /// false.
        /// </summary>
        FileExplorerResponse Upload(string collectionPath, MesaFile uploadedFile, bool overwriteExisting = false, bool isClientPortalCopy = false);

        /// <summary>
        /// The lock token is nullable, so an unlock can be requested without a token.
        /// </summary>
        FileExplorerResponse UnlockFile(string path, Guid? token);

        FileExplorerDownload Download(string targetItemPath);

        FileExplorerDownload DownloadArchive(List<string> filePathList);

        Guid GetObjectIdFromPath(string path, bool getClientPortalCopy = false);

        Guid GetObjectParentId(string path);

        Guid GetObjectIdFromItemId(long itemId, bool getOriginalIdForClientPortalCopy = false);

        long GetItemIdFromObjectId(Guid objectId);

        bool IsUniqueVirtualPath(string folder, string filename);

        /// <summary>
        /// The upload size limit is returned in bytes as a long.
        /// </summary>
        long GetMaxAllowedFileUploadSizeBytes();
    }
}
