/*
 * Prepares a Crystal Reports document for export to a file. Subclasses supply only the format and
 * extension. This base class loads the report, fills its parameters, applies database log-on to
 * the main report and its subreport tables, and builds a timestamped target path in the user's
 * Documents folder. Callers chain SetSummaryInfo and SetExportedFileName before
 * InitializeReportData, which reads their values, and then call Export on the result.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace Calravo.CrystalViewer.ReportBuilder
{
    abstract class Exporter
    {
        #region Variables

        protected ReportDocument _reportDoc;

        /// <summary>
        /// Holds the target path without an extension; only a successful InitializeReportData sets
        /// it, and each subclass appends its own extension.
        /// </summary>
        protected string _exportFilePath;

        private string _reportTitle;
        private string _reportComments;
        private string _exportedFileName;

        #endregion
        
        public abstract void Export();

        /// <summary>
        /// On any failure the error is shown and null is returned, so the caller exports nothing.
        /// </summary>
        public Exporter InitializeReportData(ParameterModel param, DBModel dbModel)
        {            
            // Records the last parameter index and value reached, so the error message shows how
            // far parameter filling got.
            string debugText = "Initialize";

            try
            {
                _reportDoc = new ReportDocument();
                // A copy in a Custom subfolder wins over the base file. FilePath is joined by
                // plain concatenation, so it must end with a separator: "Reports\" and "Sales.rpt"
                // try "Reports\Custom\Sales.rpt" first.
                string strReportPath = string.Empty;

                // Use custom file report path
                strReportPath = param.FilePath + @"Custom\" + param.FileName;

                // If not custom report file, then use original report path
                if (!File.Exists(strReportPath))
                {
                    strReportPath = param.FilePath + param.FileName;
                }


                // load report document
                _reportDoc.Load(strReportPath);
                _reportDoc.SummaryInfo.ReportTitle = _reportTitle;
                _reportDoc.SummaryInfo.ReportComments = _reportComments;

                if (param.ParameterValue != null)
                {
                    // Values bind to parameter fields by position, and surplus values are dropped.
                    // With two fields and three values, only indices 0 and 1 are set.
                    int intMaximum = _reportDoc.ParameterFields.Count - 1;
                    int intParameterCount = 0;

                    // in order to set mark text
                    foreach (string val in param.ParameterValue)
                    {
                        // value without double quote in Macro
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();
                        sb.Append(val);
                        string parameterValue = sb.ToString().Replace("\\", "-").Replace("\"", "-").Replace("//", " - ").Replace("/", "-");
                        debugText = intParameterCount + parameterValue;
                        if (intParameterCount > intMaximum)
                        { break; }

                        _reportDoc.SetParameterValue(intParameterCount, parameterValue);
                        intParameterCount++;
                    }
                }

                // load report configuration
                ConnectionInfo connectionInfo = new ConnectionInfo();

                // handle not found for datasource and user id for report with server
                connectionInfo.ServerName = dbModel.Server ?? "(local)";
                // Null log-on fields fall back to the "(local)" server set above, an empty
                // database and password, and the sa user.
                connectionInfo.DatabaseName = dbModel.Database ?? "";
                connectionInfo.UserID = dbModel.UserID ?? "sa";
                connectionInfo.Password = dbModel.Password ?? "";

                SetDatabaseLogOnInfo(connectionInfo, _reportDoc.Database.Tables);

                // get the sections                
                Sections sections = _reportDoc.ReportDefinition.Sections;

                //for each section in sections
                foreach (Section section in sections)
                {
                    // get all the report objects in this section
                    ReportObjects reportObjects = section.ReportObjects;

                    //for each report object in this section
                    foreach (ReportObject reportObject in reportObjects)
                    {
                        //is it a subreport?
                        if (reportObject.Kind == ReportObjectKind.SubreportObject)
                        {
                            SubreportObject subReportObject = (SubreportObject)reportObject;

                            // Each subreport opened here gets the same log-on info; only
                            // subreports placed directly in the main report's sections are
                            // reached.
                            ReportDocument subRptDoc = subReportObject.OpenSubreport(subReportObject.SubreportName);

                            //update
                            SetDatabaseLogOnInfo(connectionInfo, subRptDoc.Database.Tables);
                        }
                    }
                }

                // set file path
                string personalDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                // Without an explicit name, the last four characters are cut, so "Sales.rpt"
                // becomes "Sales". A file name shorter than four characters throws, and the catch
                // handles it.
                string strExportedFileName = string.IsNullOrEmpty(_exportedFileName) ? param.FileName.Substring(0, param.FileName.Length - 4) : _exportedFileName;

                // Appends month, day, four-digit year and 12-hour time digits, so repeated exports
                // get distinct names; AM and PM are not distinguished.
                _exportFilePath = String.Format("{0}\\{1}_{2}", personalDirectory, strExportedFileName, DateTime.Now.ToString("MMddyyyyhhmmss"));
            }
            catch (Exception ex)
            {
                Debug.Print(ex.Message ?? ex.InnerException.Message);
                MessageBox.Show((ex.Message ?? ex.InnerException.Message) + " - " + debugText);
                return null;
            }

            return this;
        }

        /// <summary>
        /// Each table keeps the database name recorded in the report. The shared ConnectionInfo's
        /// DatabaseName is overwritten per table before it is applied, and the location is
        /// rewritten as database.dbo.table name.
        /// </summary>
        private void SetDatabaseLogOnInfo(ConnectionInfo connectionInfo, Tables tables)
        {
            foreach (Table table in tables)
            {
                TableLogOnInfo tableLogOnInfo = table.LogOnInfo;

                connectionInfo.DatabaseName = tableLogOnInfo.ConnectionInfo.DatabaseName;
                tableLogOnInfo.ConnectionInfo = connectionInfo;

                table.ApplyLogOnInfo(tableLogOnInfo);
                table.Location = tableLogOnInfo.ConnectionInfo.DatabaseName + ".dbo." + table.Name;
            }
        }

        public Exporter SetSummaryInfo(string reportTitle, string reportComments)
        {
            _reportTitle = reportTitle;
            _reportComments = reportComments;

            return this;
        }

        public Exporter SetExportedFileName(string fileName)
        {
            _exportedFileName = fileName;

            return this;
        }

        protected void ShowMessage(string message)
        {
            MessageBox.Show(message);
        }
    }
}
