/*
 * Writes the prepared report in Word format to the timestamped path with a .doc extension, closes
 * it and shows the path.
 */
using CrystalDecisions.Shared;

namespace Calravo.CrystalViewer.ReportBuilder
{
    class WordExporter : Exporter
    {        
        public override void Export()
        {
            string exportFile = string.Format("{0}.doc", _exportFilePath);

            _reportDoc.ExportToDisk(ExportFormatType.WordForWindows, exportFile);
            _reportDoc.Close();
            
            ShowMessage(exportFile);
        }
    }
}
