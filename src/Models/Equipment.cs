/*
 * Maps the Equipments table with four per-period prices and a stock quantity. It also defines the
 * return-condition enum and a value and text pair for listing it.
 */
using SQLite;

namespace Melvador.Models
{

	[Table("Equipments")]
	public class Equipment
	{
		[PrimaryKey]
		public string ID { get; set; }
		public string Branch_ID { get; set; }
		public string Code { get; set; }
		public string Name { get; set; }
		public string Category { get; set; }
		public string Size { get; set; }
		public double PricePerHour { get; set; }
		public double PricePerDay { get; set; }
		public double PricePerWeek { get; set; }
		public double PricePerMonth { get; set; }
		public double Quantity { get; set; }
		public string Status { get; set; }
		public double RefundDefault { get; set; }
		/// <summary>
		/// The image bytes are kept in the row itself, stored as a blob column by SQLite.
		/// </summary>
		public byte[] ImageData { get; set; }
		public bool IsActive { get; set; }
		public string Notes { get; set; }
	}
	/// <summary>
	/// How a rented item came back; its name is stored as a return's TypeReturned.
	/// </summary>
	public enum EquipmentReturnType
	{
		Normal,
		Damaged,
		Lost
	}
	/// <summary>
	/// Pairs an EquipmentReturnType with its display text, so a picker can show the text while
	/// keeping the enum value.
	/// </summary>
	public class EquipmentReturnTypeItem
	{
		public EquipmentReturnType Value { get; set; }
		public string Text { get; set; }
	}
}
