/*
 * Navigation data whose target is set to DeepLink by its constructor.
 */
namespace WelraVia.Objects
{
    public class DeepLinkData : NavigationData
    {
        public DeepLinkData() : base(NavigationData.Target.DeepLink)
        {

        }
    }
}
