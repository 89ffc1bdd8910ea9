/*
 * Maps the Transactions table. Each row belongs to one contract and stores an amount, method,
 * date, reference and the User_ID that recorded it.
 */
using SQLite;

namespace Melvador.Models
{

	[Table("Transactions")]
	public class Transaction
	{
		[PrimaryKey]
		public string ID { get; set; }
		public string Contract_ID { get; set; }
		public string TxnNo { get; set; }
		public string Type { get; set; }
		public double Amount { get; set; }
		public string Method { get; set; }
		public DateTime TxnDate { get; set; }
		public string Notes { get; set; }
		public string Reference { get; set; }
		public string User_ID { get; set; }
	}
}
