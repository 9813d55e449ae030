// Stand-in for the Crystal Reports runtime's Windows Forms viewer (CrystalDecisions.Windows.Forms),
// a Windows-only renderer: a tool bar whose Export button shows only while ShowExportButton is
// true, over a read-only page that shows the text rendering of ReportSource after Refresh.
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;

namespace CrystalDecisions.Windows.Forms
{
    public class CrystalReportViewer : UserControl
    {
        private readonly TextBox _page = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill };
        private readonly ToolStripButton _exportButton = new ToolStripButton("Export") { Name = "Export" };

        public CrystalReportViewer()
        {
            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Items.Add(_exportButton);
            Controls.Add(_page);
            Controls.Add(toolStrip);
        }

        public int ActiveViewIndex { get; set; }
        public bool ShowParameterPanelButton { get; set; }
        public bool ShowRefreshButton { get; set; }
        public object ReportSource { get; set; }

        public bool ShowExportButton
        {
            get { return _exportButton.Available; }
            set { _exportButton.Available = value; }
        }

        public override void Refresh()
        {
            ReportDocument report = ReportSource as ReportDocument;
            if (report != null) _page.Text = report.Render();
            base.Refresh();
        }
    }
}
