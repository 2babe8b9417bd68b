// Stand-in for Google Mobile Ads (GoogleMobileAds.Api: InterstitialAd, AdRequest): plain, written from the game's
// calls; no plugin code and no network. An ad loads at once; showing it prints a line to standard output.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    /// <summary>A full-screen ad: LoadAd loads it at once (raising AdLoaded); Show shows it once, prints that it
    /// shows and raises AdClosing; Destroy unloads it.</summary>
    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<EventArgs> AdClosing;

        public void LoadAd(AdRequest request)
        {
            if (request == null) throw new ArgumentNullException("request");
            loaded = true;
            EventHandler<EventArgs> handler = AdLoaded;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>Nothing happens when no ad is loaded. A shown ad is used up.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("[Mobile Ads] Interstitial ad " + adUnitId + " shows");
            EventHandler<EventArgs> handler = AdClosing;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            loaded = false;
        }
    }
}
