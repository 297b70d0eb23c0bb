/*
 * Key names for the request envelope; SendCommand puts the object type and its data under
 * ObjectType and ObjectData.
 */
namespace WelraVia.Objects
{
    public class JsonKey
    {
        public const string Request = "Request";
        public const string Data = "Data";

        public const string ActionId = "ActionId";
        public const string ObjectType = "ObjectType";
        public const string ObjectData = "ObjectData";

    }
}
