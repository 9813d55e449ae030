/*
 * Writes the prepared report in Excel format to the timestamped path with a .xls extension, closes
 * it and shows the path.
 */
using CrystalDecisions.Shared;

namespace Calravo.CrystalViewer.ReportBuilder
{
    class ExcelExporter : Exporter
    {
        public override void Export()
        {
            string exportFile = string.Format("{0}.xls", _exportFilePath);

            _reportDoc.ExportToDisk(ExportFormatType.Excel, exportFile);
            _reportDoc.Close();
            
            ShowMessage(exportFile);
        }
    }
}
