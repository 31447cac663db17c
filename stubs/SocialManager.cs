// Stand-in for the store pages / social service (more games, review page). Not rebuilt: pages open
// through Application.OpenURL (placeholder addresses). Written from this game's callers only.
using System.IO;
using UnityEngine;

/// Opens store pages and remembers whether the user answered the review request.
public class SocialManager
{
    const string MoreGameURL = "https://example.com/more-games";
    const string ReviewURL = "https://example.com/review";
    const string FileName = "review_answered.txt";

    static SocialManager s_instance;
    string m_strDataPath;
    bool m_bConnectReviewPage;

    public static SocialManager GetInstance()
    {
        return s_instance ?? (s_instance = new SocialManager());
    }

    /// True once the user opened or refused the review page ("never popup again"); kept across runs.
    public bool userConnectReviewPage { get { Load(); return m_bConnectReviewPage; } }

    public void OpenMoreGame() { Application.OpenURL(MoreGameURL); }

    public void OpenReviewPage()
    {
        Application.OpenURL(ReviewURL);
        Save();
    }

    public void UserIgnoreReview() { Save(); }

    /// Reads the flag when the data path is new (so a fresh persistentDataPath gives a fresh value).
    void Load()
    {
        if (m_strDataPath == Application.persistentDataPath)
            return;
        m_strDataPath = Application.persistentDataPath;
        m_bConnectReviewPage = File.Exists(Path.Combine(m_strDataPath, FileName));
    }

    void Save()
    {
        Load();
        m_bConnectReviewPage = true;
        Directory.CreateDirectory(m_strDataPath);
        File.WriteAllText(Path.Combine(m_strDataPath, FileName), "1");
    }
}
