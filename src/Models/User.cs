/*
 * Maps the Users table. Each user links to a role through Role_id and holds a login username and a
 * password string.
 */
using SQLite;

namespace Melvador.Models
{

	[Table("Users")]
	public class User
	{
		[PrimaryKey]
		public string ID { get; set; }
		public string Name { get; set; }
		public string Role_id { get; set; }
		public string Username { get; set; }
		public string Password { get; set; }
	}
}
