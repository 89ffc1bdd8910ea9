/*
 * Lists customers from CustomerService in a searchable view and routes add, edit and delete
 * actions. LoadCustomers fills the private _allCustomers master list. ApplyFilter rebuilds the
 * bound Customers collection from that list whenever the search text changes or a customer is
 * deleted. OpenCustomerMenu checks AppState permissions before edit or delete, and add and edit
 * both navigate by giving a new detail page to the MainPage held in application resources.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Models;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.State;
using Melvador.Views.Customers;
using Melvador.Views.Main;
using System.Collections.ObjectModel;


namespace Melvador.ViewModels;

public partial class CustomersVM : ObservableObject
{
    private readonly CustomerService _customerService;
    private readonly AppState _appState;

    public ObservableCollection<Customer> Customers { get; } = new();
    private readonly List<Customer> _allCustomers = new();

    [ObservableProperty]
    private int customersCount;

    [ObservableProperty]
    private string searchText;

    public CustomersVM(
        CustomerService customerService,
        AppState appState)
    {
        _customerService = customerService;
        _appState = appState;
    }

    /// <summary>
    /// Runs on every change to SearchText, so filtering happens locally and at once, without
    /// calling the service again.
    /// </summary>
    partial void OnSearchTextChanged(string value)
    {
        ApplyFilter();
    }

    [RelayCommand]
    public async Task LoadCustomers()
    {
        _allCustomers.Clear();
        Customers.Clear();

        // The service receives the current search text, and ApplyFilter then narrows the returned
        // set again by the same keyword.
        var data = await _customerService.SearchAsync(searchText);
     

        _allCustomers.AddRange(data);

        ApplyFilter();
    }

    [RelayCommand]
    private async Task AddCustomer()
    {
        OpenCustomerDetail(null);
    }

    private async Task EditCustomer(Customer customer)
    {
        if (customer == null) return;

        // Edit and delete are reached only through OpenCustomerMenu, and a missing permission
        // returns silently with no message.
        if (!_appState.HasPermission("EditCustomers"))
            return;

        OpenCustomerDetail(customer.ID);
    }

    private async Task DeleteCustomer(Customer customer)
    {
        if (customer == null) return;

        if (!_appState.HasPermission("DeleteCustomers"))
            return;

        bool confirm = await Shell.Current.DisplayAlert(
            AppResources.Get("Confirm"),
            string.Format(AppResources.Get("ConfirmDelete"),customer.FullName),
            AppResources.Get("Yes"),
            AppResources.Get("Cancel")
        );

        if (!confirm) return;

        // If DeleteAsync throws, the customer stays in the master list, so the visible list is
        // unchanged and only the error alert appears.
        try
        {
            await _customerService.DeleteAsync(customer);

            _allCustomers.Remove(customer);
            ApplyFilter();
        }
        catch (Exception ex)
        {
            await Shell.Current.DisplayAlert(AppResources.Get("Error"), ex.Message,AppResources.Get("Ok"));
        }
    }

    [RelayCommand]
    private async Task OpenCustomerMenu(Customer customer)
    {
        if (customer == null)
            return;

        string action = await Shell.Current.DisplayActionSheet(
            AppResources.Get("SelectAction"),
            AppResources.Get("Cancel"),
            null,
            AppResources.Get("Edit"),
            AppResources.Get("Delete"))
            ;

        // The chosen button text is compared against the same localized strings used to build the
        // sheet, so Cancel or dismissing the sheet matches neither branch and does nothing.
        if (action == AppResources.Get("Edit"))
        {
            await EditCustomer(customer);
        }
        else if (action == AppResources.Get("Delete"))
        {
            await DeleteCustomer(customer);
        }
    }

    private void ApplyFilter()
    {
        Customers.Clear();
        
        var query = _allCustomers.AsEnumerable();

        if (!string.IsNullOrWhiteSpace(searchText))
        {
            // Matching is a case-insensitive substring search over name, email and phone that
            // skips null or empty fields. For example, a search text of " Ann " becomes "ann" and
            // matches a FullName of "Joanna".
            var keyword = searchText.Trim().ToLower();

            query = query.Where(c =>
                (!string.IsNullOrEmpty(c.FullName) && c.FullName.ToLower().Contains(keyword)) ||
                (!string.IsNullOrEmpty(c.Email) && c.Email.ToLower().Contains(keyword)) ||
                (!string.IsNullOrEmpty(c.Phone) && c.Phone.ToLower().Contains(keyword))
            );
        }

        foreach (var c in query)
            Customers.Add(c);

        CustomersCount = Customers.Count;
    }
    private void OpenCustomerDetail(string id = "")
    {
        var vm = new CustomersDetailVM
        {
            Id = id
        };

        var page = new CustomersDetailPage(vm);

        // Navigation depends on a MainPage registered under "MainPageRef". If it is missing or of
        // another type, the page is built but never shown.
        if (Application.Current.Resources.TryGetValue("MainPageRef", out var mainObj)
            && mainObj is MainPage main)
        {
            main.LoadPage(page);
        }
    }
}
