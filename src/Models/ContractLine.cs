/*
 * Maps the ContractLines table. Each row ties one equipment item to its contract by string IDs and
 * stores a pricing unit, unit price, quantity, duration and dates.
 */
using SQLite;

namespace Melvador.Models
{

	[Table("ContractLines")]
	public class ContractLine
	{
		[PrimaryKey] public string ID { get; set; }
		public string Contract_ID { get; set; }
		public string Equipment_ID { get; set; }
		public string PricingUnit { get; set; }
		public double UnitPrice { get; set; }
		public double Quantity { get; set; }
		public int Duration { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime ExpectedReturnDate { get; set; }
		public string Status { get; set; }
		public string Notes { get; set; }
	}
}
