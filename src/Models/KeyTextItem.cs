/*
 * A key and display text pair; both start as empty strings, not null.
 */
namespace Melvador.Models
{
	public class KeyTextItem
	{
		public string Key { get; set; } = string.Empty;
		public string Text { get; set; } = string.Empty;
	}
}
