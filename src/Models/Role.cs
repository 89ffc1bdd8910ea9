/*
 * Maps the Roles table: a role ID, its name and an Auth string.
 */
using SQLite;

namespace Melvador.Models
{

	[Table("Roles")]
	public class Role
	{
		[PrimaryKey] public string ID { get; set; }
		public string Name { get; set; }
		public string Auth { get; set; }
	}
}
