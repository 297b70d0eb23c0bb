/*
 * Key names for exception fields, used as JSON keys by OutlookExceptionData's properties.
 */
namespace WelraVia.Objects
{
    public sealed class OutlookExKey
    {
        public const string ExType = "ExType";
        public const string Message = "Message";
        public const string Source = "Source";
        public const string StackTrace = "StackTrace";
        public const string HResult = "HResult";
        public const string ExToString = "ExToString";
    }
}
