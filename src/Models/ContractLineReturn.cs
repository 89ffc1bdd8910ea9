/*
 * Maps the ContractLineReturns table. Each row records a return against one contract line, with
 * quantity, charge, notes and the entering user.
 */
using SQLite;

namespace Melvador.Models
{

	[Table("ContractLineReturns")]
	public class ContractLineReturn
	{
		[PrimaryKey] public string ID { get; set; }
		public string ContractLine_ID { get; set; }
		public DateTime ReturnDate { get; set; }
		public double Qty { get; set; }
		public string TypeReturned { get; set; }
		public double ChargeAmount { get; set; }
		public string Notes { get; set; }
		public string User_ID { get; set; }
	}
}
