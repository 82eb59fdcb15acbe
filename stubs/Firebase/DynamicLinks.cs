// Stand-in for Firebase Dynamic Links (Firebase.DynamicLinks): no link ever arrives
// (DynamicLinkReceived is never raised here; tests may call Receive); a long link is shortened to its
// domain and a code computed from the whole long link.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Firebase.DynamicLinks
{
    public class ReceivedDynamicLink
    {
        public Uri Url { get; internal set; }
    }

    public class ReceivedDynamicLinkEventArgs : EventArgs
    {
        public ReceivedDynamicLink ReceivedDynamicLink { get; internal set; }
    }

    public class ShortDynamicLink
    {
        public Uri Url { get; internal set; }
    }

    public class IOSParameters
    {
        public IOSParameters(string bundleId) { BundleId = bundleId; }
        public string BundleId { get; set; }
        public string AppStoreId { get; set; }
    }

    public class AndroidParameters
    {
        public AndroidParameters(string packageName) { PackageName = packageName; }
        public string PackageName { get; set; }
        public int MinimumVersion { get; set; }
    }

    public class SocialMetaTagParameters
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public Uri ImageUrl { get; set; }
    }

    public class GoogleAnalyticsParameters
    {
        public string Campaign { get; set; }
    }

    public class DynamicLinkComponents
    {
        public DynamicLinkComponents(Uri link, string domainUriPrefix)
        {
            Link = link;
            DomainUriPrefix = domainUriPrefix;
        }

        public Uri Link { get; set; }
        public string DomainUriPrefix { get; set; }
        public IOSParameters IOSParameters { get; set; }
        public AndroidParameters AndroidParameters { get; set; }
        public SocialMetaTagParameters SocialMetaTagParameters { get; set; }
        public GoogleAnalyticsParameters GoogleAnalyticsParameters { get; set; }

        public Uri LongDynamicLink
        {
            // Only the link goes into the query here; the iOS, Android, social and analytics
            // parameters are ignored, whereas Firebase adds them to the long link.
            get { return new Uri("https://" + DomainUriPrefix + "/?link=" + Uri.EscapeDataString(Link.ToString())); }
        }
    }

    public static class DynamicLinks
    {
        public static event EventHandler<ReceivedDynamicLinkEventArgs> DynamicLinkReceived;

        public static Task<ShortDynamicLink> GetShortLinkAsync(Uri longDynamicLink)
        {
            string code = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(longDynamicLink.ToString())), 0, 6);
            // Returns an already completed task with no network call, whereas Firebase's request
            // can take time or fail.
            return Task.FromResult(new ShortDynamicLink { Url = new Uri(longDynamicLink.GetLeftPart(UriPartial.Authority) + "/" + code) });
        }

        public static void Receive(Uri url)
        {
            DynamicLinkReceived?.Invoke(null, new ReceivedDynamicLinkEventArgs { ReceivedDynamicLink = new ReceivedDynamicLink { Url = url } });
        }
    }
}
