/*
 * Message body formats with fixed numeric values from Unspecified (0) to RichText (3).
 */
namespace WelraVia.Objects
{
    public enum OutlookBodyFormat
    {
        Unspecified = 0,
        Plain = 1,
        Html = 2,
        RichText = 3
    }
}
