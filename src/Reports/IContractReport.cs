/*
 * Renders a ContractList as HTML text, returned through a task.
 */
namespace Melvador.Reports
{
    public interface IContractReport
    {
        Task<string> GenerateHtml(ContractList contract);
    }
}
