// Stand-in for Unity Ads (UnityEngine.Advertisements): an ad service that "shows" an ad at once and
// answers with Finished, or with what a test set in resultForTests.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public bool pause;
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		// Only a test sets this.
		public static ShowResult resultForTests = ShowResult.Finished;

		public static bool allowPrecache;

		public static bool isSupported { get { return true; } }

		public static bool isInitialized { get; private set; }

		public static void Initialize(string appId, bool testMode = false)
		{
			isInitialized = true;
		}

		public static void Show(string zoneId = null, ShowOptions options = null)
		{
			if (options != null && options.resultCallback != null)
				options.resultCallback(isInitialized ? resultForTests : ShowResult.Failed);
		}
	}
}
