/*
 * Joins path parts with "/" into one page name and forwards it, with a property id, to the library
 * tracker. TrackPageView supplies the fixed PROPERTY_ID.
 */
using UnityEngine;
using bririlin.unity.analytics;

using cfg;

namespace analytics
{
	public class AnalyticsTracker
	{
		const string PROPERTY_ID = "UA-XXXXXXXX-X" ;

		public static void TrackPageView( bool packageName, params string[] p )
		{
			TrackPageViewId(packageName,PROPERTY_ID,p);
		}
		
		public static void TrackPageViewId( bool packageName, string id, params string[] p )
		{
			string pageName = string.Empty ;
			// For ("shop","buy") the name becomes "shop/buy"; with no parts it stays empty.
			for( int i = 0 ; i < p.Length ; i++ ) {
				if( i != 0 ) {
					pageName += "/" ;
				}
				pageName += p[i] ;
			}
			bririlin.unity.analytics.AnalyticsTracker.TrackPageView( packageName, id, pageName ) ;
		}

		public static void DispatchPageView()
		{

		}
	}
}
