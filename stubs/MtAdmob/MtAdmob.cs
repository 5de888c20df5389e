// Stand-in for the MarcTron AdMob plug-in (assembly Plugin.MtAdmob), which no registry here
// serves. It holds only the members the app calls and shows no ads.
using Xamarin.Forms;

namespace MarcTron.Plugin
{
    public static class CrossMTAdmob
    {
        public static MTAdmob Current { get; } = new MTAdmob();
    }

    public class MTAdmob
    {
        public void LoadInterstitial(string adUnit)
        {
        }

        public void ShowInterstitial()
        {
        }
    }
}

namespace MarcTron.Plugin.Controls
{
    /// <summary>The banner's place on the page; it stays empty.</summary>
    public class MTAdView : View
    {
        public string AdsId { get; set; }
    }
}
