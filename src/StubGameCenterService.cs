/*
 * Implements IGameCenterService without any platform service: calls only log warnings, no
 * leaderboards exist, and login is a bool flag held in this component.
 */
using UnityEngine;

public class StubGameCenterService: MonoBehaviour, IGameCenterService
{
    private bool m_loggedIn;

    // Use this for initialization
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }

    public void InitService()
    {
        Debug.LogWarning(GetType() + "::InitService()");
    }

    public bool IsLoggedIn(bool forceLogIn)
    {
        // Returns the state from before the call: the first IsLoggedIn(true) returns false yet
        // sets the flag, so the next call returns true; IsLoggedIn(false) never changes it.
        bool valueBefore = m_loggedIn;
        if(forceLogIn && m_loggedIn == false)
        {
            m_loggedIn = true;
        }

        return valueBefore;
    }

    public string[] GetAllLeaderboards()
    {
        return new string[0];
    }

    public bool HasLeaderboard(string leaderboardID)
    {
        return false;
    }

    public void ShowLeaderboard(string leaderboardID)
    {
        Debug.LogWarning(GetType() + "::ShowLeaderboard(" + leaderboardID + ")");
    }

    public void ReportScores(string leaderboardID, long score)
    {
        Debug.LogWarning(GetType() + "::ReportScores(" + leaderboardID + ", " + score + ")");
    }

    public void Achievement(string achievementID, float percentage)
    {
        Debug.LogWarning(GetType() + "::Achievement(" + achievementID + ", " + percentage + ")");
    }
}
