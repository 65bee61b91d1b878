namespace Assets.Scripts.Game
{
    /// <summary>
    /// States of the LevelEvaluationManager
    /// </summary>
    public enum LevelStateManagerState
    {
        /// <summary>
        /// Level has not started yet
        /// </summary>
        Uninitialized,

        /// <summary>
        /// Waiting for new popcorn to be spawned
        /// </summary>
        AwaitingDetection,

        /// <summary>
        /// Checking for movement of popcorn
        /// </summary>
        CheckingStability,

        /// <summary>
        /// Level is finished
        /// </summary>
        Finished
    }
}
