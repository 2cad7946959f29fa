/*
 * Relays rewarded-movie SDK events to game code on Unity's update loop. Start builds a table from
 * every movie status to a delegate and points the SDK's callbacks at SetCallBackState, which
 * queues each status under a lock. Update later drains that queue and runs whatever handlers
 * callers attached through SetDelegate. Start must run before SetDelegate or RemoveDelegate, since
 * the table is created there.
 */
using System;
using System.Collections.Generic;

using Util;

public class AdfurikunManager : SingletonMonoBehaviour<AdfurikunManager>
{
	/// <summary>
	/// Pending statuses awaiting dispatch, shared by SDK callbacks and Update, so every access
	/// locks on this list.
	/// </summary>
	private readonly List<AdfurikunMovieRewardUtility.ADF_MovieStatus> callBackState
	  = new List<AdfurikunMovieRewardUtility.ADF_MovieStatus>();

	public Dictionary<AdfurikunMovieRewardUtility.ADF_MovieStatus, Action> MovieRewardDelegateDict { get; private set; }

    // Use this for initialization
    void Start()
    {
		MovieRewardDelegateDict = new Dictionary<AdfurikunMovieRewardUtility.ADF_MovieStatus, Action>();

		// Every enum value gets a key holding null, so the lookups in Update, SetDelegate and
		// RemoveDelegate always find the key, and += on null simply stores the first handler.
		foreach (AdfurikunMovieRewardUtility.ADF_MovieStatus status in Enum.GetValues(typeof(AdfurikunMovieRewardUtility.ADF_MovieStatus)))
		{
			MovieRewardDelegateDict.Add(status, null);
		}

		// 未準備状態で広告の受け取りを可能とする
		MovieRewardDelegateDict[AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_NOTPLAY] += AdfurikunMovieRewardUtility.instance.initializeMovieReward;

		// 各種コールバック設定
		AdfurikunMovieRewardUtility.instance.onPrepareSuccess
		  = (appId) => { SetCallBackState(AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_PREPARE); };
		AdfurikunMovieRewardUtility.instance.onStartPlaying
		  = (appId, adNetworkKey) => { SetCallBackState(AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_START); };
		AdfurikunMovieRewardUtility.instance.onFinishPlaying
		  = (appId, adNetworkKey) => { SetCallBackState(AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_FINISH); };
		AdfurikunMovieRewardUtility.instance.onFailedPlaying
		  = (appId, adNetworkKey) => { SetCallBackState(AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_ERROR); };
		// Closing an ad queues ADF_NOTPLAY, whose initializeMovieReward handler added above
		// readies the next movie.
		AdfurikunMovieRewardUtility.instance.onCloseAd
		  = (appId, adNetworkKey) => { SetCallBackState(AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_NOTPLAY); };
	}

	void SetCallBackState(AdfurikunMovieRewardUtility.ADF_MovieStatus state)
	{
		lock (callBackState)
		{
			// A status raised twice before the next Update is delivered only once, in order of
			// first arrival.
			if (!callBackState.Contains(state))
			{
				callBackState.Add(state);
			}
		}
	}

    void Update ()
	{
		lock (callBackState)
		{
			if (0 < callBackState.Count)
			{
				foreach (AdfurikunMovieRewardUtility.ADF_MovieStatus state in callBackState)
				{
					var func = MovieRewardDelegateDict[state];
					// Statuses with no handlers are skipped but still cleared below.
					if (null == func) continue;

					// Handlers run while the lock is held, so SDK callbacks arriving meanwhile
					// wait until dispatch ends.
					func();
				}

				callBackState.Clear();
			}
		}
    }

	public void SetDelegate(AdfurikunMovieRewardUtility.ADF_MovieStatus ADFMovieStatus, Action action)
	{
		MovieRewardDelegateDict[ADFMovieStatus] += action;
	}

	public void RemoveDelegate(AdfurikunMovieRewardUtility.ADF_MovieStatus ADFMovieStatus, Action action)
	{
		MovieRewardDelegateDict[ADFMovieStatus] -= action;
	}

	public void ShowMovie()
	{
		// Playback is requested only when the SDK reports a prepared movie; otherwise nothing
		// happens.
		if (AdfurikunMovieRewardUtility.instance.isPreparedMovieReward())
		{
			AdfurikunMovieRewardUtility.instance.playMovieReward();
		}
	}

	/// <summary>
	/// Each of these queues the same status as its matching lambda in Start; appId and adNetworkKey
	/// are ignored.
	/// </summary>
	void ADFMovieRewardPrepareSuccess(string appId)
	{
		SetCallBackState(AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_PREPARE);
	}

	void ADFMovieRewardStart(string appId, string adNetworkKey)
	{
		SetCallBackState(AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_START);
	}

	void ADFMovieRewardFinish(string appId, string adNetworkKey)
	{
		SetCallBackState(AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_FINISH);
	}

	void ADFMovieRewardError(string appId, string adNetworkKey)
	{
		SetCallBackState(AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_ERROR);
	}

	void ADFMovieRewardClose(string appId, string adNetworkKey)
	{
		SetCallBackState(AdfurikunMovieRewardUtility.ADF_MovieStatus.ADF_NOTPLAY);
	}
}
