namespace BountyStars
{
    /// <summary>
    /// Loads the game's scenes by name. A load passes through the "via" scene first (unless that
    /// scene is the one already showing), so the old scene is gone before the new one loads.
    /// </summary>
    public static class SceneManager
    {
        public enum SceneName
        {
            Bootstrap,
            Startup,
            Hub,
            BountySelect,
            Campaign,
            Gacha,
            Store,
            CrewManagement,
            Hangar,
            CaptainsLog,
            Leaderboards,
            MetagameSystemSelect,
            Battle,
            CrewBattle
        }

        public static void LoadScene(SceneName scene, SceneName via)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != via.ToString())
                UnityEngine.SceneManagement.SceneManager.LoadScene(via.ToString());

            UnityEngine.SceneManagement.SceneManager.LoadScene(scene.ToString());
        }
    }
}
