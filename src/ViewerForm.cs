/*
 * Hosts the Crystal Reports viewer control in a dialog that loads a report file with its
 * parameters and database log-on when the form loads. The owner sets Report, DBInfo and the
 * write-only flags and summary properties before showing the form. ViewerForm_Load configures the
 * toolbar from those flags and then calls ShowReport. ShowReport repeats the exporter's
 * preparation, but it also extracts stored-procedure names from table locations and can keep each
 * table's own database. A checkbox stores a viewer-version preference in the current user's
 * registry.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

using Microsoft.Win32;

namespace Calravo.CrystalViewer
{
    public partial class ViewerForm : Form
    {
        #region Private Variables

        private bool _showExportButton;
        private bool _showReportVersionSelection;
        private bool _useDefaultDatabase;

        private ParameterModel _report;
        private DBModel _dbInfo;

        private string _reportTitle;
        private string _reportComments;

        #endregion

        #region Properties

        /// <summary>
        /// The getter creates an empty model on first read, so callers can assign its fields
        /// directly, as OpenReport does.
        /// </summary>
        public ParameterModel Report
        {
            get
            {
                if (_report == null) _report = new ParameterModel();
                return _report;
            }
            set
            {
                _report = value;
            }
        }

        /// <summary>
        /// Created on first read; ShowReport reads it through this getter, so it is never null
        /// there.
        /// </summary>
        public DBModel DBInfo
        {
            get
            {
                if (_dbInfo == null) _dbInfo = new DBModel();
                return _dbInfo;
            }
            set
            {
                _dbInfo = value;
            }
        }

        public bool ShowExportButton
        {
            set { _showExportButton = value; }
        }

        public bool ShowReportVersionSelection
        {
            set { _showReportVersionSelection = value; }
        }

        /// <summary>
        /// When true, SetDatabaseLogOnInfo keeps each table's database name from the report instead
        /// of using DBInfo.Database.
        /// </summary>
        public bool UseDefaultDatabase
        {
            set { _useDefaultDatabase = value; }
        }

        public string ReportTitle
        {
            set { _reportTitle = value; }
        }

        public string ReportComments
        {
            set { _reportComments = value; }
        }

        #endregion

        public ViewerForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once as the form loads, after the owner has set the flags. The parameter panel and
        /// refresh buttons are always hidden, so parameters come only from Report.ParameterValue.
        /// </summary>
        private void ViewerForm_Load(object sender, EventArgs e)
        {
            // Setup viewer
            crystalReportViewer1.ShowParameterPanelButton = false;
            crystalReportViewer1.ShowRefreshButton = false;
            crystalReportViewer1.ShowExportButton = _showExportButton;

            // The old-viewer checkbox appears only when version selection was turned on.
            chkUseOldViewer.Visible = _showReportVersionSelection;

            ShowReport();
        }

        public void ShowReport()
        {            
            // Updated for each parameter so the error box names the last index and value reached.
            string debugText = "Initialize";

            try
            {
                ReportDocument rptDoc = new ReportDocument();
                // The code below reads _report directly rather than through Report, so Report must
                // have been assigned or read before the form loads; a copy in the Custom subfolder
                // wins over the base file.
                string strReportPath = String.Empty;

                // Use custom file report path
                strReportPath = _report.FilePath + @"Custom\" + _report.FileName;

                // If not custom report file, then use original report path
                if (!File.Exists(strReportPath))
                {
                    strReportPath = _report.FilePath + _report.FileName;
                }
                
                // The window title shows the resolved path, which reveals which copy was loaded.
                this.Text = strReportPath;

                // load report document
                rptDoc.Load(strReportPath);
                rptDoc.SummaryInfo.ReportTitle = _reportTitle;
                rptDoc.SummaryInfo.ReportComments = _reportComments;
                
                if (_report.ParameterValue != null)
                {
                    // Parameters bind by position, and once the index passes the last field the
                    // remaining values are ignored.
                    int intMaximum = rptDoc.ParameterFields.Count - 1;
                    int intParameterCount = 0;

                    // in order to set mark text
                    foreach (string val in _report.ParameterValue)
                    {
                        // value without double quote in Macro
                        System.Text.StringBuilder sb = new System.Text.StringBuilder();  
                        sb.Append(val);
                        // Backslashes, double quotes and slashes become hyphens, so "A/B" is
                        // passed as "A-B", and a double slash is spaced, so "A//B" is "A - B".
                        string parameterValue = sb.ToString().Replace("\\", "-").Replace("\"", "-").Replace("//", " - ").Replace("/", "-");
                        debugText = intParameterCount + parameterValue;
                        if (intParameterCount > intMaximum)
                        { break; }

                        rptDoc.SetParameterValue(intParameterCount, parameterValue);
                        intParameterCount++;
                    }
                }

                // load report configuration
                ConnectionInfo connectionInfo = new ConnectionInfo();

                // handle not found for datasource and user id for report with server
                connectionInfo.ServerName = DBInfo.Server ?? "(local)";
                // Unset DBInfo fields default to the "(local)" server set above, the sa user, and
                // an empty database and password.
                connectionInfo.DatabaseName = DBInfo.Database ?? "";
                connectionInfo.UserID = DBInfo.UserID ?? "sa";
                connectionInfo.Password = DBInfo.Password ?? "";

                SetDatabaseLogOnInfo(connectionInfo, rptDoc.Database.Tables);

                // get the sections                
                Sections sections = rptDoc.ReportDefinition.Sections;

                //for each section in sections
                foreach (Section section in sections)
                {
                    // get all the report objects in this section
                    ReportObjects reportObjects = section.ReportObjects;

                    //for each report objects in this section
                    foreach (ReportObject reportObject in reportObjects)
                    {
                        //is it a subreport?
                        if (reportObject.Kind == ReportObjectKind.SubreportObject)
                        {
                            SubreportObject subReportObject = (SubreportObject)reportObject;

                            // Only subreport objects placed directly in the main report's sections
                            // get log-on info; their own subreports are not visited.
                            ReportDocument subRptDoc = subReportObject.OpenSubreport(subReportObject.SubreportName);

                            //update
                            SetDatabaseLogOnInfo(connectionInfo, subRptDoc.Database.Tables);
                        }
                    }
                }

                // show viewer
                crystalReportViewer1.ReportSource = rptDoc;
                // The document reaches the control only after its parameters and log-on info are
                // applied.
                crystalReportViewer1.Refresh();
            }
            catch (Exception ex)
            {
                // Errors are shown and swallowed, so the dialog stays open without a report.
                Debug.Print(ex.Message ?? ex.InnerException.Message);
                MessageBox.Show((ex.Message ?? ex.InnerException.Message) + " - " + debugText);
            }
        }

        /// <summary>
        /// One ConnectionInfo is shared by every table. With _useDefaultDatabase set, its
        /// DatabaseName is replaced by each table's own; otherwise DBInfo.Database applies to all
        /// tables.
        /// </summary>
        private void SetDatabaseLogOnInfo(ConnectionInfo connectionInfo, Tables tables)
        {
            foreach (Table table in tables)
            {
                TableLogOnInfo tableLogOnInfo = table.LogOnInfo;

                if (_useDefaultDatabase)
                {
                    connectionInfo.DatabaseName = tableLogOnInfo.ConnectionInfo.DatabaseName;
                }

                tableLogOnInfo.ConnectionInfo = connectionInfo;
                table.ApplyLogOnInfo(tableLogOnInfo);

                // set location for stored procedure
                string[] locationParts = table.Location.Split('(', ')');
                // Splitting on parentheses extracts a name written inside them. "X(Y)" yields the
                // parts X, Y and an empty string, so Y is used, while "Orders" yields one part and
                // stays whole.
                string spName = locationParts.Length == 1 ? table.Location : locationParts[1];

                // The result is qualified as database.dbo.name, so Y in database Sales becomes
                // "Sales.dbo.Y".
                table.Location = tableLogOnInfo.ConnectionInfo.DatabaseName + ".dbo." + spName;
            }
        }

        /// <summary>
        /// CreateSubKey opens the key or creates it. A checked box stores "0" under UseNewVersion
        /// and an unchecked one stores "1", and the key is closed right away.
        /// </summary>
        private void chkUseOldViewer_CheckedChanged(object sender, EventArgs e)
        {
            // Get viewer settings registry, then set registry value
            RegistryKey regKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\VB and VBA Program Settings\CalraVoCRViewerSettings\CRViewer");
            regKey.SetValue("UseNewVersion", chkUseOldViewer.Checked ? "0" : "1");
            regKey.Close();
        }     
    }
}
