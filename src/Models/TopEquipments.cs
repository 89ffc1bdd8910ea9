/*
 * Pairs a name with a RentCount number; it has no table mapping.
 */
namespace Melvador.Models
{
	public class TopEquipments
	{
		public int RentCount { get; set; }
		public string Name { get; set; }
	}
}
