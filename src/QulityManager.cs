using UnityEngine;

namespace NORDEREN
{
	/// <summary>
	/// Graphics quality and frame rate. The setup stores the quality as the index of the settings
	/// button (QualityName: 0 Middle, 1 Low, 2 High); the engine's quality levels run Low, Medium,
	/// High, so the index is mapped before it is applied.
	/// </summary>
	public class QulityManager : PersistentSingleton<QulityManager>
	{
		/// <summary>
		/// Frame rate the game asks for; App.setFPS applies it at start, SetQuality changes it.
		/// </summary>
		public int targetFrameRate = 60;

		/// <summary>
		/// Frame rate used on the Low setting, to save battery.
		/// </summary>
		public int lowFrameRate = 30;

		public int quality { get; private set; }

		/// <summary>
		/// Applies a setup quality index: the engine level and the frame rate.
		/// </summary>
		public void SetQuality(int index)
		{
			quality = index;
			int level;
			if (index == QualityName.Low) {
				level = 0;
			} else if (index == QualityName.High) {
				level = 2;
			} else {
				level = 1;
			}
			QualitySettings.SetQualityLevel(level);

			targetFrameRate = index == QualityName.Low ? lowFrameRate : 60;
			Application.targetFrameRate = targetFrameRate;
		}
	}
}
