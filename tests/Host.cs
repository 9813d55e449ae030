using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Calravo.CrystalViewer.Tests
{
    /// <summary>
    /// The desktop application's side of the calls, report folders of the tests' own, and the
    /// modal windows that a call opens, inspected and closed.
    /// </summary>
    static class Host
    {
        private static readonly string[] SalesReport =
        {
            "Parameter Region",
            "Parameter Year",
            "Table Orders Orders Sales",
            "Table SalesByRegion Proc(GetSalesByRegion;1) Sales",
            "Subreport Customers",
            "Table Customers Customers CRM"
        };

        public static ICrystalReportViewer CreateViewer()
        {
            return (ICrystalReportViewer)Interaction.CreateObject("CalravoCrystalReportViewer");
        }

        /// <summary>A new folder holding Sales.rpt, ending in a separator as FilePath must.</summary>
        public static string ReportFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(folder);
            File.WriteAllLines(folder + "Sales.rpt", SalesReport);
            return folder;
        }

        public static ParameterModel Report(string folder, string fileName, params string[] values)
        {
            return new ParameterModel { FilePath = folder, FileName = fileName, ParameterValue = values };
        }

        /// <summary>
        /// Runs a call that opens modal windows and hands each window, the newest first, to inspect
        /// before closing it.
        /// </summary>
        public static void CloseWindows(Action call, Action<Form> inspect)
        {
            Exception failure = null;
            using (Timer timer = new Timer { Interval = 300 })
            {
                timer.Tick += (sender, e) =>
                {
                    if (Application.OpenForms.Count == 0) return;
                    Form form = Application.OpenForms[Application.OpenForms.Count - 1];
                    try
                    {
                        inspect(form);
                    }
                    catch (Exception ex)
                    {
                        failure = failure ?? ex;
                    }
                    form.Close();
                };
                timer.Start();
                call();
            }
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
        }

        /// <summary>The text of a message box, as Mono's MessageBox form holds it.</summary>
        public static string MessageText(Form form)
        {
            FieldInfo text = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text == null ? null : (string)text.GetValue(form);
        }

        public static CrystalDecisions.Windows.Forms.CrystalReportViewer ReportViewer(Form form)
        {
            return form.Controls.OfType<CrystalDecisions.Windows.Forms.CrystalReportViewer>().Single();
        }

        /// <summary>What the viewer window's report page shows.</summary>
        public static string Page(Form form)
        {
            return ReportViewer(form).Controls.OfType<TextBox>().Single().Text;
        }
    }
}
