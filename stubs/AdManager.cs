// Stand-in for an ad service (interstitial and banner ads). Not rebuilt: it only records what would be
// shown. Written from this game's callers only.

/// Records the ads the game asks for.
public class AdManager
{
    static AdManager s_instance;

    /// How many interstitial ads were asked for.
    public int interstitialCount;
    /// Whether the banner ad is showing.
    public bool barShown;

    public static AdManager GetInstance()
    {
        return s_instance ?? (s_instance = new AdManager());
    }

    public void ShowInterstitialAD() { interstitialCount++; }
    public void ShowBarAD() { barShown = true; }
    public void HideBarAD() { barShown = false; }
}
