/*
 * Maps the Invoices table. Each invoice belongs to one contract and stores its line, paid and due
 * totals as plain values rather than computing them.
 */
using SQLite;

namespace Melvador.Models
{

	[Table("Invoices")]
	public class Invoice
	{
		[PrimaryKey]
		public string ID { get; set; }
		public string Contract_ID { get; set; }
		public string InvoiceNo { get; set; }
		public string Type { get; set; }
		public DateTime CreatedAt { get; set; }
		public double TotalLines { get; set; }
		public double TotalPaid { get; set; }
		public double TotalDue { get; set; }
		public string Notes { get; set; }
		public string User_ID { get; set; }
	}
}
