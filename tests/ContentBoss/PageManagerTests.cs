/*
 * Checks how PageManager serves rows from 100-row pages fetched through an IPageRetriever, and
 * which cached page it drops when a third one loads. LoadRow drives one uncached read. It
 * subscribes to PageLoaded and expects the first GetAttachment to return null while the page
 * loads. It then waits for the event and reads the row again from the cache. TestRetriever makes
 * rows named after their index and records each page start, so the tests can assert both the rows
 * and the exact order of fetches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Models;
using Xunit;
using ZenreZo;

namespace Tests.ContentBoss
{
    public class PageManagerTests
    {
        [Fact]
        public void ARow_IsFetchedWithTheHundredRowPageItIsIn()
        {
            var retriever = new TestRetriever(250);
            var pages = new PageManager(retriever);

            Assert.Equal("Row 150", LoadRow(pages, 150).Name);
            // Row 199 is in the page already loaded for row 150, so it comes back at once and adds
            // no fetch.
            Assert.Equal("Row 199", pages.GetAttachment(199).Name);
            Assert.Equal("Row 249", LoadRow(pages, 249).Name);

            Assert.Equal(250, pages.RowCount);
            // Page 0 was never asked for.
            Assert.Equal(new[] { 100, 200 }, retriever.Starts);
        }

        [Fact]
        public void AThirdPage_ShedsTheFarthestPage()
        {
            var retriever = new TestRetriever(350);
            var pages = new PageManager(retriever);

            LoadRow(pages, 0);
            LoadRow(pages, 100);
            LoadRow(pages, 200);

            Assert.NotNull(pages.GetAttachment(150));
            Assert.NotNull(pages.GetAttachment(250));
            // Row 5 needs a new fetch of page 0, which was shed when page 200 loaded because it
            // was farthest from it.
            Assert.Equal("Row 5", LoadRow(pages, 5).Name);
            Assert.Equal(new[] { 0, 100, 200, 0 }, retriever.Starts);
        }

        [Fact]
        public void APageBetweenTwo_ShedsTheOlderOuterPage()
        {
            var retriever = new TestRetriever(350);
            var pages = new PageManager(retriever);

            LoadRow(pages, 200);
            LoadRow(pages, 0);
            LoadRow(pages, 100);

            Assert.NotNull(pages.GetAttachment(5));
            Assert.NotNull(pages.GetAttachment(150));
            // Pages 0 and 200 are both 100 rows from page 100, and page 200, loaded first, was the
            // one shed.
            Assert.Equal("Row 250", LoadRow(pages, 250).Name);
            Assert.Equal(new[] { 200, 0, 100, 200 }, retriever.Starts);
        }

        /// <summary>
        /// Asks for a row that is not cached, waits for its page to load and returns the row
        /// </summary>
        public static Attachment LoadRow(PageManager pages, int row)
        {
            using (var loaded = new ManualResetEventSlim())
            {
                EventHandler<PageLoadedEventArgs> handler = (s, e) => loaded.Set();
                pages.PageLoaded += handler;
                // started from a thread without a synchronization context, the page's completion runs on the thread pool
                Assert.Null(Task.Run(() => pages.GetAttachment(row)).Result);
                Assert.True(loaded.Wait(TimeSpan.FromSeconds(30)), "the page of row " + row + " did not load");
                // Unsubscribing keeps a later load on the same manager from setting this event
                // after the using block has disposed it.
                pages.PageLoaded -= handler;
                return pages.GetAttachment(row);
            }
        }

        private class TestRetriever : IPageRetriever
        {
            public TestRetriever(int count)
            {
                ResultsCount = count;
            }

            public List<int> Starts { get; } = new List<int>();
            public Guid ResultsId => Guid.Empty;
            public int ResultsCount { get; }
            public int ObjectType => 17;

            public List<Attachment> GetPageOfData(int startIndex, int pageSize)
            {
                lock (Starts) Starts.Add(startIndex);
                // The row count is clamped: start 200, size 100 and 250 rows gives 50 rows, 200 to
                // 249, and a start past the end gives an empty list.
                return Enumerable.Range(startIndex, Math.Max(0, Math.Min(pageSize, ResultsCount - startIndex)))
                    .Select(i => new Attachment { Name = "Row " + i }).ToList();
            }
        }
    }
}
