/*
 * Holds one customer activity entry and derives localized display text for its time and its
 * action.
 */
using Melvador.Resources.Strings;
using System;


namespace Melvador.Models
{
	public class Activitys
	{
		public string CustomerName { get; set; }
		public string Action { get; set; }
		public string Initial { get; set; }
		public DateTime? EventDate { get; set; }

		/// <summary>
		/// Compares against the local clock. For example, 90 minutes gives TotalHours 1.5 and the
		/// HoursAgo text with 1. 30 hours is under 2 days, so it shows Yesterday. An EventDate in
		/// the future gives a negative span and reads as Now.
		/// </summary>
		public string TimeAgo
		{
			get
			{
				if (EventDate is null)
					return "";

				var now = DateTime.Now;
				var diff = now - EventDate.Value;

				if (diff.TotalSeconds < 60)
					return AppResources.Get("Now");

				if (diff.TotalMinutes < 60)
					return string.Format(AppResources.Get("MinutesAgo"), (int)diff.TotalMinutes);

				if (diff.TotalHours < 24)
					return string.Format(AppResources.Get("HoursAgo"), (int)diff.TotalHours);

				if (diff.TotalDays < 2)
					return AppResources.Get("Yesterday");

				return EventDate.Value.ToString("yyyy-MM-dd");
			}
		}

		/// <summary>
		/// Only the two exact English phrases are localized; any other action, including null, is
		/// returned unchanged.
		/// </summary>
		public string ActionStr
		{
			get
			{
				return Action == "signed new contract" ? AppResources.Get("signedContract")
					: Action == "paid invoice" ? AppResources.Get("paidInvoice")
					: Action;
			}
		}
	}

}
