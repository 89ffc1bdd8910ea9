/*
 * Backs a dashboard screen that shows customer and rental figures and a recent activity list. On
 * construction it resolves four services from the running MAUI app's service provider and starts
 * loading the figures one after another, followed by the activity list. Its commands open the
 * customer, contract or statistics detail page by handing a new page to the MainPage instance
 * stored in application resources under "MainPageRef", or navigate back through Shell.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Models;
using Melvador.Services;
using Melvador.Views.Contracts;
using Melvador.Views.Customers;
using Melvador.Views.Main;
using Melvador.Views.Statics;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;

namespace Melvador.ViewModels
{
    public partial class StaticsVM : ObservableObject
    {
        private readonly CustomerService? _customerService;
        private readonly ContractService? _contractService;
        private readonly ContractLineService? _contractLineService;
        private readonly ActivityService? _activityService;

        [ObservableProperty]
        private int countCustomers;

        [ObservableProperty]
        private int rentalsActive;

        [ObservableProperty]
        private double rentalsTotalDay;

        [ObservableProperty]
        private int rentalsAlert;

        public ObservableCollection<Activitys> Activities { get; } = new();

        public StaticsVM()
        {
            // The services come from the app handler's context rather than through constructor
            // parameters, so this view model can be created with a plain new.
            var services = Application.Current?.Handler?.MauiContext?.Services;

            _customerService = services.GetRequiredService<CustomerService>();
            _contractService = services.GetRequiredService<ContractService>();
            _contractLineService = services.GetRequiredService<ContractLineService>();
            _activityService = services.GetRequiredService<ActivityService>();

            // Loading is started without being awaited, so the constructor returns at once and
            // each bound property updates when its result arrives.
            _ = LoadStatics();
        }

        private async Task LoadStatics()
        {
            // Each query is awaited before the next one starts, so the four figures load in
            // sequence, and the activity list starts loading only after all four are set.
            CountCustomers = await _customerService.GetCountAsync();
            RentalsActive = await _contractService.GetRentalsActiveAsync();
            RentalsTotalDay = await _contractService.GetRentalsTotalDayAsync();
            RentalsAlert = await _contractLineService.GetLineAlertAsync();
            _ = LoadActivityAsync();
        }

        [RelayCommand]
        private async Task GoToBack()
        {
            await Shell.Current.GoToAsync("..");
        }

        [RelayCommand]
        private async Task AddCustomer()
        {
            OpenCustomerDetail("");
        }

        [RelayCommand]
        private async Task AddContract()
        {
            OpenContractDetail("");
        }

        [RelayCommand]
        private async Task GoToStatics()
        {
            OpenStaticsDetail("");
        }
        private async Task LoadActivityAsync()
        {
            var activities = await _activityService.GetRecentActivityAsync();
            // Clearing first makes a repeated load replace the list instead of appending to it;
            // adding items one at a time lets the bound view see each insert.
            Activities.Clear();
            foreach (var item in activities)
            {
                Activities.Add(item);
            }
        }

        private void OpenContractDetail(string id = "")
        {
            // An empty Id, as the AddContract command passes, opens the detail page for a new
            // record.
            var page = new ContractsDetailPage(new ContractsDetailVM { Id = id });
            // If no "MainPageRef" resource exists, or it is not a MainPage, nothing is shown.
            if (Application.Current!.Resources.TryGetValue("MainPageRef", out object? mainPageRef))
            {
                var mainPage = mainPageRef as MainPage;
                mainPage?.LoadPage(page);
            }
        }

        private void OpenCustomerDetail(string id = "")
        {
            var page = new CustomersDetailPage(new CustomersDetailVM { Id = id });
            if (Application.Current!.Resources.TryGetValue("MainPageRef", out object? mainPageRef))
            {
                var mainPage = mainPageRef as MainPage;
                mainPage?.LoadPage(page);
            }
        }

        private void OpenStaticsDetail(string id = "")
        {
            // The id argument is not used here; the statistics detail view model is created
            // without it.
            var page = new StaticsDetailPage(new StaticsDetailVM());
            if (Application.Current!.Resources.TryGetValue("MainPageRef", out object? mainPageRef))
            {
                var mainPage = mainPageRef as MainPage;
                mainPage?.LoadPage(page);
            }
        }
    }
}
