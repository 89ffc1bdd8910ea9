/*
 * Renders a TransactionList as HTML text, synchronously, with no task.
 */
namespace Melvador.Reports
{
    public interface ITransactionReport
    {
        string GenerateHtml(TransactionList txn);
    }
}
