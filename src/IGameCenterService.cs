/// <summary>
/// Declares a leaderboard and achievement service with init, a login check that can force login,
/// leaderboard lookup and display, score reports and achievement percentages.
/// </summary>
public interface IGameCenterService {
    void InitService();
    bool IsLoggedIn(bool forceLogIn);

    string[] GetAllLeaderboards();
    bool HasLeaderboard(string leaderboardID);
    void ShowLeaderboard(string leaderboardID);

    void ReportScores(string leaderboardID, long score);
    void Achievement(string achievementID, float percentage);
}
