/*
 * Carries a list of tree node collections together with an IsFinished flag and a NewStart integer.
 */
using System.Collections.Generic;
using MesaUtilities;

namespace ZenreZo.Models
{
    public class TreeViewModelInfo
    {
        public List<FileSystemNodeCollection> TreeViewNodes { get; set; }
        public bool IsFinished { get; set; }
        public int NewStart { get; set; }
    }
}
