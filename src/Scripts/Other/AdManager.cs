/*
 * Static front door for ads: banner, rectangle and interstitial show calls first test the slot's
 * CheckShow on the AdGenerationBannerManager singleton, then ask the manager to show, while hide
 * calls act only on slots marked visible. Movie-reward calls are passed straight to
 * AdfurikunManager, and a movie is shown only when AdfurikunMovieRewardUtility reports one
 * prepared.
 */
using System;

public static class AdManager
{
	public enum BannerPosition
	{
		Bottom,
		Top,
	}

	public static void ShowBanner(BannerPosition bannerPos)
	{
		switch (bannerPos)
		{
			case BannerPosition.Bottom:
				// CheckShow advances the span counter as a side effect, so each call here that
				// gets past the visibility and interval checks uses up one step even if no show
				// follows.
				if (AdGenerationBannerManager.Instance.BottomBanner.CheckShow)
				{
					AdGenerationBannerManager.Instance.ShowADG(
						AdGenerationBannerManager.ADGType.Bottom
					  );
				}

				break;
			case BannerPosition.Top:
				if (AdGenerationBannerManager.Instance.TopBanner.CheckShow)
				{
					AdGenerationBannerManager.Instance.ShowADG(
						AdGenerationBannerManager.ADGType.Top
					  );
				}

				break;
		}
	}

	public static void HideBanner()
	{
		// Hides both banners. Each half does nothing for a banner not flagged visible.
		HideBanner(BannerPosition.Bottom);
		HideBanner(BannerPosition.Top);
	}

	public static void HideBanner(BannerPosition bannerPos)
	{
		switch (bannerPos)
		{
			case BannerPosition.Bottom:
				if (AdGenerationBannerManager.Instance.BottomBanner.IsVisible)
				{
					AdGenerationBannerManager.Instance.HideADG(
						AdGenerationBannerManager.ADGType.Bottom
					  );
				}

				break;
			case BannerPosition.Top:
				if (AdGenerationBannerManager.Instance.TopBanner.IsVisible)
				{
					AdGenerationBannerManager.Instance.HideADG(
						AdGenerationBannerManager.ADGType.Top
					  );
				}

				break;
		}
	}

	public static void SetDelegate(AdfurikunMovieRewardUtility.ADF_MovieStatus ADFMovieStatus, Action action)
	{
		AdfurikunManager.Instance.SetDelegate(ADFMovieStatus, action);
	}

	public static void RemoveDelegate(AdfurikunMovieRewardUtility.ADF_MovieStatus ADFMovieStatus, Action action)
	{
		AdfurikunManager.Instance.RemoveDelegate(ADFMovieStatus, action);
	}

	public static void ShowMovie()
	{
		if (IsPreparedMovie)
		{
			AdfurikunManager.Instance.ShowMovie();
		}
	}

	public static bool IsPreparedMovie
	{
		get
		{
			return AdfurikunMovieRewardUtility.instance.isPreparedMovieReward();
		}
	}

	public static void ShowCustomSizeAd(int index = 0)
	{
		// The index goes straight to the list indexer, so an index outside RectangleBanner throws
		// here before the manager's own bounds check.
		if (AdGenerationBannerManager.Instance.RectangleBanner[index].CheckShow)
		{
			AdGenerationBannerManager.Instance.ShowRectangle(index);
		}
	}

	public static void HideCustomSizeAd(int index = 0)
	{
		if (AdGenerationBannerManager.Instance.RectangleBanner[index].IsVisible)
		{
			AdGenerationBannerManager.Instance.HideRectangle(index);
		}
	}

	public static void ShowInterAd(int index = 0)
	{
		if (AdGenerationBannerManager.Instance.InterstitialBanner[index].CheckShow)
		{
			AdGenerationBannerManager.Instance.ShowInterstitial(index);
		}
	}

	public static void HideInterAd(int index)
	{
		if (AdGenerationBannerManager.Instance.InterstitialBanner[index].IsVisible)
		{
			AdGenerationBannerManager.Instance.HideInterADG(index);
		}
	}
}
