using System;
using Torlaro.FileSystem.Data;
using Domain.GalreTec;
using Models;

namespace Domain.GalreTec
{
    /// <summary>
    /// Class for housing helper logic for file/document structure and navigation.
    /// </summary>
    public class FileSystemHelper
    {
        /// <summary>
        /// The actions that can be performed for file and folder explorer.
        /// </summary>
        public enum FileExplorerAction : int
        {
            /// <summary>
            /// Represents the default value for listing items of Folder Objects.
            /// </summary>
            ListItems = 0,

            /// <summary>
            /// The copy
            /// </summary>
            Copy = 1,

            /// <summary>
            /// The move
            /// </summary>
            Move = 2,

            /// <summary>
            /// The create
            /// </summary>
            Create = 3,

            /// <summary>
            /// The delete
            /// </summary>
            Delete = 4,

            /// <summary>
            /// The upload
            /// </summary>
            Upload = 5,

            /// <summary>
            /// The download
            /// </summary>
            Download = 6
        }

        /// <summary>
        /// Possible error responses for the file/folder explorer service.
        /// </summary>
        public enum FileExplorerServiceError
        {
            /// <summary>
            /// The default
            /// </summary>
            Default = 0,

            /// <summary>
            /// The move conflict
            /// </summary>
            MoveConflict = 1,

            /// <summary>
            /// The copy conflict
            /// </summary>
            CopyConflict = 2,

            /// <summary>
            /// The delete conflict
            /// </summary>
            DeleteConflict = 3,

            /// <summary>
            /// The invalid source path
            /// </summary>
            InvalidSourcePath = 4,

            /// <summary>
            /// The invalid target path
            /// </summary>
            InvalidTargetPath = 5,

            /// <summary>
            /// No file or folder found.
            /// </summary>
            FileNotFound = 6,

            /// <summary>
            /// Action was prohibited by the restricted flag.
            /// </summary>
            RestrictedAction = 7,

            /// <summary>
            /// The upload save failure
            /// </summary>
            UploadSaveFailure = 8,

            /// <summary>
            /// The unauthorized
            /// </summary>
            Unauthorized = 9,

            /// <summary>
            /// The paste would override
            /// </summary>
            PasteWouldOverride = 10
        }

        #region Public Methods

        /// <summary>
        /// Gets the parent collection path.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns></returns>
        public static string GetParentCollectionPath(string path)
        {
            return FileSystemUtilities.GetParentCollectionPath(path);
        }

        /// <summary>
        /// Files the explorer error response.
        /// </summary>
        /// <param name="errorMessage">The error message.</param>
        /// <returns></returns>
        public static FileExplorerResponse FileExplorerErrorResponse(string errorMessage)
        {
            // Only ErrorMessage is set. Every other property of the response keeps its default
            // value.
            return new FileExplorerResponse() { ErrorMessage = errorMessage };
        }

        /// <summary>
        /// Files the explorer error response.
        /// </summary>
        /// <param name="errorType">Type of the error.</param>
        /// <returns></returns>
        public static FileExplorerResponse FileExplorerErrorResponse(FileExplorerServiceError errorType = FileExplorerServiceError.Default)
        {
            // This generic text is the fallback for Default and for any error type the switch does
            // not name.
            string errorMessage = "A problem occurred while processing the request.";

            // Default returns the generic message straight away. The switch below would give the
            // same result, since it has no Default case.
            if (errorType == FileExplorerServiceError.Default) { return FileExplorerErrorResponse(errorMessage); }

            // MoveConflict, CopyConflict and any integer cast to this enum without a named member
            // have no case here. They keep the generic message set above.
            switch (errorType)
            {
                case FileExplorerServiceError.DeleteConflict:
                    errorMessage = "A conflict occurred during the deletion process. Some selected files or children of selected folders could not be deleted.";
                    break;
                case FileExplorerServiceError.InvalidSourcePath:
                    errorMessage = "The source path or paths provided are invalid.";
                    break;
                case FileExplorerServiceError.InvalidTargetPath:
                    errorMessage = "The target path or paths provided are invalid.";
                    break;
                case FileExplorerServiceError.FileNotFound:
                    errorMessage = "File not found with the provided path.";
                    break;
                case FileExplorerServiceError.RestrictedAction:
                    errorMessage = "This file system action is prohibited wihtin the current context.";
                    break;
                case FileExplorerServiceError.UploadSaveFailure:
                    errorMessage = "A problem occurred while saving file metadata.";
                    break;
                case FileExplorerServiceError.Unauthorized:
                    errorMessage = "The current user is unauthorized to perform this action on one or more of the requested items.";
                    break;
                case FileExplorerServiceError.PasteWouldOverride:
                    errorMessage = "Pasting would override the existing file.";
                    break;
            }

            // Every error type ends in the string overload, so the response only ever carries a
            // message and no error code. Callers can tell errors apart only by this text.
            return FileExplorerErrorResponse(errorMessage);
        }

        #endregion Public Methods
    }

    /// <summary>
    /// The extensions class used for converting meaningful services and domain objects.
    /// </summary>
    public static class FileSystemExtensions
    {
        /// <summary>
        /// Assuming a DTO is loaded with a collection of children. Will map to a file explorer item providing first child object as default values for
        /// file name and size
        /// and calculates all other properties based on structure and children
        /// </summary>
        /// <param name="dto">A file system item containing children items</param>
        /// <returns>A file explorer item</returns>
        public static FileExplorerItem ToFileExplorerItem(this FileSystemItem dto, bool hasChildren = false, decimal? version = null)
        {
            // IsRestricted needs both a restricted type and hasChildren. A restricted-type item
            // mapped with hasChildren false, for example an empty folder or a call that leaves the
            // default, is reported as not restricted.
            return new FileExplorerItem()
            {
                ItemId = dto.ItemId,
                ParentItemId = dto.ParentItemId,
                ObjectId = dto.ObjectId,
                ParentObjectId = dto.ParentObjectId,
                FileName = dto.GetFileName(),
                VirtualPath = dto.VirtualPath,
                Creator = "Admin",
                DateCreated = dto.DateCreated,
                DateModified = dto.DateModified,
                Size = dto.ContentLength,
                IsCollection = dto.IsCollection(),
                IsEmail = dto.IsEmail(),
                IsRestricted = dto.IsRestrictedType() && hasChildren,
                HasChildren = hasChildren,
                ObjectType = dto.ObjectType,
                LockToken = dto.LockToken,
                LockedById = dto.LockedById,
                LockedByName = dto.LockedByName,
                LockExpirationDate = dto.LockExpirationDate,
                Version = version,
                IsClientPortalCopy = dto.IsClientPortalCopy,
                RelatedItemId = dto.RelatedItemId
            };
        }


        /// <summary>
        /// Assuming a DTO is loaded with a collection of children. Will map to a file explorer item providing first child object as default values for
        /// file name and size
        /// and calculates all other properties based on structure and children
        /// </summary>
        /// <param name="dto">A file system item containing children items</param>
        /// <returns>A file explorer item</returns>
        public static FileExplorerItem ToFileExplorerItem(this FileSystemItemWithChildren dto)
        {
            // This call binds to the overload taking hasChildren and version, because this one
            // takes no extra arguments, so it does not recurse. It forwards the DTO's own
            // HasChildren and Version so both overloads build the item the same way.
            return dto.ToFileExplorerItem(dto.HasChildren, dto.Version);
        }
    }
}
