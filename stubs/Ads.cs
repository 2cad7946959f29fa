// Stand-ins for the two ad SDKs, Ad Generation (ADGUnitySDK, ADGBottom, ADGRectangle1..3, ADGInterstitial1) and
// Adfurikun (AdfurikunMovieRewardUtility): no ads are fetched; each view keeps its shown/hidden state and prints a
// line for what it shows or hides, and the reward movie is ready once initialized and plays at once.
using System;
using UnityEngine;

/// <summary> One Ad Generation view; each closed type (ADGBottom, ...) has its own settings and state. </summary>
public class ADGView<TSelf>
{
    public static string AdType;
    public static int Width;
    public static int Height;
    public static string AndroidLocationID;
    public static float Scale;
    public static string Horizontal;
    public static string Vertical;
    public static int[] Margin;
    public static string MessageObjName;
    public static bool IsEnableTest;
    public static float X;

    public static bool IsShown { get; private set; }
    private static bool created;

    internal static void Reset() { created = IsShown = false; }

    public static void addFANTestDevice(string deviceHash) { }

    public static bool canCallADG() { return created; }

    public static void initADG()
    {
        created = true;
        showADG();
    }

    public static void showADG()
    {
        IsShown = true;
        Engine.Write("[ad] " + typeof(TSelf).Name + " shown");
    }

    public static void hideADG()
    {
        IsShown = false;
        Engine.Write("[ad] " + typeof(TSelf).Name + " hidden");
    }

    public static void finishADG()
    {
        created = IsShown = false;
    }

    public static void changeLocationADG(float x, float y) { }
}

public class ADGUnitySDK : ADGView<ADGUnitySDK> { }

public class ADGBottom : ADGView<ADGBottom> { }

public class ADGRectangle1 : ADGView<ADGRectangle1> { }

public class ADGRectangle2 : ADGView<ADGRectangle2> { }

public class ADGRectangle3 : ADGView<ADGRectangle3> { }

public static class ADGInterstitial1
{
    public static string IOSInterLocationID;
    public static string AndroidInterLocationID;
    public static int BackgroundType;
    public static int CloseButtonType;
    public static bool IsPercentage;
    public static bool IsPreventAccidentClick;
    public static string MessageObjName;
    public static bool IsEnableTest;

    private static bool loaded;

    internal static void Reset() { loaded = false; }

    public static void initInterADG() { loaded = true; }

    public static bool canCallADG() { return loaded; }

    public static void showInterADG() { Engine.Write("[ad] ADGInterstitial1 shown"); }

    public static void dismissInterADG() { Engine.Write("[ad] ADGInterstitial1 dismissed"); }
}

public class AdfurikunMovieRewardUtility
{
    public enum ADF_MovieStatus { ADF_NOTPLAY, ADF_PREPARE, ADF_START, ADF_FINISH, ADF_ERROR }

    private const string AppId = "stand-in";
    private static AdfurikunMovieRewardUtility current;
    private bool prepared = true;

    public Action<string> onPrepareSuccess;
    public Action<string, string> onStartPlaying;
    public Action<string, string> onFinishPlaying;
    public Action<string, string> onFailedPlaying;
    public Action<string, string> onCloseAd;

    /// <summary> The SDK's object, initialized (movie ready) when it is first used. </summary>
    public static AdfurikunMovieRewardUtility instance
    {
        get { return current ?? (current = new AdfurikunMovieRewardUtility()); }
    }

    internal static void Reset() { current = null; }

    /// <summary> Loads the next movie; the SDK reports that later, so no callback is made from here. </summary>
    public void initializeMovieReward()
    {
        prepared = true;
    }

    public bool isPreparedMovieReward() { return prepared; }

    public void playMovieReward()
    {
        if (!prepared) return;
        prepared = false;
        Engine.Write("[ad] reward movie played");
        onStartPlaying?.Invoke(AppId, "stand-in");
        onFinishPlaying?.Invoke(AppId, "stand-in");
        onCloseAd?.Invoke(AppId, "stand-in");
    }
}
