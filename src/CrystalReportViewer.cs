/*
 * Lets a COM client collect report settings through write-only properties and setter methods, then
 * either open an interactive viewer or export the report to a file. Callers set log-on info,
 * titles, export name and export type first. Export and OpenReport read those fields only when
 * they are called, so later changes do not affect a report already shown or exported. Export
 * chooses a ReportBuilder exporter by the file type string, and OpenReport copies every stored
 * setting into a ViewerForm and shows it modally.
 */
using Calravo.CrystalViewer.ReportBuilder;
using System.Runtime.InteropServices;

namespace Calravo.CrystalViewer
{
    /// <summary>
    /// ClassInterfaceType.None means COM clients reach this object only through
    /// ICrystalReportViewer and its fixed dispatch IDs.
    /// </summary>
    [ComVisible(true)]
    [ProgId("CalravoCrystalReportViewer")]
    [Guid("4A9BA6BC-C25F-4193-863D-45C7B301E7AD")]
    [ClassInterface(ClassInterfaceType.None)]
    public class CrystalReportViewer : ICrystalReportViewer
    {
        #region Private Variables

        private bool _showExportButton;
        private bool _showReportVersionSelection;
        private bool _useDefaultDatabase;

        /// <summary>
        /// Created together with the instance, so SetLogOnInfo never meets a null model; fields it
        /// never sets are passed on as they stand, and the exporter and viewer replace nulls with
        /// defaults.
        /// </summary>
        private DBModel _dbModel = new DBModel();

        private string _reportTitle;
        private string _reportComments;

        /// <summary>
        /// When this is left empty, the exporter derives a name from the report file name.
        /// </summary>
        private string _exportFileName;
        /// <summary>
        /// Export compares this case-sensitively against PDF, XLS, DOC and CSV.
        /// </summary>
        private string _exportFileType;

        #endregion

        #region Properties

        #region Summary Info

        public string ReportTitle
        {
            set { _reportTitle = value; }
        }

        public string ReportComments
        {
            set { _reportComments = value; }
        }

        #endregion

        #region Export Info

        public string ExportFileName
        {
            set { _exportFileName = value; }
        }

        public string ExportFileType
        {
            set { _exportFileType = value; }
        }

        public void ShowExportButton(bool isShow)
        {
            _showExportButton = isShow;
        }

        #endregion

        #region Down-Level Compatibility Info

        public void ShowReportVersionSelection(bool isShow)
        {
            _showReportVersionSelection = isShow;
        }

        #endregion

        #endregion

        public CrystalReportViewer()
        {
        }

        public void SetLogOnInfo(string server, string database, string userId, string password)
        {
            _dbModel.Server = server;
            _dbModel.Database = database;
            _dbModel.UserID = userId;
            _dbModel.Password = password;
        }

        /// <summary>
        /// Any other value, including null or a lower-case "pdf", falls through to OpenReport, so
        /// the viewer is shown and no file is written.
        /// </summary>
        public void Export(ParameterModel param)
        {
            if (_exportFileType == "PDF") 
            {
                ExportToPDF(param);            
            }
            else if (_exportFileType == "XLS")
            {
                ExportToXLS(param);            
            }
            else if (_exportFileType == "DOC")
            {
                ExportToDOC(param);            
            }
            else if (_exportFileType == "CSV")
            {
                ExportToCSV(param);            
            }
            else
            {
                OpenReport(param);            
            }
        }

        /// <summary>
        /// Each chained setter returns the same exporter. InitializeReportData must come last
        /// because it reads the title, comments and name they stored. The null check skips Export
        /// when preparation failed.
        /// </summary>
        private void ExportToPDF(ParameterModel param)
        {                        
            Exporter exporter = new PDFExporter()                
                .SetSummaryInfo(_reportTitle, _reportComments)
                .SetExportedFileName(_exportFileName)
                .InitializeReportData(param, _dbModel);

            if (exporter != null) exporter.Export();
        }

        private void ExportToXLS(ParameterModel param)
        {         
            Exporter exporter = new ExcelExporter()                
                .SetSummaryInfo(_reportTitle, _reportComments)
                .SetExportedFileName(_exportFileName)
                .InitializeReportData(param, _dbModel);

            if (exporter != null) exporter.Export();        
        }

        private void ExportToDOC(ParameterModel param)
        {
            Exporter exporter = new WordExporter()                
                .SetSummaryInfo(_reportTitle, _reportComments)
                .SetExportedFileName(_exportFileName)
                .InitializeReportData(param, _dbModel);

            if (exporter != null) exporter.Export();            
        }

        private void ExportToCSV(ParameterModel param)
        {
            Exporter exporter = new CsvExporter()
                .SetSummaryInfo(_reportTitle, _reportComments)
                .SetExportedFileName(_exportFileName)
                .InitializeReportData(param, _dbModel);

            if (exporter != null) exporter.Export();
        }

        public void OpenReport(ParameterModel param)
        {
            // The form creates DBInfo and Report lazily, and its Load handler reads every value
            // set below. All settings must therefore be in place before ShowDialog, which blocks
            // until the user closes the viewer.
            ViewerForm form = new ViewerForm();
            
            // Initialize Database Model
            form.DBInfo.Server = _dbModel.Server;
            form.DBInfo.Database = _dbModel.Database;
            form.DBInfo.UserID = _dbModel.UserID;
            form.DBInfo.Password = _dbModel.Password;

            // Initialize Parameter Model
            form.Report.FilePath = param.FilePath;
            form.Report.FileName = param.FileName;
            form.Report.ParameterValue = param.ParameterValue;

            // Initialize Export Setting
            form.ShowExportButton = _showExportButton;

            // Initialize Down-Level  Compatibility
            form.ShowReportVersionSelection = _showReportVersionSelection;
            form.UseDefaultDatabase = _useDefaultDatabase;

            // Initialize Summary Info
            form.ReportTitle = _reportTitle;
            form.ReportComments = _reportComments;

            // Load Viewer
            form.ShowDialog();
        }

        /// <summary>
        /// Only the viewer honors this flag; the export path always keeps each table's own database
        /// name.
        /// </summary>
        public void UseDefaultDatabase(bool value)
        {
            _useDefaultDatabase = value;
        }
    }
}
