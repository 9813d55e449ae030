// Stand-in for the Crystal Reports runtime's shared types (CrystalDecisions.Shared): only the
// members that Calravo.CrystalViewer uses.
namespace CrystalDecisions.Shared
{
    public enum ExportFormatType
    {
        PortableDocFormat,
        Excel,
        WordForWindows,
        CharacterSeparatedValues
    }

    /// <summary>
    /// Only subreports here; the Crystal Reports enum also has kinds such as text, field and line
    /// objects.
    /// </summary>
    public enum ReportObjectKind
    {
        SubreportObject
    }

    public class ConnectionInfo
    {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string UserID { get; set; }
        public string Password { get; set; }

        internal void CopyTo(ConnectionInfo target)
        {
            target.ServerName = ServerName;
            target.DatabaseName = DatabaseName;
            target.UserID = UserID;
            target.Password = Password;
        }
    }

    public class TableLogOnInfo
    {
        public ConnectionInfo ConnectionInfo { get; set; } = new ConnectionInfo();
    }
}
