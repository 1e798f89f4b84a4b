/*
 * Checks the mapping from file system items to file explorer view models: a locked file, a folder
 * with children, the parent-path helper and one error message. Ids and parents are URL-escaped
 * paths, and times become Unix seconds. Whether a lock can be released depends on the user id
 * passed to ToViewModel.
 */
using System;
using Domain.GalreTec;
using Torlaro.FileSystem.Data;
using Xunit;
using ZenreZo.Models;

namespace Tests.Domain.Rest
{
    public class FileExplorerTests
    {
        [Fact]
        public void FileSystemItemsMapToTheExplorerViewModel()
        {
            var jane = Guid.NewGuid();
            var file = new FileSystemItem
            {
                ItemId = 7, ItemType = 2, Name = "Engagement Letter.docx", VirtualPath = "/Matters/Acme v. Roadrunner/Engagement Letter.docx",
                ObjectId = Guid.NewGuid(), ContentLength = 2048, DateCreated = new DateTimeOffset(2024, 3, 1, 0, 0, 0, TimeSpan.Zero),
                LockToken = Guid.NewGuid(), LockedById = jane, LockedByName = "Jane", LockExpirationDate = new DateTimeOffset(2024, 3, 2, 0, 0, 0, TimeSpan.Zero)
            };

            // The lock owner's id is passed as the current user, so CanUnlock is true; passing any
            // other id gives false.
            var view = file.ToFileExplorerItem().ToViewModel(jane);

            // Spaces become %20 in both Id and Parent, and the parent is the path without its last
            // segment.
            Assert.Equal("/Matters/Acme%20v.%20Roadrunner/Engagement%20Letter.docx", view.Id);
            Assert.Equal("/Matters/Acme%20v.%20Roadrunner", view.Parent);
            Assert.Equal(("docx", "Engagement Letter.docx", 2048L, 1709251200L, 1709337600L), (view.Type, view.Value, view.Size, view.Date, view.LockExpirationDate));
            Assert.True(view.CanUnlock);
            Assert.Equal((0, 0, false), (view.Branch, view.ChildBranch, view.IsRestricted));
            Assert.False(file.ToFileExplorerItem().ToViewModel(Guid.NewGuid()).CanUnlock);

            var matterFolder = new FileSystemItemWithChildren { ItemId = 3, ItemType = 1, Name = "Acme v. Roadrunner", VirtualPath = "/Matters/Acme v. Roadrunner", HasChildren = true };
            var folder = matterFolder.ToFileExplorerItem().ToViewModel();

            // A folder gets type folder, Branch and ChildBranch of 1, and comes out restricted,
            // unlike the file.
            Assert.Equal(("folder", "/Matters", 1, 1, true, false), (folder.Type, folder.Parent, folder.Branch, folder.ChildBranch, folder.IsRestricted, folder.CanUnlock));
            Assert.Equal("/", FileSystemHelper.GetParentCollectionPath("/Matters"));
            Assert.Equal("File not found with the provided path.", FileSystemHelper.FileExplorerErrorResponse(FileSystemHelper.FileExplorerServiceError.FileNotFound).ErrorMessage);
        }
    }
}
