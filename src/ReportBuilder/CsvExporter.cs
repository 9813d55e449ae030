/*
 * Writes the prepared report as character-separated values to the timestamped path with a .csv
 * extension, closes it and shows the path.
 */
using CrystalDecisions.Shared;

namespace Calravo.CrystalViewer.ReportBuilder
{
    class CsvExporter : Exporter
    {
        public override void Export()
        {            
            string exportFile = string.Format("{0}.csv", _exportFilePath);

            _reportDoc.ExportToDisk(ExportFormatType.CharacterSeparatedValues, exportFile);
            _reportDoc.Close();
            
            ShowMessage(exportFile);
        }
    }
}
