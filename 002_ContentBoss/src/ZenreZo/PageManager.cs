using System;
using System.Collections.Generic;
using System.ComponentModel;
using MesaUtilities;
using Models;

namespace ZenreZo
{
    /// <summary>
    /// Serves attachments by absolute row index from at most NUMBEROFPAGES cached pages of PAGESIZE
    /// rows, fetching missing pages on a single BackgroundWorker one request at a time.
    /// </summary>
    public class PageManager : IAttachmentModel
    {
        private BackgroundWorker _retrievalWorker;
        /// <summary>
        /// AddPage keeps this sorted by LowestIndex and capped at NUMBEROFPAGES entries.
        /// </summary>
        private List<AttachmentsPage> _cachedPages;
        private const int NUMBEROFPAGES = 2;
        private const int PAGESIZE = 100;

        private IPageRetriever _retriever;

        public event EventHandler<PageLoadedEventArgs> PageLoaded;

        /// <summary>
        /// -1 means no request is waiting; only a non-negative value is picked up when a retrieval
        /// completes.
        /// </summary>
        private int _queuedRowIndex = -1;

        public int RowCount { get; private set; }

        public PageManager(IPageRetriever retriever)
        {
            _retriever = retriever;
            _cachedPages = new List<AttachmentsPage>(NUMBEROFPAGES);
            RowCount = retriever.ResultsCount;

            _retrievalWorker = new BackgroundWorker();
            _retrievalWorker.RunWorkerCompleted += _retrievalWorker_RunWorkerCompleted;
            _retrievalWorker.DoWork += _retrievalWorker_DoWork;
        }

        #region IAttachmentModel implementation

        /// <summary>
        /// A null return means the row is not cached yet. A retrieval is started or queued, and
        /// PageLoaded is raised once a page arrives so the caller can ask again.
        /// </summary>
        public Attachment GetAttachment(int rowIndex)
        {
            AttachmentsPage cachedPage;

            if (IsPageCached(rowIndex, out cachedPage))
            {
                return cachedPage.GetByAbsoluteIndex(rowIndex);
            }

            RetrievePageAsync(rowIndex);

            return null;
        }

        #endregion

        /// <summary>
        /// Starts the retrieval worker thread to pull down another page of data.
        /// </summary>
        private void RetrievePageAsync(int rowIndex)
        {
            // While the worker is busy only the most recent request is remembered
            // and picked up again once the current retrieval completes.
            if (_retrievalWorker.IsBusy)
            {
                _queuedRowIndex = rowIndex;
            }
            else
            {
                _retrievalWorker.RunWorkerAsync(rowIndex);
            }
        }

        private void _retrievalWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // This runs on a worker thread, so it only uses the argument and the retriever; the
            // cache is changed later in the completed handler.
            int rowIndex = (int)e.Argument;

            AttachmentsPage newPage = new AttachmentsPage();
            newPage.LowestIndex = GetLowestIndex(rowIndex);

            newPage.Attachments = _retriever.GetPageOfData(newPage.LowestIndex, PAGESIZE);

            // HighestIndex comes from the rows actually returned. A request for row 267 fetches
            // from 200: 100 rows give 299, while a final short page of 45 rows gives 244.
            newPage.HighestIndex = newPage.LowestIndex + newPage.Attachments.Count - 1;
            e.Result = newPage;
        }

        private void _retrievalWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // NOTE: We just let it come through if there is no
            // result because it may have just been cancelled.
            int lowestIndex = -1;
            int highestIndex = -1;
            // A failed or cancelled run leaves both bounds at -1, so nothing is cached and
            // PageLoaded is not raised.
            AttachmentsPage newPage = e.Error == null && !e.Cancelled ? e.Result as AttachmentsPage : null;
            if (newPage != null)
            {
                lowestIndex = newPage.LowestIndex;
                highestIndex = newPage.HighestIndex;
                AddPage(newPage);
            }

            // Check for any outstanding retrieval requests,
            // if nothing outstanding was gathered from the single cached page we added
            // then continue retrieving till we get one from the last space we attempted to retrieve.
            if (_queuedRowIndex >= 0)
            {
                int rowIndex = _queuedRowIndex;
                // Cleared before the re-request because RetrievePageAsync may store a new queued
                // row of its own.
                _queuedRowIndex = -1;

                // The queued row is fetched only when the page just added does not cover it, which
                // includes the case where no page came back.
                if (lowestIndex < 0 || highestIndex < 0 || rowIndex < lowestIndex || rowIndex > highestIndex)
                {
                    RetrievePageAsync(rowIndex);
                }
            }


            // Send out an invalidate to redraw the control for the user.
            if (lowestIndex >= 0 && highestIndex >= 0 && PageLoaded != null)
            {
                PageLoaded(this, new PageLoadedEventArgs(lowestIndex, highestIndex));
            }
        }

        private bool IsPageCached(int rowIndex, out AttachmentsPage page)
        {
            page = null;

            for (int i = 0; i < _cachedPages.Count; i++)
            {
                AttachmentsPage curPage = _cachedPages[i];
                if (curPage != null && curPage.IsAbsoluteIndexInPage(rowIndex))
                {
                    page = curPage;
                    break;
                }
            }

            return page != null;
        }

        /// <summary>
        /// Since the cell queries remote data only enables querying pages
        /// as defined by an index and the size of the page and these numbers 
        /// are static, that means, for example, assuming a page size of 100: 
        /// 
        /// Given a specific attachment to request (e.g. RowIndex = 267) 
        /// it can only query remote data based on pages based at predefined
        /// values of:
        /// 
        /// 0
        /// 100
        /// 200
        /// etc.
        /// 
        /// Therefore an attachment at index 267 would need to retrieve the page
        /// based at 200; therefore this function returns the predefined starting index
        /// of the page holding an arbitrary index like 267.
        /// </summary>
        private int GetLowestIndex(int rowIndex)
        {
            // We must use decimals and floor/ceilings to ensure
            // a rounded down whole integer value no matter the multiple the row index falls on.
            decimal index = (decimal)rowIndex;
            decimal pageSize = PAGESIZE;

            // Row 267 gives floor(2.67) * 100 = 200, and row 300 gives 300.
            return (int)(Math.Floor(index /pageSize) * pageSize);
        }

        /// <summary>
        /// Determines based on the number of  cached pages allowed, being incompleted/being sorted by lowest index
        /// and possibly the time of retrieval that is allowed to be shed from the cache in favor of the new page of data
        /// being added to the collection and capped appropriately.
        /// </summary>
        private void AddPage(AttachmentsPage newPage)
        {
            // Null or empty pages are never cached, so rows in them trigger a new retrieval on
            // every later GetAttachment call.
            if (newPage != null && !NorleNiaBase.CollectionIsNullOrEmpty(newPage.Attachments))
            {
                // Update the internal timestamp just to keep it up to date and let us
                // use it as a tie breaker when we have two pages (which does not take into account the up to
                // two page only policy).
                newPage.TimeStamp = DateTime.UtcNow;

                // Base Case; no cached pages so it can't cause a sorting issue.
                if (_cachedPages.Count == 0)
                {
                    _cachedPages.Add(newPage);
                    return;
                }

                // Finds the page to insert the new page at based on
                // the lowest index.
                int insertIndex = 0;
                // Pages start on multiples of PAGESIZE, so stopping at the first cached page whose
                // LowestIndex is not below the new HighestIndex keeps the list sorted by
                // LowestIndex.
                while (insertIndex < _cachedPages.Count
                    && newPage.HighestIndex > _cachedPages[insertIndex].LowestIndex)
                {
                    insertIndex++;
                }

                // Region: Page insertion logic
                if (insertIndex >= _cachedPages.Count)
                {
                    _cachedPages.Add(newPage);
                }
                else
                {
                    _cachedPages.Insert(insertIndex, newPage);
                }

                // Region: Page shedding Logic.
                if (_cachedPages.Count > NUMBEROFPAGES)
                {
                    // By definition there should only be two pages in the cache
                    // so long as this is an addition operation,
                    // however to account for the case NUBEROFPAGES is changed to
                    // anything other than 2 this algo will still work to maintain
                    // the full sorting property of the cachedpages collection

                    // Albiet in the case the new page is being added inbetween two pages 
                    // (creating a list of three) it will randomly shuffle a page out rather
                    // than being prudent about it (it doesn't have enough data to be prudent) 
                    // so this code should have to further reimplementation if the cached pages
                    // count is extended beyond 2.

                    // Finds the midway point used to decide which end of the cache to shed,
                    // in this case 2 / 2 or 1.
                    decimal midwayPoint = new Decimal(NUMBEROFPAGES) / new Decimal(NUMBEROFPAGES);
                    // With two pages allowed, three remain after an insert. Inserting at 0 drops
                    // the highest page, inserting at 2 drops the lowest, and inserting at 1 falls
                    // through to the timestamp comparison.
                    int latterIndex = _cachedPages.Count - 1;

                    // New page is in the early pages, remove the newest of the higher pages.
                    if (insertIndex < midwayPoint)
                    {
                        _cachedPages.RemoveAt(latterIndex);
                    }
                    // The new page is in the later pages, remove the lowest page.
                    else if (insertIndex > midwayPoint)
                    {
                        _cachedPages.RemoveAt(0);
                    }
                    else // Inserted close to the  middle, we need to shed one of the older pages.
                    {
                        // Shed whichever of the outer pages was retrieved earlier.
                        if (_cachedPages[0].TimeStamp > _cachedPages[latterIndex].TimeStamp)
                        {
                            _cachedPages.RemoveAt(latterIndex);
                        }
                        else
                        {
                            _cachedPages.RemoveAt(0);
                        }
                    }
                }
            }
        }
    }
}
