/*
 * Renders an InvoiceList as HTML text, returned through a task.
 */
namespace Melvador.Reports
{
    public interface IInvoiceReport
    {
        Task<string> GenerateHtml(InvoiceList invoicelist);
    }
}
