// Stand-in for the rewarded-ad SDK (UnityEngine.Advertisements); it is not that SDK. It shows no ad
// and reports the result it is set to: finished, unless a test sets another.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// Host-side: the result the next Show reports.
		public static ShowResult result = ShowResult.Finished;

		public static void Show(string placementId, ShowOptions showOptions)
		{
			if (showOptions != null && showOptions.resultCallback != null) showOptions.resultCallback(result);
		}
	}
}
