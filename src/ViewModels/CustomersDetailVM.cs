/*
 * Backs a customer edit screen. Setting Id, either directly or through the "id" query parameter,
 * loads that customer into the observable properties, and SaveCustomer writes them back through
 * CustomerService. A blank Id means a new customer, which gets a new GUID and is added rather than
 * updated. After a successful save, or when going back, OpenCustomer picks the next page from
 * ReturnPage: a contract detail page when it equals DetailContract, otherwise the customers list.
 * Errors from loading or saving are shown in an alert and are not rethrown.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Models;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.State;
using Melvador.Views.Contracts;
using Melvador.Views.Customers;
using Melvador.Views.Main;
using System;
using System.Threading.Tasks;

namespace Melvador.ViewModels;

[QueryProperty(nameof(Id), "id")]
public partial class CustomersDetailVM : ObservableObject
{
    private readonly CustomerService _customerService;
    private readonly AppState _appState;
    /// <summary>
    /// A plain public field, not observable. Only the value DetailContract changes where
    /// OpenCustomer navigates.
    /// </summary>
    public string ReturnPage;

    [ObservableProperty]
    private string id;

    [ObservableProperty]
    private string branch_ID;

    [ObservableProperty]
    private string customerFullName;

    [ObservableProperty]
    private string customerPhone;

    [ObservableProperty]
    private string customerEmail;

    [ObservableProperty]
    private string customerNationalId;

    [ObservableProperty]
    private string customerAddress;

    [ObservableProperty]
    private string customerNotes;

    /// <summary>
    /// New customers start out active unless a loaded record says otherwise.
    /// </summary>
    [ObservableProperty]
    private bool isActive = true;

    public CustomersDetailVM()
    {
        var services = Application.Current.Handler.MauiContext.Services;
        _customerService = services.GetRequiredService<CustomerService>();
        _appState = services.GetRequiredService<AppState>();
    }

    partial void OnIdChanged(string value)
    {
        // A blank value starts no load, so a new customer keeps the defaults.
        if (!string.IsNullOrWhiteSpace(value))
            LoadCustomerAsync(value);
    }

    /// <summary>
    /// This is async void so the change handler can start the load without awaiting it. The fields
    /// fill in when the service returns, and exceptions must be caught here because no caller can
    /// observe them. A null result leaves the current values as they are.
    /// </summary>
    private async void LoadCustomerAsync(string id)
    {
        try
        {
            var customer =await _customerService.GetByIdAsync(id);
            if (customer != null)
            {
                Branch_ID = customer.Branch_ID;
                CustomerFullName = customer.FullName;
                CustomerPhone = customer.Phone;
                CustomerEmail = customer.Email;
                CustomerNationalId = customer.NationalId;
                CustomerAddress = customer.Address;
                CustomerNotes = customer.Notes;
                IsActive = customer.IsActive;
            }
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert(
                AppResources.Get("Error"),
                ex.Message,
                AppResources.Get("Ok"));
        }
    }

    private void OpenCustomer()
    {
        if (ReturnPage == "DetailContract")
        {
            // The contract detail page gets a new view model with no Id set.
            var viewModel = new ContractsDetailVM();

            var page = new ContractsDetailPage(viewModel);

            // پیدا کردن MainPage
            if (Application.Current.Resources.TryGetValue("MainPageRef", out var pageRef)
                && pageRef is MainPage mainPage)
            {
                // جایگزینی محتوای صفحه فعلی با صفحه جدید
                mainPage.LoadPage(page);
            }
        }
        else
        {
            var viewModel = new CustomersVM(_customerService, _appState);

            var page = new CustomersPage(viewModel);

            if (Application.Current.Resources.TryGetValue("MainPageRef", out var pageRef)
               && pageRef is MainPage mainPage)
            {
                // جایگزینی محتوای صفحه فعلی با صفحه جدید
                mainPage.LoadPage(page);
            }
        }
    }

    [RelayCommand]
    private async Task SaveCustomer()
    {
        // Example: with id empty, the record gets a new GUID and goes to AddAsync. Branch_ID
        // always comes from AppState, not from the loaded customer.
        var customer = new Customer
        {
            ID = string.IsNullOrWhiteSpace(id)
                    ? Guid.NewGuid().ToString()
                    : id,
            Branch_ID = _appState.Branch_ID,
            FullName = customerFullName,
            Phone = customerPhone,
            Email = customerEmail,
            NationalId = customerNationalId,
            Address = customerAddress,
            Notes = customerNotes,
            IsActive = isActive
        };

        try
        {
            if (string.IsNullOrWhiteSpace(id))
            {
                await _customerService.AddAsync(customer);
            }
            else
            {
                await _customerService.UpdateAsync(customer);
            }

            // Navigation happens only after the service call succeeds. On failure the alert
            // appears and the form stays open.
            OpenCustomer();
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
    private async Task GoToBack()
    {
        OpenCustomer();
    }
}
