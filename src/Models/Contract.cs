/*
 * Maps the Contracts table. Each contract row points to a branch, a customer and a user through
 * string ID columns, and stores its total as a double.
 */
using SQLite;

namespace Melvador.Models
{

	[Table("Contracts")]
	public class Contract
	{
		[PrimaryKey]
		public string ID { get; set; }
		public string Branch_ID { get; set; }
		public string Customer_ID { get; set; }
		public string ContractNo { get; set; }
		public string Status { get; set; }
		public double TotalAmount { get; set; }
		public string Notes { get; set; }
		public DateTime CreatedAt { get; set; }
		public string User_ID { get; set; }
	}
}
