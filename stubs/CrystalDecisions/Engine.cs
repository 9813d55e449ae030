// Stand-in for the Crystal Reports runtime's report engine (CrystalDecisions.CrystalReports.Engine),
// a Windows-only engine that no registry serves: only the members that Calravo.CrystalViewer uses.
// A report file here is plain text, one item a line:
//   Parameter <name>
//   Table <name> <location> <database stored in the report>
//   Subreport <name>        (the Table lines after it belong to this subreport)
// ExportToDisk writes, and the stand-in viewer shows, a text rendering of the loaded report.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument
    {
        private bool _loaded;
        internal readonly Dictionary<string, ReportDocument> Subreports = new Dictionary<string, ReportDocument>();

        public SummaryInfo SummaryInfo { get; } = new SummaryInfo();
        public ParameterFields ParameterFields { get; } = new ParameterFields();
        public Database Database { get; } = new Database();
        public ReportDefinition ReportDefinition { get; } = new ReportDefinition();

        /// <summary>Reads a report file; a file that does not exist throws.</summary>
        public void Load(string filename)
        {
            ReportDocument current = this;
            foreach (string line in File.ReadAllLines(filename))
            {
                string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0) continue;

                switch (parts[0])
                {
                    case "Parameter":
                        ParameterFields.Names.Add(parts[1]);
                        ParameterFields.Values.Add(null);
                        break;
                    case "Table":
                        current.Database.Tables.Add(new Table(parts[1], parts[2], parts[3]));
                        break;
                    case "Subreport":
                        current = new ReportDocument();
                        Subreports[parts[1]] = current;
                        ReportDefinition.Sections[0].ReportObjects.Add(new SubreportObject(this, parts[1]));
                        break;
                }
            }
            _loaded = true;
        }

        /// <summary>Releases the loaded report; it must be loaded again before use.</summary>
        public void Close()
        {
            _loaded = false;
        }

        public void SetParameterValue(int index, object value)
        {
            ParameterFields.Values[index] = value;
        }

        /// <summary>
        /// Writes the text rendering under a Format line, whatever the format. The Crystal Reports
        /// engine instead writes a real PDF, Excel, Word or CSV file.
        /// </summary>
        public void ExportToDisk(ExportFormatType formatType, string fileName)
        {
            File.WriteAllText(fileName, "Format: " + formatType + Environment.NewLine + Render());
        }

        /// <summary>Title, comments, parameter values, then every table with its applied log-on.</summary>
        internal string Render()
        {
            if (!_loaded) throw new InvalidOperationException("Load report failed.");

            StringBuilder text = new StringBuilder();
            text.AppendLine("Title: " + SummaryInfo.ReportTitle);
            text.AppendLine("Comments: " + SummaryInfo.ReportComments);
            for (int i = 0; i < ParameterFields.Count; i++)
            {
                text.AppendLine("Parameter " + ParameterFields.Names[i] + ": " + ParameterFields.Values[i]);
            }
            Database.Tables.ForEach(table => text.AppendLine(table.Render()));
            foreach (KeyValuePair<string, ReportDocument> subreport in Subreports)
            {
                text.AppendLine("Subreport " + subreport.Key);
                subreport.Value.Database.Tables.ForEach(table => text.AppendLine(table.Render()));
            }
            return text.ToString();
        }
    }

    public class SummaryInfo
    {
        public string ReportTitle { get; set; }
        public string ReportComments { get; set; }
    }

    public class ParameterFields
    {
        internal readonly List<string> Names = new List<string>();
        internal readonly List<object> Values = new List<object>();

        public int Count
        {
            get { return Names.Count; }
        }
    }

    public class Database
    {
        public Tables Tables { get; } = new Tables();
    }

    public class Tables : List<Table>
    {
    }

    public class Table
    {
        private readonly ConnectionInfo _connection = new ConnectionInfo();

        internal Table(string name, string location, string database)
        {
            Name = name;
            Location = location;
            _connection.DatabaseName = database;
        }

        public string Name { get; }
        public string Location { get; set; }

        /// <summary>A copy of the table's log-on: the stored one until ApplyLogOnInfo.</summary>
        public TableLogOnInfo LogOnInfo
        {
            get
            {
                TableLogOnInfo logOnInfo = new TableLogOnInfo();
                _connection.CopyTo(logOnInfo.ConnectionInfo);
                return logOnInfo;
            }
        }

        public void ApplyLogOnInfo(TableLogOnInfo logOnInfo)
        {
            logOnInfo.ConnectionInfo.CopyTo(_connection);
        }

        internal string Render()
        {
            return string.Format("Table {0}: server={1} database={2} user={3} location={4}",
                Name, _connection.ServerName, _connection.DatabaseName, _connection.UserID, Location);
        }
    }

    public class ReportDefinition
    {
        /// <summary>
        /// This stub holds one section only, and Load puts every subreport object into it. A
        /// Crystal report definition has several sections, such as headers, details and footers.
        /// </summary>
        public Sections Sections { get; } = new Sections { new Section() };
    }

    public class Sections : List<Section>
    {
    }

    public class Section
    {
        public ReportObjects ReportObjects { get; } = new ReportObjects();
    }

    public class ReportObjects : List<ReportObject>
    {
    }

    public abstract class ReportObject
    {
        public abstract ReportObjectKind Kind { get; }
    }

    public class SubreportObject : ReportObject
    {
        private readonly ReportDocument _owner;

        internal SubreportObject(ReportDocument owner, string subreportName)
        {
            _owner = owner;
            SubreportName = subreportName;
        }

        public override ReportObjectKind Kind
        {
            get { return ReportObjectKind.SubreportObject; }
        }

        public string SubreportName { get; }

        public ReportDocument OpenSubreport(string subreportName)
        {
            return _owner.Subreports[subreportName];
        }
    }
}
