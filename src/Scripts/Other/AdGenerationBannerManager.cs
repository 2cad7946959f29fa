/*
 * Sets up and drives several ad slots from inspector-edited settings: a top banner, a bottom
 * banner, up to three rectangle slots and one interstitial slot, each handled by its own SDK
 * wrapper. Each slot's settings object is a subclass of ADGProperties, which carries the gating
 * state: the time of the last show, a minimum interval, and a span counter that lets only every
 * Nth check pass. Start copies each slot's settings into its wrapper, resets its span and shows it
 * if IsShow is set. Show methods check Disable and the interval; callers such as AdManager also
 * test CheckShow first. Wrapper callbacks reach the string-taking forwarding methods, which invoke
 * replaceable delegate fields.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Util;

[Serializable] public class ADGBannerProperties : ADGProperties
{
	/// <summary>
	/// Start turns this into a size for the wrapper: Large gives 270x180, while Normal or any other
	/// value gives 270x90.
	/// </summary>
	public AdGenerationBannerManager.AdBannerType AdType;
}
[Serializable] public class ADGRectangleProperties : ADGProperties
{
	public AdGenerationBannerManager.AdRectangleType IosAdType;
	public AdGenerationBannerManager.AdRectangleType AndroidAdType;
	public AdGenerationBannerManager.Horizontal Horizontal;
	public AdGenerationBannerManager.Vertical Vertical;

	public int IosWidth;
	public int AndroidWidth;

	public int IosHeight;
	public int AndroidHeight;

	public int MarginLeft;
	public int MarginTop;
	public int MarginRight;
	public int MarginBottom;

	/// <summary>
	/// Reads only AndroidAdType; IosAdType is not used by this getter, so Width and Height also
	/// follow the Android choice.
	/// </summary>
	public AdGenerationBannerManager.AdRectangleType AdType
	{
		get
		{
			return AndroidAdType;
		}
	}

	/// <summary>
	/// RECT and TABLET have fixed sizes that match the enum comments (300 and 728). FREE, or any
	/// other value, falls back to the inspector's AndroidWidth.
	/// </summary>
	public int Width
	{
		get
		{
			switch (AdType)
			{
				case AdGenerationBannerManager.AdRectangleType.RECT:
					return 300;
				case AdGenerationBannerManager.AdRectangleType.TABLET:
					return 728;
				default:
					return AndroidWidth;
			}
		}
	}

	public int Height
	{
		get
		{
			switch (AdType)
			{
				case AdGenerationBannerManager.AdRectangleType.RECT:
					return 250;
				case AdGenerationBannerManager.AdRectangleType.TABLET:
					return 90;
				default:
					return AndroidHeight;
			}
		}
	}

	/// <summary>
	/// Returns the margins in the order left, top, right, bottom, each multiplied by scale and
	/// floored. For example, MarginTop 7 at scale 0.5 gives 3, and MarginLeft 10 at scale 1.5 gives
	/// 15. Start passes ImageScale's x scale, or 1 when ImageScale is unset.
	/// </summary>
	public int[] Margin(float scale)
	{
		return new int[]
		{
			Mathf.FloorToInt(MarginLeft * scale),
			Mathf.FloorToInt(MarginTop * scale),
			Mathf.FloorToInt(MarginRight * scale),
			Mathf.FloorToInt(MarginBottom * scale)
		};
	}
}
[Serializable] public class ADGISProperties : ADGProperties
{
	public BackgroundType Background;
	public CloseButtonType CloseButton;

	/// <summary>
	/// インターステシャル背景指定.
	/// </summary>
	public enum BackgroundType
	{
		/// <summary>
		/// Start casts these values to int and hands them to the interstitial wrapper, so the
		/// numbers themselves matter and reordering would change what is sent.
		/// </summary>
		Normal = 0,
		White = 1,
		Black = 2,
		Blue = 3,
		Orange = 4
	}

	/// <summary>
	/// インターステシャルボタン種類指定.
	/// </summary>
	public enum CloseButtonType
	{
		
		//日本語1(×の背景に丸二重丸)
		Japanese1 = 0,

		//英語1(×の背景に丸二重丸)
		English1 = 1
	}
}

[Serializable]
public abstract class ADGProperties
{
	public string IosLocationID;
	public string AndroidLocationID;
	/// <summary>
	/// Zero or a negative value turns the interval check off. Otherwise this is the number of
	/// seconds that must pass after UpdateLastShowTime before CheckInterval passes again.
	/// </summary>
	public int IntervalSeconds;
	public string IosDeviceHash;
	public string AndroidDeviceHash;
	public bool IsEnableTest;

	// 以下各種実行時制御用変数
	private DateTime DisplayLastTime;

	/// <summary>
	/// The manager's ShowADG and ShowRectangle set this to true, and its hide methods clear it.
	/// CheckShow refuses while it is set, so a visible slot is not shown again.
	/// </summary>
	public bool IsVisible { get; set; }

	// インスペクター設定用
	public bool IsShow;

	// 以下出現確率制御用
    public Vector2Int Span;

    /// <summary>
    /// This is the N of "every Nth check passes". Zero, which is the value until SetSpan draws one,
    /// means CheckSpan passes every time.
    /// </summary>
    public int SpanCount { get; private set; }

    /// <summary>
    /// Counts the CheckSpan calls since the last SetSpan. Reaching SpanCount lets a show through
    /// and starts a new cycle.
    /// </summary>
    public int NowSpan { get; private set; }

	public string DeviceHash
	{
		get
		{
			return AndroidDeviceHash;
		}
	}

	public bool CheckShow
	{
		get
		{
			// The && short-circuits, so CheckSpan, which changes state, runs only when the slot is
			// hidden and the interval has passed. A visible slot or a too-early call therefore
			// does not use up a span step.
			return !IsVisible && CheckInterval() && CheckSpan();
		}
	}

	public void UpdateLastShowTime()
	{
		DisplayLastTime = DateTime.Now;
	}

	/// <summary>
	/// インターバルに到達したか確認.
	/// </summary>
	public bool CheckInterval()
	{
		if (IntervalSeconds <= 0)
		{
			return true;
		}

		// The comparison is strict. With IntervalSeconds 30, an elapsed time of exactly 30.0 s
		// fails and 30.5 s passes. Before the first UpdateLastShowTime, DisplayLastTime holds
		// default(DateTime), so the elapsed time is huge and the check passes.
		if (IntervalSeconds < (DateTime.Now - DisplayLastTime).TotalSeconds)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 出現回数制限SPANの設定.
	/// </summary>
	public void SetSpan()
	{
		// A new SpanCount is drawn only when both bounds are positive. Otherwise the previous
		// value stays, which is 0 on the first call and disables the span check.
		if (0 < Span.x && 0 < Span.y)
		{
			if (Span.x == Span.y)
			{
				SpanCount = Span.x;
			}
			else
			{
				// The int overload of Random.Range excludes its upper bound, so Span (2, 5) yields
				// 2, 3 or 4 and never 5.
				SpanCount = UnityEngine.Random.Range(Span.x, Span.y);
			}
		}

		// Resets the counter whether or not a new SpanCount was drawn, so every cycle starts from
		// zero.
		NowSpan = 0;
	}

	/// <summary>
	/// 出現回数制限SPANの確認.
	/// </summary>
	public bool CheckSpan()
	{
		if (0 < SpanCount)
		{
			// The pre-increment counts this call. With SpanCount 3, the first two calls return
			// false and the third returns true, then SetSpan draws a new count and resets NowSpan.
			if (SpanCount <= ++NowSpan)
			{
				SetSpan();
				return true;
			}

			return false;
		}

		return true;
	}
}

public class AdGenerationBannerManager : SingletonMonoBehaviour<AdGenerationBannerManager>
{
	/// <summary>
	/// ShowADG and HideADG only have cases for Top and Bottom, so passing Rectangle to them does
	/// nothing. Rectangle slots go through ShowRectangle and HideRectangle instead.
	/// </summary>
	public enum ADGType
	{
		Top = 1,
		Bottom = 2,
		Rectangle = 3
	}

	public enum AdBannerType
	{
		Normal = 1,
		Large = 2,
	}

	public enum AdRectangleType
	{
		RECT = 3,//300*250
		TABLET = 4,//728*90
		FREE = 5,//縦横任意
	}

	/// <summary>
	/// Start sends these member names to the wrappers as strings via ToString, so renaming a member
	/// changes the string that is sent.
	/// </summary>
	public enum Horizontal
	{
		LEFT = 0,
		CENTER = 1,
		RIGHT = 2,
	}

	public enum Vertical
	{
		TOP = 0,
		CENTER = 1,
		BOTTOM = 2
	}

	public ADGBannerProperties TopBanner;
	public ADGBannerProperties BottomBanner;

	public List<ADGRectangleProperties> RectangleBanner;
	public List<ADGISProperties> InterstitialBanner;

	[Tooltip("入力なしでアタッチされているGameObject")]
	public string ObjectName;  // 通知を受け取るオブジェクトの名前
	/// <summary>
	/// Its localScale.x scales the rectangle margins in Start. When it is null, a scale of 1 is
	/// used.
	/// </summary>
	public Transform ImageScale;

	
	/// <summary>
	/// Baseline density for the ratio in Start: a 480 dpi screen gives scale 480 / 160 = 3.
	/// </summary>
	private const float mdpi = 160f;
	private float scale;		  // 端末解像度とADGLocationIDで使う画像の解像度の比
	/// <summary>
	/// Nothing in this class changes this value from 1; it is read only by ChangeBottomPosition.
	/// </summary>
	private float screenScale = 1f;	  // 画面解像度と端末解像度の比
	private int sizeScale;

	/// <summary>
	/// ADG受信成功イベントデリゲータ.
	/// </summary>
	public System.Action<string> OnADGReceiveAd = delegate(string obj) { return; };

	/// <summary>
	/// ADG受信失敗イベントデリゲータ.
	/// </summary>
	public System.Action<string> OnADGFailedToReceiveAd = delegate(string obj) { return; };

	/// <summary>
	/// ADG受信失敗もしくはインプレション超過イベントデリゲータ.
	/// </summary>
	public System.Action<string> OnADGExceedErrorLimit = delegate(string obj) { return; };

	/// <summary>
	/// ADG追加通信必要イベントデリゲータ.
	/// </summary>
	public System.Action<string> OnADGNeedConnection = delegate(string obj) { return; };

	/// <summary>
	/// Blocks ShowADG, ShowRectangle, ShowInterstitial and HideInterADG. HideADG and HideRectangle
	/// ignore it, so ads already shown can still be hidden.
	/// </summary>
	public bool Disable { get; set; }

	/// <summary>
	/// Each slot is set up in the same order: configure the wrapper, register a test device if
	/// testing is on, SetSpan, then show if IsShow is set. Configuration has to come first because
	/// the show path may call initADG on the wrapper.
	/// </summary>
	void Start()
	{
		if (string.IsNullOrEmpty(ObjectName))
		{
			ObjectName = gameObject.name;
		}

		// This ratio of screen density to the 160 baseline feeds the bottom banner's margin here
		// and ChangeBottomPosition later.
		scale = Screen.dpi / mdpi;

		// The wrapper is always given the FREE type, with an explicit width and height derived
		// from TopBanner.AdType just below.
		ADGUnitySDK.AdType = AdRectangleType.FREE.ToString();

		switch (TopBanner.AdType)
		{
			case AdBannerType.Large:
				ADGUnitySDK.Width = 270;
				ADGUnitySDK.Height = 180;
				break;
			case AdBannerType.Normal:
			default:
				ADGUnitySDK.Width = 270;
				ADGUnitySDK.Height = 90;
				break;
		}

		ADGUnitySDK.AndroidLocationID = TopBanner.AndroidLocationID;
		ADGUnitySDK.Scale = 0.81f;
		ADGUnitySDK.Horizontal = "CENTER";
		ADGUnitySDK.Vertical = "TOP";
		ADGUnitySDK.Margin = new int[4];
		ADGUnitySDK.MessageObjName = ObjectName;
		ADGUnitySDK.IsEnableTest = TopBanner.IsEnableTest;

		if (TopBanner.IsEnableTest)
		{
			ADGUnitySDK.addFANTestDevice(TopBanner.DeviceHash);
		}

		// ShowADG does not consult the span, so an IsShow display at startup is not limited by it.
		// SetSpan only primes the counter for later CheckShow calls.
		TopBanner.SetSpan();

		if (TopBanner.IsShow)
		{
			ShowADG(ADGType.Top);
		}

		ADGBottom.AdType = AdRectangleType.FREE.ToString();

		switch (BottomBanner.AdType)
		{
			case AdBannerType.Large:
				ADGBottom.Width = 270;
				ADGBottom.Height = 180;
				break;
			case AdBannerType.Normal:
			default:
				ADGBottom.Width = 270;
				ADGBottom.Height = 90;
				break;
		}

		ADGBottom.AndroidLocationID = BottomBanner.AndroidLocationID;
		ADGBottom.Scale = 0.81f;
		ADGBottom.Horizontal = "CENTER";
		ADGBottom.Vertical = "TOP";
		// Pushes the banner down with a top margin while Vertical is TOP. The expression evaluates
		// Height * scale / 2 * 0.9 first and subtracts last: for Screen.height 1920, scale 3 and
		// Height 90, that is 121.5, so the margin is 1798.5, which the cast truncates to 1798.
		ADGBottom.Margin = new int[4]
		{
			0,
			(int)(Screen.height - ADGBottom.Height * scale / 2f * 0.9f),
			0,
			0
		};
		ADGBottom.MessageObjName = ObjectName;
		ADGBottom.IsEnableTest = BottomBanner.IsEnableTest;

		if (BottomBanner.IsEnableTest)
		{
			ADGBottom.addFANTestDevice(BottomBanner.DeviceHash);
		}

		BottomBanner.SetSpan();

		if (BottomBanner.IsShow)
		{
			ShowADG(ADGType.Bottom);
		}

		// List entries 0, 1 and 2 each map to a fixed wrapper (ADGRectangle1 to ADGRectangle3).
		// Entries past index 2 are not configured here.
		if (0 < RectangleBanner.Count)
		{
			ADGRectangle1.AdType = AdRectangleType.FREE.ToString();
			ADGRectangle1.Width = RectangleBanner[0].Width;
			ADGRectangle1.Height = RectangleBanner[0].Height;
			ADGRectangle1.Scale = 1f;
			ADGRectangle1.AndroidLocationID = RectangleBanner[0].AndroidLocationID;
			ADGRectangle1.Horizontal = RectangleBanner[0].Horizontal.ToString();
			ADGRectangle1.Vertical = RectangleBanner[0].Vertical.ToString();
			ADGRectangle1.Margin = RectangleBanner[0].Margin(ImageScale == null ? 1f : ImageScale.localScale.x);
			ADGRectangle1.MessageObjName = ObjectName;
			ADGRectangle1.IsEnableTest = RectangleBanner[0].IsEnableTest;

			if (RectangleBanner[0].IsEnableTest)
			{
				ADGRectangle1.addFANTestDevice(RectangleBanner[0].DeviceHash);
			}

			RectangleBanner[0].SetSpan();

			if (RectangleBanner[0].IsShow)
			{
				ShowRectangle(0);
			}
		}

		if (1 < RectangleBanner.Count)
		{
			ADGRectangle2.AdType = AdRectangleType.FREE.ToString();
			ADGRectangle2.Width = RectangleBanner[1].Width;
			ADGRectangle2.Height = RectangleBanner[1].Height;
			ADGRectangle2.Scale = 1f;
			ADGRectangle2.AndroidLocationID = RectangleBanner[1].AndroidLocationID;
			ADGRectangle2.Horizontal = RectangleBanner[1].Horizontal.ToString();
			ADGRectangle2.Vertical = RectangleBanner[1].Vertical.ToString();
			ADGRectangle2.Margin = RectangleBanner[1].Margin(ImageScale == null ? 1f : ImageScale.localScale.x);
			ADGRectangle2.MessageObjName = ObjectName;
			ADGRectangle2.IsEnableTest = RectangleBanner[1].IsEnableTest;

			if (RectangleBanner[1].IsEnableTest)
			{
				ADGRectangle2.addFANTestDevice(RectangleBanner[1].DeviceHash);
			}

			RectangleBanner[1].SetSpan();

			if (RectangleBanner[1].IsShow)
			{
				ShowRectangle(1);
			}
		}

		if (2 < RectangleBanner.Count)
		{
			ADGRectangle3.AdType = AdRectangleType.FREE.ToString();
			ADGRectangle3.Width = RectangleBanner[2].Width;
			ADGRectangle3.Height = RectangleBanner[2].Height;
			ADGRectangle3.Scale = 1f;
			ADGRectangle3.AndroidLocationID = RectangleBanner[2].AndroidLocationID;
			ADGRectangle3.Horizontal = RectangleBanner[2].Horizontal.ToString();
			ADGRectangle3.Vertical = RectangleBanner[2].Vertical.ToString();
			ADGRectangle3.Margin = RectangleBanner[2].Margin(ImageScale == null ? 1f : ImageScale.localScale.x);
			ADGRectangle3.MessageObjName = ObjectName;
			ADGRectangle3.IsEnableTest = RectangleBanner[2].IsEnableTest;

			if (RectangleBanner[2].IsEnableTest)
			{
				ADGRectangle3.addFANTestDevice(RectangleBanner[2].DeviceHash);
			}

			RectangleBanner[2].SetSpan();

			if (RectangleBanner[2].IsShow)
			{
				ShowRectangle(2);
			}
		}

		// Only the first interstitial entry gets a wrapper. Unlike the banners, initInterADG is
		// called here during setup, before any ShowInterstitial.
		if (0 < InterstitialBanner.Count)
		{
			ADGInterstitial1.IOSInterLocationID = InterstitialBanner[0].IosLocationID;
			ADGInterstitial1.AndroidInterLocationID = InterstitialBanner[0].AndroidLocationID;
			ADGInterstitial1.BackgroundType = (int)InterstitialBanner[0].Background;
			ADGInterstitial1.CloseButtonType = (int)InterstitialBanner[0].CloseButton;
			ADGInterstitial1.IsPercentage = false;
			ADGInterstitial1.IsPreventAccidentClick = false;
			ADGInterstitial1.MessageObjName = ObjectName;
			ADGInterstitial1.IsEnableTest = InterstitialBanner[0].IsEnableTest;
			ADGInterstitial1.initInterADG();

			InterstitialBanner[0].SetSpan();

			if (InterstitialBanner[0].IsShow)
			{
				ShowInterstitial(0);
			}
		}
	}

	/// <summary>
	/// アドの位置をずらす。
	/// </summary>
	/// <param name="up">Up.</param>
	public void ChangeBottomPosition(int up)
	{

		// X is assigned inside the argument list, so the wrapper keeps the centred value. With
		// Screen.width 1080, scale 3, screenScale 1 and Width 270, X = (3240 - 270) / 2 = 1485.
		// The y value subtracts the banner height and up.
		ADGBottom.changeLocationADG(
				ADGBottom.X = (Screen.width * screenScale * scale - ADGBottom.Width) / 2, 
				Screen.height * screenScale * scale - ADGBottom.Height - up
			);
	}

	/// <summary>
	/// 終了
	/// </summary>
	public void FinishADG()
	{
		ADGUnitySDK.finishADG();
		ADGBottom.finishADG();
		ADGRectangle1.finishADG();
		ADGRectangle2.finishADG();
		ADGRectangle3.finishADG();
	}

	/// <summary>
	/// ADG表示
	/// </summary>
	public void ShowADG(ADGType type)
	{
		if (!Disable)
		{
			switch (type)
			{
				case ADGType.Top:
					// Only the interval is checked here. Visibility and span gating happen in
					// CheckShow, which callers such as AdManager test before calling this.
					if (TopBanner.CheckInterval())
					{
						// A wrapper that cannot be called yet is initialised instead of shown.
						// IsVisible and the last show time are updated in both cases.
						if (!ADGUnitySDK.canCallADG())
						{
							ADGUnitySDK.initADG();
						}
						else
						{
							ADGUnitySDK.showADG();
						}

						TopBanner.IsVisible = true;
						TopBanner.UpdateLastShowTime();
					}
					break;
				case ADGType.Bottom:
					if (BottomBanner.CheckInterval())
					{
						if (!ADGBottom.canCallADG())
						{
							ADGBottom.initADG();
						}
						else
						{
							ADGBottom.showADG();
						}

						BottomBanner.IsVisible = true;
						BottomBanner.UpdateLastShowTime();
					}
					break;
			}
		}
	}

	/// <summary>
	/// ADG非表示
	/// </summary>
	public void HideADG(ADGType type)
	{
		switch (type)
		{
			case ADGType.Top:
				if (ADGUnitySDK.canCallADG())
				{
					ADGUnitySDK.hideADG();
				}

				// Cleared even when the wrapper could not be called, so a later CheckShow is not
				// blocked by a stale flag.
				TopBanner.IsVisible = false;

				break;
			case ADGType.Bottom:
				if (ADGBottom.canCallADG())
				{
					ADGBottom.hideADG();
				}

				BottomBanner.IsVisible = false;

				break;
		}
	}

	/// <summary>
	/// カスタムサイズADG表示.
	/// </summary>
	public void ShowRectangle()
	{
		ShowRectangle(0);
	}

	/// <summary>
	/// カスタムサイズADG表示.
	/// </summary>
	/// <param name="index">カスタムサイズADGインデックス</param>
	public void ShowRectangle(int index)
	{
		// Out-of-range indexes past Count are ignored. The Disable and interval checks match
		// ShowADG, and span and visibility are again left to the caller.
		if (!Disable && index < RectangleBanner.Count && RectangleBanner[index].CheckInterval())
		{
			switch (index)
			{
				case 0:
					if (!ADGRectangle1.canCallADG())
					{
						ADGRectangle1.initADG();
					}
					else
					{
						ADGRectangle1.showADG();
					}
					break;
				case 1:
					if (!ADGRectangle2.canCallADG())
					{
						ADGRectangle2.initADG();
					}
					else
					{
						ADGRectangle2.showADG();
					}
					break;
				case 2:
					if (!ADGRectangle3.canCallADG())
					{
						ADGRectangle3.initADG();
					}
					else
					{
						ADGRectangle3.showADG();
					}
					break;
			}

			RectangleBanner[index].IsVisible = true;
			RectangleBanner[index].UpdateLastShowTime();
		}
	}

	/// <summary>
	/// カスタムサイズADG非表示.
	/// </summary>
	public void HideRectangle()
	{
		HideRectangle(0);
	}

	/// <summary>
	/// カスタムサイズADG非表示.
	/// </summary>
	public void HideRectangle(int index)
	{
		if (index < RectangleBanner.Count)
		{
			switch (index)
			{
				case 0:
					if (ADGRectangle1.canCallADG())
					{
						ADGRectangle1.hideADG();
					}
					break;
				case 1:
					if (ADGRectangle2.canCallADG())
					{
						ADGRectangle2.hideADG();
					}
					break;
				case 2:
					if (ADGRectangle3.canCallADG())
					{
						ADGRectangle3.hideADG();
					}
					break;
			}

			RectangleBanner[index].IsVisible = false;
		}
	}

	/// <summary>
    /// インタースティシャルADG・Video表示.
    /// </summary>
    public void ShowInterstitial(int index)
	{
		// Only the last show time is updated here; IsVisible is not set by this method.
		if (!Disable && index < InterstitialBanner.Count && InterstitialBanner[index].CheckInterval())
		{
			switch (index)
			{
				case 0:
					if (!ADGInterstitial1.canCallADG())
					{
						ADGInterstitial1.initInterADG();
					}
					else
					{
						ADGInterstitial1.showInterADG();
					}
					break;
			}

			InterstitialBanner[index].UpdateLastShowTime();
		}
    }

    /// <summary>
    /// インタースティシャルADG非表示.
    /// </summary>
    public void HideInterADG(int index)
	{
		if (!Disable)
		{
			switch (index)
			{
				case 0:
					ADGInterstitial1.dismissInterADG();
					break;
			}
		}
    }

    public void ADGReceiveAd(string msg)
    {
        // The delegate fields start as no-op lambdas, so these forwarders need no null check when
        // nothing has subscribed.
        OnADGReceiveAd(msg);
    }

    public void ADGFailedToReceiveAd(string msg)
    {
        OnADGFailedToReceiveAd(msg);
    }

	public void ADGExceedErrorLimit(string msg)
    {
        OnADGExceedErrorLimit(msg);
    }

    public void ADGNeedConnection(string msg)
    {
        OnADGNeedConnection(msg);
    }

    protected override void OnDestroy()
    {
        // Only the live singleton instance shuts the wrappers down, so destroying a duplicate
        // manager leaves the running ads alone.
        if (Instance == this)
        {
            FinishADG();
        }

        base.OnDestroy();
    }
}
