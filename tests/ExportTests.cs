/*
 * Exports Sales.rpt through a viewer created by its ProgId, then checks the file written to the
 * user's Personal folder and the message box that names it. Each test builds its name from a fresh
 * GUID, so a search for name_* in that shared folder finds only its own output. Host.CloseWindows
 * reads and closes the modal windows that Export opens, which lets the call return.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Calravo.CrystalViewer.Tests
{
    public class ExportTests
    {
        private static readonly string Personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        /// <summary>
        /// Exports as the host does, closing the message box, and returns its text with the one file
        /// written as name_*, which is then deleted.
        /// </summary>
        private static (string Message, string File, string Content) Export(ICrystalReportViewer viewer, ParameterModel report, string name)
        {
            string message = null;
            Host.CloseWindows(() => viewer.Export(report), form => message = Host.MessageText(form));

            string[] files = Directory.GetFiles(Personal, name + "_*");
            // The finally block deletes every matched file even when Single throws on zero or
            // several matches, so a failed test leaves nothing behind.
            try
            {
                string file = files.Single();
                return (message, file, File.ReadAllText(file));
            }
            finally
            {
                foreach (string file in files) File.Delete(file);
            }
        }

        private static ICrystalReportViewer Viewer(string type, string name)
        {
            ICrystalReportViewer viewer = Host.CreateViewer();
            viewer.ExportFileType = type;
            viewer.ExportFileName = name;
            return viewer;
        }

        [Theory]
        [InlineData("PDF", "pdf", "PortableDocFormat")]
        [InlineData("XLS", "xls", "Excel")]
        [InlineData("DOC", "doc", "WordForWindows")]
        [InlineData("CSV", "csv", "CharacterSeparatedValues")]
        public void ExportWritesTheReportToThePersonalFolderAndShowsItsPath(string type, string extension, string format)
        {
            string name = "Export" + Guid.NewGuid().ToString("N");
            ICrystalReportViewer viewer = Viewer(type, name);
            viewer.SetLogOnInfo("db1", "Live", "clerk", "secret");
            viewer.ReportTitle = "Q4";
            viewer.ReportComments = "Draft";

            var exported = Export(viewer, Host.Report(Host.ReportFolder(), "Sales.rpt", "West", "2026"), name);

            // In the interpolated pattern the doubled braces yield {14}. The file name must be the
            // given name, an underscore, exactly fourteen digits and the lower-case extension.
            Assert.Matches($@"^{name}_\d{{14}}\.{extension}$", Path.GetFileName(exported.File));
            // The message gives the path with backslashes; turning them into slashes makes it
            // equal to the path that Directory.GetFiles found.
            Assert.Equal(exported.File, exported.Message.Replace('\\', '/'));
            Assert.Contains("Format: " + format, exported.Content);
            Assert.Contains("Title: Q4", exported.Content);
            Assert.Contains("Comments: Draft", exported.Content);
            Assert.Contains("Parameter Region: West", exported.Content);
            // Server and user come from SetLogOnInfo, but the given database Live does not appear
            // in the export. Each table keeps its stored database, Sales for the main report and
            // CRM for the subreport's Customers, and its location reads database.dbo.name.
            Assert.Contains("Table Orders: server=db1 database=Sales user=clerk location=Sales.dbo.Orders", exported.Content);
            Assert.Contains("Table SalesByRegion: server=db1 database=Sales user=clerk location=Sales.dbo.SalesByRegion", exported.Content);
            Assert.Contains("Table Customers: server=db1 database=CRM user=clerk location=CRM.dbo.Customers", exported.Content);
        }

        [Fact]
        public void ExportWithoutNameOrLogOnUsesTheReportNameAndLocalServer()
        {
            string name = "Report" + Guid.NewGuid().ToString("N");
            string folder = Host.ReportFolder();
            // With no ExportFileName the export is named after the report file, so a report copied
            // as ReportX.rpt yields ReportX_ plus digits .csv, which the name_* search then finds.
            File.Copy(folder + "Sales.rpt", folder + name + ".rpt");

            var exported = Export(Viewer("CSV", null), Host.Report(folder, name + ".rpt"), name);

            Assert.EndsWith(".csv", exported.File);
            // With no SetLogOnInfo, server (local) and user sa are used, while the stored database
            // Sales stays.
            Assert.Contains("Table Orders: server=(local) database=Sales user=sa location=Sales.dbo.Orders", exported.Content);
        }

        [Fact]
        public void ExportCleansParameterValuesAndDropsTheExtraOnes()
        {
            string name = "Export" + Guid.NewGuid().ToString("N");

            // The report declares two parameters, so only the first two values are used. The
            // second literal is "20\26" inside quotes. The asserts below show that slash,
            // backslash and quote each become a dash: North/West gives North-West, and the quoted
            // value gives -20-26-.
            var exported = Export(Viewer("PDF", name), Host.Report(Host.ReportFolder(), "Sales.rpt", "North/West", "\"20\\26\"", "Extra"), name);

            Assert.Contains("Parameter Region: North-West", exported.Content);
            Assert.Contains("Parameter Year: -20-26-", exported.Content);
            Assert.DoesNotContain("Extra", exported.Content);
        }

        [Fact]
        public void ExportOfAMissingReportShowsTheErrorAndWritesNothing()
        {
            string name = "Export" + Guid.NewGuid().ToString("N");
            ICrystalReportViewer viewer = Viewer("PDF", name);
            string message = null;

            // Only the first window's text is kept, so a later window cannot replace the error
            // message.
            Host.CloseWindows(
                () => viewer.Export(Host.Report(Host.ReportFolder(), "Missing.rpt")),
                form => message = message ?? Host.MessageText(form));

            Assert.Contains("Missing.rpt", message);
            Assert.EndsWith(" - Initialize", message);
            Assert.Empty(Directory.GetFiles(Personal, name + "_*"));
        }
    }
}
