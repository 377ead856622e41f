/*
 * Defines the item-type strings for in-app items and for subscriptions.
 */
namespace system.billing.util
{
	using System;
	using java;
	using bririlin.unity.system;
	using bririlin.unity.util;
	using system.billing.ui;
	using UnityEngine.Purchasing;
	public class IabHelper
	{
		public const String ITEM_TYPE_INAPP = "inapp";
		public const String ITEM_TYPE_SUBS = "subs";
	}
}
