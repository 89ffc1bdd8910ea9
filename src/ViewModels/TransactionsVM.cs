/*
 * Lists transactions on a MAUI page and routes row actions. A search-text change or the load
 * command fetches matches from TransactionService into the in-memory list, and ApplyFilter copies
 * that list into the bound collection and count. Edit and delete are reached through an action
 * sheet and each is gated by an AppState permission. New, edit and preview pages are shown through
 * the MainPage stored under the "MainPageRef" application resource.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Models;
using Melvador.Reports;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.State;
using System.Collections.ObjectModel;

namespace Melvador.ViewModels;

public partial class TransactionsVM : ObservableObject
{
    private readonly TransactionService _transactionService;
    private readonly ContractService _contractService;
    private readonly AppState _appState;

    // النتائج فقط
    public ObservableCollection<TransactionList> Transactions { get; }
        = new();

    // كل البيانات داخل الذاكرة
    private readonly List<TransactionList> _allTransactions = new();


    [ObservableProperty]
    int transactionsCount;

    [ObservableProperty]
    string searchText;

    /// <summary>
    /// Generated hook for SearchText; the task is not awaited, so each change starts a new fetch
    /// and the setter returns before results arrive.
    /// </summary>
    partial void OnSearchTextChanged(string value)
    {
        LoadTransactions();
    }

    /// <summary>
    /// Services come from the MAUI service provider, so this view model can only be built once
    /// Application.Current has a handler.
    /// </summary>
    public TransactionsVM()
    {
        var services = Application.Current.Handler.MauiContext.Services;
        _transactionService = services.GetRequiredService<TransactionService>();
        _contractService = services.GetRequiredService<ContractService>();
        _appState = services.GetRequiredService<AppState>();
    }


    // ========================
    // تحميل البيانات
    // ========================
    [RelayCommand]
    public async Task LoadTransactions()
    {
        // All narrowing by text happens in SearchAsync; searchText stays null until something sets
        // it.
        var result = await _transactionService.SearchAsync(searchText);

        // Emptied when the reply arrives, so overlapping searches don't add up.
        _allTransactions.Clear();
        _allTransactions.AddRange(result);

        ApplyFilter();
    }

    // ========================
    // جديد
    // ========================
    [RelayCommand]
    private async Task AddTransaction()
    {
         // Opens the detail page with the default empty ID.
         OpenTransactionDetail();
    }

    // ========================
    // تعديل
    // ========================
    private async Task EditTransaction(TransactionList txn)
    {
        if (txn == null) return;
        // HasPermission shows its own access-denied alert, so this path just returns.
        if (!_appState.HasPermission("EditTransactions")) return;

        OpenTransactionDetail( txn.ID);
    }

    // ========================
    // حذف
    // ========================
    private async Task DeleteTransaction(TransactionList txn)
    {
        if (txn == null)
            return;
        if (!_appState.HasPermission("DeleteTransactions"))
            return;

        // The localized ConfirmDelete text is a format string whose placeholder receives the
        // transaction number.
        bool confirm = await Shell.Current.DisplayAlert(AppResources.Get("Confirm"), string.Format(AppResources.Get("ConfirmDelete"), txn.TxnNo), AppResources.Get("Yes"), AppResources.Get("Cancel"));

        if (!confirm) return;

        try
        {
            // The in-memory list changes only after the delete succeeds; on an exception both
            // lists stay as they were and the message is shown.
            await _transactionService.DeleteByIdAsync(txn.ID);

            // إزالة من القائمة بدون إعادة تحميل الكل
            _allTransactions.Remove(txn);
            ApplyFilter();
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert(AppResources.Get("Error"),
                                             ex.Message,
                                             AppResources.Get("Ok"));
        }
    }

    [RelayCommand]
    private async Task OpenTransactionMenu(TransactionList txn)
    {
        if (txn == null) return;

        // The sheet returns the chosen button's text, so it is matched against the same localized
        // strings; cancelling or dismissing matches neither branch.
        var action = await Shell.Current.DisplayActionSheet(AppResources.Get("SelectAction"), AppResources.Get("Cancel"), null, AppResources.Get("Edit"), AppResources.Get("Delete"));

        if (action == AppResources.Get("Edit"))
            await EditTransaction(txn);
        else if (action == AppResources.Get("Delete"))
            await DeleteTransaction(txn);
    }

    private void ApplyFilter()
    {
        // Copies every loaded item unchanged and excludes nothing, so after each call Transactions
        // mirrors _allTransactions and TransactionsCount equals its size.
        Transactions.Clear();

        foreach (var item in _allTransactions)
            Transactions.Add(item);
        TransactionsCount = Transactions.Count;
    }

    // ========================
    // فتح صفحة المعاملة
    // ========================
    private void OpenTransactionDetail( string id=""  )
    {
        // The detail view model shares this page's service instances; an empty Id is passed
        // through as is.
        var vm = new TransactionsDetailVM(_transactionService,_contractService)
        {
            Id = id,
        };

        var page = new Views.Transactions.TransactionsDetailPage(vm);

        // If the resource is missing or is not a MainPage, the page is built but never shown.
        if (Application.Current.Resources.TryGetValue("MainPageRef", out var mainRef))
        {
            if (mainRef is Views.Main.MainPage mainPage)
                mainPage.LoadPage(page);
        }
    }


    [RelayCommand]
    private async Task PreviewTransaction(TransactionList txn)
    {
        if (txn == null) return;

        // The report is generated from the list row itself, without reloading the transaction.
        var reportService = new TransactionReportService();

        var vm = new PreviewVM(reportService.GenerateHtml(txn))
        {
            ReturnPage = "Transaction",// تحديد آخر صفحة (التي سيعود إليها أمر الإلغاء)
        };

        var page = new Views.Reports.PreviewPage(vm);

        if (Application.Current.Resources.TryGetValue("MainPageRef", out var mainRef))
        {
            if (mainRef is Views.Main.MainPage mainPage)
                mainPage.LoadPage(page);
        }
    }
}
