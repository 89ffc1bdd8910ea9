/*
 * Shows report HTML in a web view source. Its back command rebuilds the list page named by
 * ReturnPage with a new view model and loads it into the MainPage held in the application
 * resources.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Views.Transactions;
using Melvador.Views.Main;
using Melvador.Views.Invoices;
using Melvador.Views.Contracts;
using Melvador.Views.Reports;

namespace Melvador.ViewModels;

public partial class PreviewVM : ObservableObject
{
    [ObservableProperty]    private HtmlWebViewSource htmlSource;

    /// <summary>
    /// Set by the caller after construction. For example, InvoicesVM sets it to "Invoice".
    /// </summary>
    public string ReturnPage;

    public PreviewVM(string reportHTML)
    {
        HtmlSource = new HtmlWebViewSource { Html = reportHTML };
    }

    [RelayCommand]
    private async Task GoToBack()
        => OpenReturnPage();

    private void OpenReturnPage()
    {
        // Only "Transaction", "Invoice" and "Contract" are matched. Any other value, including
        // null, leaves the current page showing.
        if (ReturnPage == "Transaction")
        {
            var page = new TransactionsPage(new TransactionsVM());
            if (Application.Current.Resources.TryGetValue("MainPageRef", out var obj) && obj is MainPage main)
            {
                main.LoadPage(page);
                return;
            }
        }
        if (ReturnPage == "Invoice")
        {
            var page = new InvoicesPage(new InvoicesVM());
            if (Application.Current.Resources.TryGetValue("MainPageRef", out var obj) && obj is MainPage main)
            {
                main.LoadPage(page);
                return;
            }
        }
        if (ReturnPage == "Contract")
        {
            var page = new ContractsPage(new ContractsVM());
            if (Application.Current.Resources.TryGetValue("MainPageRef", out var obj) && obj is MainPage main)
            {
                main.LoadPage(page);
            }
        }
    }
}
