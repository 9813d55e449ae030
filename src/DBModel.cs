namespace Calravo.CrystalViewer
{
    /// <summary>
    /// Log-on values given to SetLogOnInfo. Any of them may be left null.
    /// </summary>
    public class DBModel
    {
        public string Server { get; set; }
        public string Database { get; set; }
        public string UserID { get; set; }
        public string Password { get; set; }
    }
}
