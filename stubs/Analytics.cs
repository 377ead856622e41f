// Stand-in for the analytics service behind bririlin.unity.analytics.AnalyticsTracker (page-view
// tracking sent to a web analytics property). Nothing is sent: each page view is kept in Tracked.
using System.Collections.Generic;

namespace bririlin.unity.analytics
{
	public static class AnalyticsTracker
	{
		/// <summary>Page views tracked so far, as "id page".</summary>
		public static readonly List<string> Tracked = new List<string>();

		/// <param name="packageName">true to prefix the page with the app's package name.</param>
		public static void TrackPageView(bool packageName, string id, string pageName)
		{
			Tracked.Add(id + " " + pageName);
		}
	}
}
