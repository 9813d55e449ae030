// Example host: does the desktop application's part. It creates the viewer by its ProgId, as that
// application does through COM, sets every ICrystalReportViewer member from the command line and
// calls Export.
//   Example [Name=value ...] <report folder> <report file> [parameter values ...]
// Names: Server, Database, UserID, Password, ExportFileType (PDF, XLS, DOC or CSV; any other opens
// the viewer), ExportFileName, ReportTitle, ReportComments, and ShowExportButton,
// ShowReportVersionSelection and UseDefaultDatabase (true or false).
using System;
using System.Collections.Generic;
using System.Linq;
using Calravo.CrystalViewer;
using Microsoft.VisualBasic;

namespace Example
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Dictionary<string, string> options = args.Where(arg => arg.Contains("="))
                .ToDictionary(arg => arg.Substring(0, arg.IndexOf('=')), arg => arg.Substring(arg.IndexOf('=') + 1));
            string[] report = args.Where(arg => !arg.Contains("=")).ToArray();
            Func<string, string> option = name => options.ContainsKey(name) ? options[name] : null;

            ICrystalReportViewer viewer = (ICrystalReportViewer)Interaction.CreateObject("CalravoCrystalReportViewer");
            viewer.SetLogOnInfo(option("Server"), option("Database"), option("UserID"), option("Password"));
            viewer.ExportFileType = option("ExportFileType");
            viewer.ExportFileName = option("ExportFileName");
            viewer.ReportTitle = option("ReportTitle");
            viewer.ReportComments = option("ReportComments");
            viewer.ShowExportButton(option("ShowExportButton") == "true");
            viewer.ShowReportVersionSelection(option("ShowReportVersionSelection") == "true");
            viewer.UseDefaultDatabase(option("UseDefaultDatabase") == "true");

            viewer.Export(new ParameterModel
            {
                FilePath = report[0],
                FileName = report[1],
                ParameterValue = report.Skip(2).ToArray()
            });
        }
    }
}
