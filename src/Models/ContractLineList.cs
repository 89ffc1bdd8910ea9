/*
 * A contract line shape with extra display fields such as EquipmentName, Qty and Refund; it
 * carries no table mapping.
 */
using Melvador.Resources.Strings;

namespace Melvador.Models
{
	public class ContractLineList
	{
		public string ID { get; set; }
		public string Contract_ID { get; set; }
		public string Equipment_ID { get; set; }
		public string PricingUnit { get; set; }
		public double UnitPrice { get; set; }
		public double Quantity { get; set; }
		public double Qty { get; set; }
		public int Duration { get; set; }
		public double Refund { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime ExpectedReturnDate { get; set; }
		public string Status { get; set; }
		public string Notes { get; set; }
		public string EquipmentName { get; set; }
		/// <summary>
		/// Maps the four stored unit names Hour, Day, Week and Month to localized text through
		/// AppResources. Any other value, including null, is shown unchanged, so a new unit name
		/// prints raw until it is added here.
		/// </summary>
		public string PricingUnitText => PricingUnit == "Hour" ? AppResources.Get("Hour")
		: PricingUnit == "Day" ? AppResources.Get("Day")
		: PricingUnit == "Week" ? AppResources.Get("Week")
		: PricingUnit == "Month" ? AppResources.Get("Month")
		: PricingUnit;
	}
}
