// Stand-in for the platform billing store (Google Play / App Store): every purchase answers unpaid,
// except one that a test itself marked paid with SetPaid.
using System;
using System.Collections.Generic;

namespace Billing
{
	public static class PlatformStore
	{
		private static readonly List<string> paid = new List<string>();

		/// <summary>
		/// For tests only: the product is paid for, a consumable for its next purchase only.
		/// </summary>
		public static void SetPaid(string productId)
		{
			paid.Add(productId);
		}

		/// <summary>
		/// Answers at once through finished(productId, paid). A paid consumable is used up; a paid
		/// non-consumable stays owned.
		/// </summary>
		public static void Purchase(string productId, bool consumable, Action<string, bool> finished)
		{
			bool isPaid = consumable ? paid.Remove(productId) : paid.Contains(productId);
			finished(productId, isPaid);
		}
	}
}
