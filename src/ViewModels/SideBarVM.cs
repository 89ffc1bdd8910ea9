/*
 * A view model for the side bar that takes services from the running app, loads four count badges
 * in the background, and swaps the main page's content when a navigation command runs. Each GoTo
 * command resolves its page from the container, passes it to the MainPage stored under the
 * MainPageRef app resource, and records that page's name in SelectedPage. IsNotIconMode and
 * SelectedPage are state for the bound view.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Services;
using Melvador.Views.Contracts;
using Melvador.Views.Customers;
using Melvador.Views.Equipments;
using Melvador.Views.Invoices;
using Melvador.Views.Main;
using Melvador.Views.Settings;
using Melvador.Views.Statics;
using Melvador.Views.Transactions;

namespace Melvador.ViewModels;

public partial class SideBarVM : ObservableObject
{
    /// <summary>
    /// Taken from the app's handler context, so this view model must be created after the app has a
    /// handler; otherwise the null-forgiving chain throws.
    /// </summary>
    private readonly IServiceProvider _services;

    [ObservableProperty] private bool isNotIconMode = true;
    [ObservableProperty] private string selectedPage = "Statics";

    /// <summary>
    /// NotifyPropertyChangedFor raises the matching Show*Badge change whenever a count changes, so
    /// a badge appears once its count rises above 0.
    /// </summary>
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowCustomersBadge))] private int customersBadge;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowEquipmentsBadge))] private int equipmentsBadge;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowInvoicesBadge))] private int invoicesBadge;
    [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowContractsBadge))] private int contractsBadge;

    public bool ShowCustomersBadge => CustomersBadge > 0;
    public bool ShowEquipmentsBadge => EquipmentsBadge > 0;
    public bool ShowInvoicesBadge => InvoicesBadge > 0;
    public bool ShowContractsBadge => ContractsBadge > 0;

    public SideBarVM()
    {
        _services = Application.Current!.Handler!.MauiContext!.Services;
        // Not awaited: the constructor returns with every badge at 0 and hidden, each badge fills
        // in as its query finishes, and a failed load goes unobserved.
        _ = LoadBadgesAsync();
    }

    private async Task LoadBadgesAsync()
    {
        CustomersBadge = await _services.GetRequiredService<CustomerService>().GetCountAsync();
        EquipmentsBadge = (await _services.GetRequiredService<EquipmentService>().GetAllAsync()).Count;
        InvoicesBadge = (await _services.GetRequiredService<InvoiceService>().SearchAsync("")).Count;
        ContractsBadge = await _services.GetRequiredService<ContractService>().GetAllActive();
    }

    [RelayCommand]
    private void GoToHome() => ShowPage<StaticsPage>("Statics");

    [RelayCommand]
    private void GoToCustomers() => ShowPage<CustomersPage>("Customers");

    [RelayCommand]
    private void GoToEquipments() => ShowPage<EquipmentsPage>("Equipments");

    [RelayCommand]
    private void GoToInvoices() => ShowPage<InvoicesPage>("Invoices");

    [RelayCommand]
    private void GoToContracts() => ShowPage<ContractsPage>("Contracts");

    [RelayCommand]
    private void GoToTransactions() => ShowPage<TransactionsPage>("Transactions");

    [RelayCommand]
    private void GoToSettings() => ShowPage<SettingsPage>("Settings");

    private void ShowPage<TPage>(string name) where TPage : ContentView
    {
        var page = _services.GetRequiredService<TPage>();
        // If MainPageRef is missing or is not a MainPage, no page is shown, yet SelectedPage still
        // changes.
        if (Application.Current!.Resources.TryGetValue("MainPageRef", out object? mainPageRef))
        {
            var mainPage = mainPageRef as MainPage;
            mainPage?.LoadPage(page);
        }
        SelectedPage = name;
    }
}
