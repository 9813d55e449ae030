/*
 * Writes the prepared report as PDF to the timestamped path with a .pdf extension, closes it and
 * shows the path.
 */
using CrystalDecisions.Shared;

namespace Calravo.CrystalViewer.ReportBuilder
{
    class PDFExporter : Exporter
    {       
        public override void Export()
        {            
            string exportFile = string.Format("{0}.pdf", _exportFilePath);

            _reportDoc.ExportToDisk(ExportFormatType.PortableDocFormat, exportFile);
            _reportDoc.Close();
           
            ShowMessage(exportFile);
        }
    }
}
