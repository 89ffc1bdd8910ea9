/*
 * Maps the Branchs table, with one row per branch keyed by a string ID.
 */
using SQLite;

namespace Melvador.Models
{

	[Table("Branchs")]
	public class Branch
	{
		[PrimaryKey]
		public string ID { get; set; }
		public string Name { get; set; }
		public string Address { get; set; }
		public string Phone { get; set; }
		public bool IsActive { get; set; }
	}
}
