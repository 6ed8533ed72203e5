using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Events;

namespace NORDEREN
{
	/// <summary>
	/// The game's ads: a banner in the main city, a full-screen ad on returning to it, and a
	/// rewarded video for a revive. Sound effects are muted by their callers while a video plays
	/// (isPlayingVedio).
	/// </summary>
	public class AdmobManager : PersistentSingleton<AdmobManager>
	{
		public string fullPlacement = "video";
		public string videoPlacement = "rewardedVideo";
		public string bannerPlacement = "banner";

		bool _isPlayingVedio;

		public bool isPlayingVedio
		{
			get { return _isPlayingVedio; }
		}

		public void ShowBanner()
		{
			Advertisement.Banner.Show(bannerPlacement);
		}

		public void RemoveBanner()
		{
			Advertisement.Banner.Hide();
		}

		/// <summary>
		/// A full-screen ad, when one is ready; its result does not matter.
		/// </summary>
		public void ShowFull()
		{
			Show(fullPlacement, null, null);
		}

		/// <summary>
		/// A rewarded video: onSuccess when it was watched to the end, else onFail (also when no
		/// video is ready).
		/// </summary>
		public void ShowReviveVideo(UnityAction onSuccess, UnityAction onFail)
		{
			Show(videoPlacement, onSuccess, onFail);
		}

		void Show(string placement, UnityAction onSuccess, UnityAction onFail)
		{
			if (!Advertisement.IsReady(placement))
			{
				if (onFail != null) onFail();
				return;
			}
			_isPlayingVedio = true;
			ShowOptions options = new ShowOptions();
			options.resultCallback = result =>
			{
				_isPlayingVedio = false;
				if (result == ShowResult.Finished)
				{
					if (onSuccess != null) onSuccess();
				}
				else if (onFail != null)
				{
					onFail();
				}
			};
			Advertisement.Show(placement, options);
		}
	}
}
