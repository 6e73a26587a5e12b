using Data;

namespace OrderingSystem.Services.Interfaces
{
    /// <summary>
    /// Hooks for current TCS Application.
    /// </summary>
    public interface ITcsHooks
    {
        /// <summary>
        /// Progress-bar callbacks into the host application for long-running work.
        /// </summary>
        void ShowProgressBar();

        void HideProgressBar();

        void SetProgressValue(double value);
    }
}
