/*
 * Fixed names for the service process, temp folder and add-in client id.
 */
namespace ObtaLia.Utilities
{
    internal static class Constants
    {
        public static string VelririxAppProcessName = "VelririxService";
        public static string TempFolderName = "VelririxAddin";
        public static string OutlookAddInClientId = "VelririxOutlookAddIn";
    }
}
