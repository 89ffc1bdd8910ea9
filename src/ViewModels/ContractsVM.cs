/*
 * Backs a contracts list screen. It fetches contracts from ContractService into a private master
 * list, then copies the entries matching the search text into the bound Contracts collection and
 * updates ContractsCount. Each row's actions go through a localized action sheet that dispatches
 * to payment, equipment return, invoice, edit or delete handlers, and edit and delete first check
 * AppState permissions. Navigation builds a new view model and page and hands the page to the
 * MainPage stored under the MainPageRef application resource; if that resource is missing or is
 * not a MainPage, nothing opens.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Models;
using Melvador.Reports;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.State;
using Melvador.Views.Contracts;
using Melvador.Views.Invoices;
using Melvador.Views.Main;
using Melvador.Views.Reports;
using Melvador.Views.Transactions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Melvador.ViewModels;

public partial class ContractsVM : ObservableObject
{
    private readonly ContractService _contractService;
    private readonly AppState _appState;

    [ObservableProperty]
    private int contractsCount;

    [ObservableProperty]
    private string searchText;

    public string CustomerName { get; set; }

    public ObservableCollection<ContractList> Contracts { get; } = new();
    /// <summary>
    /// Holds the unfiltered results of the last load. Contracts is always rebuilt from this list by
    /// ApplyFilter, so any change to the rows must be made here first, as DeleteContract does.
    /// </summary>
    private readonly List<ContractList> _allContracts = new();

    public ContractsVM()
    {
        // Services are resolved from the running MAUI app's container instead of being injected,
        // so this view model can only be built once the application handler exists.
        var service = Application.Current.Handler.MauiContext.Services;
        _contractService = service.GetRequiredService<ContractService>();
        _appState = service.GetRequiredService<AppState>();

    }

    /// <summary>
    /// Each change to the search text re-filters the list already in memory; it does not query the
    /// service again.
    /// </summary>
    partial void OnSearchTextChanged(string value)
    {
        ApplyFilter();
    }

    [RelayCommand]
    public async Task LoadContracts()
    {
        // Both lists are cleared before the await, so the screen is empty while the search runs.
        // The current text goes to the service, and ApplyFilter then filters the results again
        // locally.
        _allContracts.Clear();
        Contracts.Clear();
        var data = await _contractService.SearchAsync(searchText);
        _allContracts.AddRange(data);
        ApplyFilter();
    }

    [RelayCommand]
    private async Task AddContract()
    {
        OpenContractDetail();
    }

    private async Task EditContract(ContractList contract)
    {
        if (contract == null)
            return;

        // Without the EditContracts permission the choice is ignored and no message is shown.
        if (!_appState.HasPermission("EditContracts"))
            return;

        OpenContractDetail(contract.ID);
    }
    private async Task PaymentContract(ContractList contract)
    {
        if (contract == null)
            return;

        OpenTransactionsDetail(contract.ID);
    }

    private async Task ReturnEquipments(ContractList contract)
    {
        if (contract == null)
            return;

        OpenContractLineReturnPage(contract.ID);
    }

    private async Task CreateInvoice(ContractList contract)
    {
        if (contract == null)
            return;

        OpenInvoiceDetail(contract.ID);
    }

    private async Task DeleteContract(ContractList contract)
    {
        if (contract == null)
            return;
        // As with editing, a missing DeleteContracts permission returns without telling the user.
        if (!_appState.HasPermission("DeleteContracts"))
            return;
        // The prompt puts the contract number into the localized DeleteContractConfirm format.
        // Choosing Cancel returns before anything is deleted.
        if (!await Shell.Current.DisplayAlert(
                AppResources.Get("Confirm"),
                string.Format(
                    AppResources.Get("DeleteContractConfirm"),
                    contract.ContractNo),
                AppResources.Get("Yes"),
                AppResources.Get("Cancel")))
            return;

        try
        {
            await _contractService.DeleteByIdAsync(contract.ID);
            // The row leaves the master list and the view is rebuilt only after the service delete
            // succeeds. If the delete throws, both lists stay as they were and the error message
            // is shown.
            _allContracts.Remove(contract);
            ApplyFilter();
  
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert(
                AppResources.Get("Error"),
                ex.Message,
                AppResources.Get("Ok"));
        }
    }
    [RelayCommand]
    private async Task OpenContractMenu(ContractList contract)
    {
        if (contract == null)
            return;

        // The sheet returns the text of the chosen button, so each branch below compares it with
        // the same localized string. Cancel or dismissing the sheet matches no branch, and nothing
        // happens.
        var action = await Shell.Current.DisplayActionSheet(
            AppResources.Get("SelectAction"),
            AppResources.Get("Cancel"),
            null,
            AppResources.Get("Pay"),
            AppResources.Get("ReturnEquipments"),
            AppResources.Get("CreateInvoice"),
            AppResources.Get("Edit"),
            AppResources.Get("Delete"));

        if (action == AppResources.Get("Pay"))
        {
            await PaymentContract(contract);
            return;
        }
        if (action == AppResources.Get("ReturnEquipments"))
        {
            await ReturnEquipments(contract);
            return;
        }
        if (action == AppResources.Get("CreateInvoice"))
        {
            await CreateInvoice(contract);
            return;
        }
        if (action == AppResources.Get("Edit"))
        {
            await EditContract(contract);
            return;
        }

        if (action == AppResources.Get("Delete"))
        {
            await DeleteContract(contract);
            return;
        }
    }

    private void ApplyFilter()
    {
        Contracts.Clear();

        IEnumerable<ContractList> source = _allContracts;

        // Example: the text "  ABC " becomes "abc" and matches any contract whose ContractNo,
        // Status or Notes contains it in any letter case. Null or empty fields never match. Blank
        // or whitespace-only text shows every loaded contract.
        if (!string.IsNullOrWhiteSpace(SearchText))
        {
            var text = SearchText.Trim().ToLower();

            source = source.Where(c =>
                (!string.IsNullOrEmpty(c.ContractNo) &&
                 c.ContractNo.ToLower().Contains(text)) ||
                (!string.IsNullOrEmpty(c.Status) &&
                 c.Status.ToLower().Contains(text)) ||
                (!string.IsNullOrEmpty(c.Notes) &&
                 c.Notes.ToLower().Contains(text)));
        }

        foreach (var item in source)
            Contracts.Add(item);
        // The count reflects the filtered rows, not the total that was loaded.
        ContractsCount = Contracts.Count;
    }

    private void OpenContractLineReturnPage(string id = "")
    {
        // ساخت ViewModel با id ورودی
        var viewModel = new ContractLineReturnVM(id);

        // ساخت صفحه جدید
        var page = new ContractLineReturnPage(viewModel);

        // پیدا کردن MainPage
        if (Application.Current.Resources.TryGetValue("MainPageRef", out var pageRef)
            && pageRef is MainPage mainPage)
        {
            // جایگزینی محتوای صفحه فعلی با صفحه جدید
            mainPage.LoadPage(page);
        }
    }

    /// <summary>
    /// An empty id, which AddContract passes, opens the detail page with no contract id.
    /// EditContract passes the existing ID instead.
    /// </summary>
    private void OpenContractDetail(string id = "")
    {
        var viewModel = new ContractsDetailVM
        {
            Id = id,  
        };

        var page = new ContractsDetailPage(viewModel);

        // پیدا کردن MainPage
        if (Application.Current.Resources.TryGetValue("MainPageRef", out var pageRef)
            && pageRef is MainPage mainPage)
        {
            // جایگزینی محتوای صفحه فعلی با صفحه جدید
            mainPage.LoadPage(page);
        }
    }
    private void OpenTransactionsDetail(string contractId)
    {
        // TransactionService is resolved here because the transaction view model takes it together
        // with this view model's ContractService in its constructor.
        var transactionService = Application.Current.Handler.MauiContext.Services.GetRequiredService<TransactionService>();
        var viewModel = new TransactionsDetailVM(transactionService,_contractService)
        {
            Contract_ID = contractId,
            ReturnPage="PageContract"
        };

        var page = new TransactionsDetailPage(viewModel);

        if (Application.Current.Resources.TryGetValue("MainPageRef", out var pageRef)
           && pageRef is MainPage mainPage)
        {
            // جایگزینی محتوای صفحه فعلی با صفحه جدید
            mainPage.LoadPage(page);
        }
    }
    private void OpenInvoiceDetail(string contractId)
    {
        var viewModel = new InvoicesDetailVM()
        {
            Contract_ID = contractId,
            ReturnPage = "PageContract"
        };

        var page = new InvoicesDetailPage(viewModel);

        if (Application.Current.Resources.TryGetValue("MainPageRef", out var pageRef)
            && pageRef is MainPage mainPage)
        {
            // جایگزینی محتوای صفحه فعلی با صفحه جدید
            mainPage.LoadPage(page);
        }
    }

    [RelayCommand]
    private async Task PreviewContract(ContractList contract)
    {
        if (contract == null)
            return;
        var reportService = new ContractReportService();
        // The HTML is generated and awaited before the page is built, so if GenerateHtml throws,
        // the exception leaves this command and no page opens.
        var viewModel = new PreviewVM(reportHTML: await reportService.GenerateHtml(contract))
        {
            ReturnPage = "Contract",
        };

        var page = new PreviewPage(viewModel);

        // پیدا کردن MainPage
        if (Application.Current.Resources.TryGetValue("MainPageRef", out var pageRef)
            && pageRef is MainPage mainPage)
        {
            // جایگزینی محتوای صفحه فعلی با صفحه جدید
            mainPage.LoadPage(page);
        }
    }
}
