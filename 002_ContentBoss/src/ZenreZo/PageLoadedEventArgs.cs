using System;

namespace ZenreZo
{
    /// <summary>
    /// The range of rows (absolute indexes) of a page that has just been loaded
    /// </summary>
    public class PageLoadedEventArgs : EventArgs
    {
        public int LowestIndex { get; private set; }
        public int HighestIndex { get; private set; }

        public PageLoadedEventArgs(int lowestIndex, int highestIndex)
        {
            LowestIndex = lowestIndex;
            HighestIndex = highestIndex;
        }
    }
}
