using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded ad: mode 1 grants a random buff, mode 2 a revive. The game pauses while the ad shows
/// and PlayerInfo resumes it with the result.
/// </summary>
[System.Serializable]
public class AdController : MonoBehaviour
{
	public string placement = "rewardedVideo";
	private int mode;
	private PlayerInfo playerInfo;

	public virtual void  Start()
	{
		playerInfo = (PlayerInfo)GameObject.FindWithTag("Player").GetComponent(typeof(PlayerInfo));
	}

	public virtual void  ShowAd( int adMode )
	{
		mode = adMode;
		playerInfo.RewardReady();
		Advertisement.Show(placement, new ShowOptions { resultCallback = HandleResult });
	}

	// Skipped and failed ads both give nothing.
	public virtual void  HandleResult( ShowResult result )
	{
		if (result == ShowResult.Finished) StartCoroutine(playerInfo.RewardSuccess(mode));
		else playerInfo.RewardFail();
	}
}
