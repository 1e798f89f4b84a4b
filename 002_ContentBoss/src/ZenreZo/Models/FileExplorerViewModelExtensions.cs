/*
 * Converts a FileExplorerItem into a FileExplorerFileViewModel. The item's virtual path and its
 * parent collection path are percent-encoded segment by segment to form Id and Parent. Lock
 * details are filled in only when a non-empty lock token is present, and the collection and
 * has-children flags become Branch and ChildBranch markers.
 */
using System;
using Domain.GalreTec;
using MesaUtilities;
using Models;

namespace ZenreZo.Models
{
    public static class FileExplorerViewModelExtensions
    {
        public static FileExplorerFileViewModel ToViewModel(this FileExplorerItem item, Guid? userId = null, bool isAdmin = false)
        {
            // received extjs url-encodes the path.  Do not convert from '%XX' to ' ' as that breaks legacy search results.
            var filePath = FileExplorerViewModelHelper.EncodeVirtualPath(item.VirtualPath);
            var parentPath = FileExplorerViewModelHelper.EncodeVirtualPath(FileSystemHelper.GetParentCollectionPath(item.VirtualPath));

            // These defaults are what an unlocked item sends: empty strings, zero expiration and
            // no unlock right.
            var lockToken = "";
            var lockedByName = "";
            var lockExpirationDate = (long)0;
            var canUnlock = false;
            // A null token and Guid.Empty are both treated as unlocked.
            if (item.LockToken != null && item.LockToken != Guid.Empty)
            {
                lockToken = item.LockToken.ToString();
                lockedByName = item.LockedByName ?? "";
                lockExpirationDate = item.LockExpirationDate.ToUnixTimeSeconds();
                // Admins may always unlock; otherwise both ids must be present, non-empty and
                // equal, so a null userId gives false.
                canUnlock = isAdmin || (item.LockedById != null && userId != null && item.LockedById != Guid.Empty && userId != Guid.Empty && item.LockedById == userId);
            }
            
            // Type is folder for collections, otherwise the extension's icon type.
            var itemViewModel = new FileExplorerFileViewModel
            {
                Id = filePath,
                ObjectId = item.ObjectId?.ToString(),
                Path = item.VirtualPath,
                Value = item.FileName,
                Type = (item.IsCollection ? "folder" : FileExplorerViewModelHelper.GetFileIconType(item.FileName)),
                Date = item.DateCreated.ToUnixTimeSeconds(),
                Size = item.Size,
                Parent = parentPath,
                IsRestricted = item.IsRestricted,
                LockToken = lockToken,
                LockedByName = lockedByName,
                LockExpirationDate = lockExpirationDate,
                CanUnlock = canUnlock,
            };

            if (item.IsCollection)
            {
                itemViewModel.Branch = 1;
            }

            if (item.HasChildren)
            {
                itemViewModel.ChildBranch = 1;
            }

            return itemViewModel;
        }
    }
}
