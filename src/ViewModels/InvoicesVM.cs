/*
 * Backs the invoice list screen. It searches invoices through InvoiceService, caches the results
 * in a private list and copies them into the bound collection along with a count. A change to the
 * search text starts a reload that is not awaited. Edit and delete are reached from an action
 * sheet, and each is checked against an AppState permission. Add, edit and preview each build a
 * page and hand it to the MainPage stored under "MainPageRef" in the application resources.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Services;
using Melvador.State;
using Melvador.Views.Invoices;
using Melvador.Views.Main;
using Melvador.Views.Reports;
using System.Collections.ObjectModel;

namespace Melvador.ViewModels;

public partial class InvoicesVM : ObservableObject
{
    private readonly InvoiceService _invoiceService;
    private readonly AppState _appState;
    public ObservableCollection<InvoiceList> InvoicesList { get; } = [];
    [ObservableProperty]    private int invoicesCount;
    [ObservableProperty]    private string searchText;

    /// <summary>
    /// Each change to SearchText starts a new LoadInvoices and discards its task, so exceptions
    /// from it are not observed here and several loads can run at once.
    /// </summary>
    partial void OnSearchTextChanged(string value)
    {
        _ = LoadInvoices();
    }

    /// <summary>
    /// Holds the full result of the latest search. InvoicesList is rebuilt from it, and
    /// DeleteInvoice removes rows from it so the screen updates without a new query.
    /// </summary>
    private readonly List<InvoiceList> _allInvoicesList = [];
    
    public InvoicesVM()
    {
        // Services come from the running app's handler context, so a missing Application, Handler
        // or MauiContext throws a NullReferenceException at this point.
        var services = Application.Current!.Handler!.MauiContext!.Services;

        _invoiceService = services.GetRequiredService<InvoiceService>();
        _appState = services.GetRequiredService<AppState>();
    }

    [RelayCommand]
    public async Task LoadInvoices()
    {
        // The shown list is emptied before the query, so the screen shows no rows while the search
        // runs. The cache is emptied when the reply arrives, so overlapping searches don't add up.
        InvoicesList.Clear();

        // Passes the backing field, which stays null until SearchText is first set.
        var invoices = await _invoiceService.SearchAsync(searchText);
        _allInvoicesList.Clear();
        _allInvoicesList.AddRange(invoices);

        ApplyFilter();
    }

    [RelayCommand]
    private async Task AddInvoice()
    {
        // No id is passed, so the detail view model gets the default empty string.
        OpenInvoiceDetail();
    }
    private async Task EditInvoice(InvoiceList invoice)
    {
        if (invoice is null)
            return;
        // Without the permission the method returns silently and shows the user nothing.
        if (!_appState.HasPermission("EditInvoices"))
        {
            return;
        }

        OpenInvoiceDetail(invoice.ID);

    }
    private async Task DeleteInvoice(InvoiceList invoice)
    {
        if (invoice is null)
            return;

        if (!_appState.HasPermission("DeleteInvoices"))
        {
            return;
        }

        // The invoice number is inserted into the localized "ConfirmDelete" text, and the delete
        // goes ahead only if the user picks "Yes".
        var ok = await Shell.Current.DisplayAlert(
            Resources.Strings.AppResources.Get("Confirm"),
            string.Format(Resources.Strings.AppResources.Get("ConfirmDelete"), invoice.InvoiceNo),
            Resources.Strings.AppResources.Get("Yes"),
            Resources.Strings.AppResources.Get("Cancel"));

        if (!ok)
            return;

        try
        {
            // The cached row is removed only after the service delete returns. A thrown exception
            // leaves the row in place and shows its message.
            await _invoiceService.DeleteByIdAsync(invoice.ID);
            _allInvoicesList.Remove(invoice);
            ApplyFilter();
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert(
                Resources.Strings.AppResources.Get("Error"),
                ex.Message,
                Resources.Strings.AppResources.Get("Ok"));
        }
    }


    [RelayCommand]
    private async Task OpenInvoiceMenu(InvoiceList invoice)
    {
        if (invoice is null)
            return;

        var action = await Shell.Current.DisplayActionSheet(
            Resources.Strings.AppResources.Get("SelectAction"),
            Resources.Strings.AppResources.Get("Cancel"),
            null,
            Resources.Strings.AppResources.Get("Edit"),
            Resources.Strings.AppResources.Get("Delete"));

        // The chosen text is compared with the localized labels. Cancel or dismiss returns a value
        // that matches neither, so nothing happens.
        if (action == Resources.Strings.AppResources.Get("Edit"))
        {
            await EditInvoice(invoice);
        }
        else if (action == Resources.Strings.AppResources.Get("Delete"))
        {
            await DeleteInvoice(invoice);
        }
    }

    private void ApplyFilter()
    {
        InvoicesList.Clear();

        foreach (var invoice in _allInvoicesList)
        {
            InvoicesList.Add(invoice);
        }

        // Keeps the bound count equal to the number of rows now shown.
        InvoicesCount = InvoicesList.Count;
    }    
    private void OpenInvoiceDetail(string id = "")
    {
        var page = new InvoicesDetailPage(new InvoicesDetailVM
        {
          Id = id
        });

        // The page is shown only if the "MainPageRef" resource holds a MainPage. Otherwise the
        // page that was built is dropped and no navigation happens.
        if (Application.Current.Resources.TryGetValue("MainPageRef", out var obj) && obj is MainPage main)
        {
            main.LoadPage(page);
        }
    }

    [RelayCommand]
    private async Task PreviewInvoice(InvoiceList invoice)
    {
        if (invoice is null)
            return;

        // The report HTML is built from this row. ReturnPage "Invoice" makes the preview's back
        // command rebuild this list page with a new InvoicesVM.
        var generator = new Reports.InvoiceReportService();
        string html = await generator.GenerateHtml(invoice);
        var page = new PreviewPage(new PreviewVM(html)
        {
            ReturnPage = "Invoice"
        });

        if (Application.Current.Resources.TryGetValue("MainPageRef", out var obj) && obj is MainPage main)
        {
            main.LoadPage(page);
        }
    }
}
