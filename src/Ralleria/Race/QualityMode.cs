using UnityEngine;

namespace Ralleria.Race
{
    /// <summary>
    /// Puts the engine's quality level to the player's graphics setting for the race and brings
    /// the previous level back afterwards.
    /// </summary>
    public class QualityMode : MonoBehaviour
    {
        /// <summary>
        /// Quality level per GraphicSetting, in its order: Fast, Good, Advanced.
        /// </summary>
        [SerializeField] private int[] qualityLevels = { 1, 3, 5 };

        /// <summary>
        /// Negative while nothing is to be restored.
        /// </summary>
        private int previousLevel = -1;

        public void SetGraphics()
        {
            // A second call before Revert keeps the level from before the first.
            if (previousLevel < 0)
                previousLevel = QualitySettings.GetQualityLevel();

            int setting = Mathf.Clamp((int)Managers.Manager.Preference.Data.Graphics, 0, qualityLevels.Length - 1);
            QualitySettings.SetQualityLevel(qualityLevels[setting]);
        }

        public void Revert()
        {
            if (previousLevel < 0)
                return;

            QualitySettings.SetQualityLevel(previousLevel);
            previousLevel = -1;
        }
    }
}
