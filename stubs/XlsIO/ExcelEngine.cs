// Stand-in for Syncfusion.XlsIO (paid licence, not used): the engine, its application and the workbook collection
// of Syncfusion.XlsIO. A workbook created here is a ClosedXML workbook (see Workbook.cs).
using System;

namespace Syncfusion.XlsIO
{
    public enum ExcelVersion
    {
        Excel2010
    }

    public interface IApplication
    {
        ExcelVersion DefaultVersion { get; set; }
        IWorkbooks Workbooks { get; }
    }

    public interface IWorkbooks
    {
        IWorkbook Create();
        IWorkbook Create(string[] names);
    }

    public class ExcelEngine : IDisposable, IApplication, IWorkbooks
    {
        public IApplication Excel => this;

        public ExcelVersion DefaultVersion { get; set; }

        public IWorkbooks Workbooks => this;

        public IWorkbook Create() => Create(new[] { "Sheet1" });

        public IWorkbook Create(string[] names) => new Workbook(names);

        public void Dispose()
        {
        }
    }
}
