/*
 * Declares the dispatch-only COM contract that CrystalReportViewer implements, and fixed DispIds
 * let late-bound callers reach each member by number. The properties are write-only, so clients
 * can set titles and export settings but never read them back.
 */
using System.Runtime.InteropServices;

namespace Calravo.CrystalViewer
{    
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("613F8E7A-A054-407C-87E4-AA6A3EECB9FF")]
    public interface ICrystalReportViewer
    {
        /* Basic Setting */
        [DispId(1)]
        void SetLogOnInfo(string server, string database, string userId, string password);

        /// <summary>
        /// Shows the report modally and returns only after the viewer closes.
        /// </summary>
        [DispId(2)]
        void OpenReport(ParameterModel param);

        [DispId(3)]
        void Export(ParameterModel param);

        /* Export Setting */

        [DispId(7)]
        void ShowExportButton(bool isShow);

        [DispId(8)]
        void ShowReportVersionSelection(bool isShow);

        [DispId(9)]
        string ExportFileName { set; }

        [DispId(10)]
        string ExportFileType { set; }

        /* Summary Info */

        [DispId(11)]
        string ReportTitle { set; }

        [DispId(12)]
        string ReportComments { set; }

        /* Down-Level Compatibility */
        [DispId(13)]
        void UseDefaultDatabase(bool value);
    }
}
