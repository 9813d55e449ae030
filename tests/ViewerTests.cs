/*
 * Opens Sales.rpt through OpenReport, or through Export with an unknown type, and checks the
 * viewer window before Host closes it: its caption, its page text, the export button and the
 * version check box. Further tests cover where the report file is looked up, which database each
 * table gets and the registry value that the check box writes.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace Calravo.CrystalViewer.Tests
{
    public class ViewerTests
    {
        /// <summary>Opens the report as the host does and returns the viewer window, already closed.</summary>
        private static Form Open(ICrystalReportViewer viewer, ParameterModel report, bool export = false)
        {
            // Keeps the first ViewerForm among the windows closed; the as cast turns a message box
            // into null, so one cannot take its place. The form is returned already closed, and
            // callers still read its caption and controls.
            Form shown = null;
            Host.CloseWindows(() =>
            {
                if (export) viewer.Export(report);
                else viewer.OpenReport(report);
            }, form => shown = shown ?? (form as ViewerForm));
            Assert.NotNull(shown);
            return shown;
        }

        [Fact]
        public void OpenReportShowsTheReportWithParametersAndLogOn()
        {
            string folder = Host.ReportFolder();
            ICrystalReportViewer viewer = Host.CreateViewer();
            viewer.SetLogOnInfo("db1", "Live", "clerk", "secret");
            viewer.ReportTitle = "Q4";
            viewer.ReportComments = "Draft";
            viewer.ShowExportButton(true);
            viewer.ShowReportVersionSelection(true);

            string page = null;
            bool exportShown = false, versionBoxShown = false;
            Host.CloseWindows(() => viewer.OpenReport(Host.Report(folder, "Sales.rpt", "West", "2026")), form =>
            {
                // The caption is the full path of the report that was loaded.
                Assert.Equal(folder + "Sales.rpt", form.Text);
                page = Host.Page(form);
                exportShown = Host.ReportViewer(form).ShowExportButton;
                versionBoxShown = form.Controls.OfType<CheckBox>().Single().Visible;
            });

            Assert.Contains("Title: Q4", page);
            Assert.Contains("Comments: Draft", page);
            Assert.Contains("Parameter Region: West", page);
            Assert.Contains("Parameter Year: 2026", page);
            // The given database Live replaces the stored Sales and CRM for every table, the
            // subreport's included, and the location is rebuilt from it.
            Assert.Contains("Table Orders: server=db1 database=Live user=clerk location=Live.dbo.Orders", page);
            Assert.Contains("Table Customers: server=db1 database=Live user=clerk location=Live.dbo.Customers", page);
            Assert.True(exportShown);
            Assert.True(versionBoxShown);
        }

        [Fact]
        public void ViewerFormWithoutLogOnUsesTheLocalServer()
        {
            // ViewerForm shown directly with no log-on gives server (local), user sa and an empty
            // database. The location therefore starts with .dbo., and the stored Sales is not
            // kept.
            ViewerForm viewerForm = new ViewerForm();
            viewerForm.Report.FilePath = Host.ReportFolder();
            viewerForm.Report.FileName = "Sales.rpt";
            string page = null;

            Host.CloseWindows(() => viewerForm.ShowDialog(), form => page = page ?? Host.Page(form));

            Assert.Contains("Table Orders: server=(local) database= user=sa location=.dbo.Orders", page);
        }

        [Fact]
        public void CustomReportIsLoadedBeforeTheOriginal()
        {
            string folder = Host.ReportFolder();
            Directory.CreateDirectory(folder + "Custom");
            // A Sales.rpt in a Custom folder under FilePath is loaded in place of the one in
            // FilePath itself. The caption joins folder and file with a backslash, so the expected
            // text mixes separators.
            File.WriteAllLines(folder + "Custom/Sales.rpt", new[] { "Table Custom Custom Sales" });

            Form form = Open(Host.CreateViewer(), Host.Report(folder, "Sales.rpt"));

            Assert.Equal(folder + @"Custom\Sales.rpt", form.Text);
            Assert.Contains("Table Custom:", Host.Page(form));
            Assert.DoesNotContain("Table Orders:", Host.Page(form));
        }

        /// <summary>
        /// With true, each table keeps its stored database: Sales for the main report and CRM for
        /// the subreport. With false, the given Live goes to all three. The stored location
        /// Proc(GetSalesByRegion;1) comes out as the database, .dbo. and the name inside the
        /// brackets, e.g. Live.dbo.GetSalesByRegion;1.
        /// </summary>
        [Theory]
        [InlineData(true, "Sales", "CRM")]
        [InlineData(false, "Live", "Live")]
        public void UseDefaultDatabaseChoosesStoredOrGivenDatabaseForEveryTable(bool useDefault, string mainDatabase, string subreportDatabase)
        {
            ICrystalReportViewer viewer = Host.CreateViewer();
            viewer.SetLogOnInfo("db1", "Live", "clerk", "secret");
            viewer.UseDefaultDatabase(useDefault);

            string page = Host.Page(Open(viewer, Host.Report(Host.ReportFolder(), "Sales.rpt")));

            Assert.Contains($"Table Orders: server=db1 database={mainDatabase} user=clerk location={mainDatabase}.dbo.Orders", page);
            Assert.Contains($"Table SalesByRegion: server=db1 database={mainDatabase} user=clerk location={mainDatabase}.dbo.GetSalesByRegion;1", page);
            Assert.Contains($"Table Customers: server=db1 database={subreportDatabase} user=clerk location={subreportDatabase}.dbo.Customers", page);
        }

        [Fact]
        public void UseOldViewerBoxWritesTheRegistryBothWaysAndExportButtonHides()
        {
            ICrystalReportViewer viewer = Host.CreateViewer();
            viewer.ShowExportButton(false);
            viewer.ShowReportVersionSelection(true);
            string[] written = new string[2];

            Host.CloseWindows(() => viewer.OpenReport(Host.Report(Host.ReportFolder(), "Sales.rpt")), form =>
            {
                Assert.False(Host.ReportViewer(form).ShowExportButton);
                CheckBox useOldViewer = form.Controls.OfType<CheckBox>().Single();
                // Checking the box writes "0" to UseNewVersion and clearing it writes "1". Each
                // value is read back at once, so the two writes are told apart by order.
                useOldViewer.Checked = true;
                written[0] = Setting();
                useOldViewer.Checked = false;
                written[1] = Setting();
            });

            Assert.Equal(new[] { "0", "1" }, written);
        }

        private static string Setting()
        {
            // The path follows the layout of Visual Basic's SaveSetting under HKEY_CURRENT_USER,
            // application then section. OpenSubKey gives null where the key does not exist, so
            // this runs only after the check box has written it.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\VB and VBA Program Settings\CalraVoCRViewerSettings\CRViewer"))
            {
                return (string)key.GetValue("UseNewVersion");
            }
        }

        [Fact]
        public void ExportWithAnUnknownTypeOpensTheViewer()
        {
            string folder = Host.ReportFolder();
            ICrystalReportViewer viewer = Host.CreateViewer();
            // Lower-case pdf matches none of the known types, so Export opens the viewer instead
            // of writing a file.
            viewer.ExportFileType = "pdf";

            Form form = Open(viewer, Host.Report(folder, "Sales.rpt"), export: true);

            Assert.Equal(folder + "Sales.rpt", form.Text);
            Assert.Contains("Table Orders:", Host.Page(form));
        }

        [Fact]
        public void MissingReportShowsTheErrorAndLeavesTheViewerEmpty()
        {
            string folder = Host.ReportFolder();
            string message = null, page = null, caption = null;

            Host.CloseWindows(() => Host.CreateViewer().OpenReport(Host.Report(folder, "Missing.rpt")), form =>
            {
                // OpenReport on a missing file shows an error box and a viewer window. The
                // viewer's caption is the missing path, and its page stays empty.
                if (form is ViewerForm)
                {
                    caption = form.Text;
                    page = Host.Page(form);
                }
                else message = Host.MessageText(form);
            });

            Assert.EndsWith(" - Initialize", message);
            Assert.Contains("Missing.rpt", message);
            Assert.Equal(folder + "Missing.rpt", caption);
            Assert.Equal("", page);
        }
    }
}
