using System;
using Util;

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
				if (SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.BottomBanner.CheckShow)
				{
					SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.ShowADG(
						AdGenerationBannerManager.ADGType.Bottom
					  );
				}

				break;
			case BannerPosition.Top:
				if (SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.TopBanner.CheckShow)
				{
					SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.ShowADG(
						AdGenerationBannerManager.ADGType.Top
					  );
				}

				break;
		}
	}

	public static void HideBanner()
	{
		HideBanner(BannerPosition.Bottom);
		HideBanner(BannerPosition.Top);
	}

	public static void HideBanner(BannerPosition bannerPos)
	{
		switch (bannerPos)
		{
			case BannerPosition.Bottom:
				if (SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.BottomBanner.IsVisible)
				{
					SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.HideADG(
						AdGenerationBannerManager.ADGType.Bottom
					  );
				}

				break;
			case BannerPosition.Top:
				if (SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.TopBanner.IsVisible)
				{
					SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.HideADG(
						AdGenerationBannerManager.ADGType.Top
					  );
				}

				break;
		}
	}

	public static void SetDelegate(AdfurikunMovieRewardUtility.ADF_MovieStatus ADFMovieStatus, Action action)
	{
		SingletonMonoBehaviour<AdfurikunManager>.Instance.SetDelegate(ADFMovieStatus, action);
	}

	public static void RemoveDelegate(AdfurikunMovieRewardUtility.ADF_MovieStatus ADFMovieStatus, Action action)
	{
		SingletonMonoBehaviour<AdfurikunManager>.Instance.RemoveDelegate(ADFMovieStatus, action);
	}

	public static void ShowMovie()
	{
		if (IsPreparedMovie)
		{
			SingletonMonoBehaviour<AdfurikunManager>.Instance.ShowMovie();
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
		if (SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.RectangleBanner[index].CheckShow)
		{
			SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.ShowRectangle(index);
		}
	}

	public static void HideCustomSizeAd(int index = 0)
	{
		if (SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.RectangleBanner[index].IsVisible)
		{
			SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.HideRectangle(index);
		}
	}

	public static void ShowInterAd(int index = 0)
	{
		if (SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.InterstitialBanner[index].CheckShow)
		{
			SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.ShowInterstitial(index);
		}
	}

	public static void HideInterAd(int index)
	{
		if (SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.InterstitialBanner[index].IsVisible)
		{
			SingletonMonoBehaviour<AdGenerationBannerManager>.Instance.HideInterADG(index);
		}
	}
}
