/*
 * Maps the Customers table. Each customer belongs to one branch through Branch_ID and carries
 * contact details and an active flag.
 */
using SQLite;

namespace Melvador.Models
{

	[Table("Customers")]
	public class Customer
	{
		[PrimaryKey] public string ID { get; set; }
		public string Branch_ID { get; set; }
		public string FullName { get; set; }
		public string Phone { get; set; }
		public string Email { get; set; }
		public string NationalId { get; set; }
		public string Address { get; set; }
		public string Notes { get; set; }
		public bool IsActive { get; set; }
	}
}
