/*
 * Request to navigate somewhere, with the destination named by NavigateTo and optional JSON
 * details in Payload.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace WelraVia.Objects
{
    public class NavigationData
    {
        public enum Target
        {
            Default,
            Login,
            DeepLink
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public Target NavigateTo { get; set; }

        public JObject Payload { get; set; }

        public NavigationData(Target target)
        {
            NavigateTo = target;
        }

        /// <summary>
        /// Leaves NavigateTo at Default, the enum's first member, and Payload null.
        /// </summary>
        public NavigationData()
        {
        }
    }
}
