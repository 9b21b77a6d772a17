using Game;

namespace GameUI
{
    /// <summary>
    /// The methodology's top log panel, as GameLogPanel drives it.
    /// </summary>
    public interface ILogPanel
    {
        void Open();
        void Close();
        void SetMissionTarget(string missionTarget);
        void SetGameLogData(GameLogData gameLogData);
        void InitStartPanel();
        void InitTasks(int taskCount);
    }
}
