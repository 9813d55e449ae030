/*
 * Carries a report's folder, file name and ordered parameter values from a COM caller.
 */
using System.Runtime.InteropServices;

namespace Calravo.CrystalViewer
{
    [ComVisible(true)]
    public class ParameterModel
    {
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string[] ParameterValue { [return: MarshalAs(UnmanagedType.AsAny)] get; set; }        
    }
}
