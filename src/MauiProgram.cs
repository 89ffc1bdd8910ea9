/*
 * Builds the MAUI app and fills its dependency-injection container. It registers the bundled
 * fonts, then the database, shared app state, repositories and services as singletons, and the
 * pages and view models as transients. The container built here is the same one
 * ContractLineReturnVM reaches through Application.Current when it resolves its own services.
 */
using CommunityToolkit.Maui;
using Melvador.Data;
using Melvador.Repositories.Implementations;
using Melvador.Repositories.Interfaces;
using Melvador.Services;
using Melvador.State;
using Melvador.Views.Contracts;
using Melvador.Views.Customers;
using Melvador.Views.Equipments;
using Melvador.Views.Header;
using Melvador.Views.Invoices;
using Melvador.Views.Login;
using Melvador.Views.Main;
using Melvador.Views.Settings;
using Melvador.Views.Statics;
using Melvador.Views.Transactions;
using Melvador.ViewModels;
using Microsoft.Extensions.Logging;

namespace Melvador
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            // The builder collects fonts and service registrations; nothing is resolved until
            // Build runs.
            var builder = MauiApp.CreateBuilder();
            // App becomes the root application class, and the Community Toolkit is switched on for
            // the whole app.
            builder.UseMauiApp<App>()
                .UseMauiCommunityToolkit()
                .ConfigureFonts(fonts =>
                {
                    // The first argument is the font file bundled with the app and the second is
                    // the alias that styles and XAML use as FontFamily, so renaming an alias
                    // breaks every place that refers to it.
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                    fonts.AddFont("Cairo-Regular.ttf", "CairoRegular");
                    fonts.AddFont("Cairo-Bold.ttf", "CairoBold");
                    // An icon font; its glyphs are shown by character code rather than by readable
                    // text.
                    fonts.AddFont("MaterialIcons-Regular.ttf", "MaterialIcons");
                });
            // As a singleton, every consumer that resolves AppDatabase gets the same instance for
            // the app's lifetime.
            builder.Services.AddSingleton<AppDatabase>();

            // One shared AppState means values set on it, such as the User_Id that
            // ContractLineReturnVM stamps on each return, are seen by every page and view model.
            builder.Services.AddSingleton<AppState>();

            // Repositories are registered by interface, so consumers ask for the interface, and
            // changing the implementation here changes it everywhere.
            builder.Services.AddSingleton<IBranchRepository, BranchRepository>();
            builder.Services.AddSingleton<ICustomerRepository, CustomerRepository>();
            builder.Services.AddSingleton<IEquipmentRepository, EquipmentRepository>();
            builder.Services.AddSingleton<IContractRepository, ContractRepository>();
            builder.Services.AddSingleton<IContractLineRepository, ContractLineRepository>();
            builder.Services.AddSingleton<ITransactionRepository, TransactionRepository>();
            builder.Services.AddSingleton<IInvoiceRepository, InvoiceRepository>();
            builder.Services.AddSingleton<IContractLineReturnRepository, ContractLineReturnRepository>();
            builder.Services.AddSingleton<IRoleRepository, RoleRepository>();
            builder.Services.AddSingleton<IUserRepository, UserRepository>();
            builder.Services.AddSingleton<IActivityRepository, ActivityRepository>();

            // Services are registered as concrete classes and are resolved by their class type.
            builder.Services.AddSingleton<BranchService>();
            builder.Services.AddSingleton<CustomerService>();
            builder.Services.AddSingleton<EquipmentService>();
            builder.Services.AddSingleton<ContractService>();
            builder.Services.AddSingleton<ContractLineService>();
            builder.Services.AddSingleton<TransactionService>();
            builder.Services.AddSingleton<InvoiceService>();
            builder.Services.AddSingleton<ContractLineReturnService>();
            builder.Services.AddSingleton<RoleService>();
            builder.Services.AddSingleton<UserService>();
            builder.Services.AddSingleton<AuthService>();
            builder.Services.AddSingleton<ActivityService>();

            // Transient pages are built fresh on each resolution, so no page state carries over
            // between navigations through the container.
            builder.Services.AddTransient<MainPage>();
            builder.Services.AddTransient<HeaderPage>();

            builder.Services.AddTransient<ContractsPage>();
            builder.Services.AddTransient<ContractsDetailPage>();
            builder.Services.AddTransient<EquipmentsPage>();
            builder.Services.AddTransient<EquipmentsDetailPage>();
            builder.Services.AddTransient<CustomersPage>();
            builder.Services.AddTransient<CustomersDetailPage>();
            builder.Services.AddTransient<InvoicesPage>();
            builder.Services.AddTransient<InvoicesDetailPage>();
            builder.Services.AddTransient<TransactionsPage>();
            builder.Services.AddTransient<TransactionsDetailPage>();
            builder.Services.AddTransient<SettingsPage>();
            builder.Services.AddTransient<LoginPage>();
            builder.Services.AddTransient<StaticsPage>();
            builder.Services.AddTransient<StaticsDetailPage>();
            // ContractLineReturnVM has no registration below because its constructor needs a
            // contract id string that the container cannot supply.
            builder.Services.AddTransient<ContractLineReturnPage>();

            // Transient view models give each page its own new instance.
            builder.Services.AddTransient<MainVM>();
            builder.Services.AddTransient<MainLayoutVM>();
            builder.Services.AddTransient<ContractsVM>();
            builder.Services.AddTransient<CustomersVM>();
            builder.Services.AddTransient<CustomersDetailVM>();
            builder.Services.AddTransient<EquipmentsVM>();
            builder.Services.AddTransient<InvoicesVM>();
            builder.Services.AddTransient<TransactionsVM>();

            builder.Services.AddTransient<EquipmentsDetailVM>();
            builder.Services.AddTransient<InvoicesDetailVM>();
            builder.Services.AddTransient<TransactionsDetailVM>();
            builder.Services.AddTransient<ContractsDetailVM>();
            builder.Services.AddTransient<SettingsVM>();
            builder.Services.AddTransient<LoginVM>();
            builder.Services.AddTransient<StaticsVM>();
            builder.Services.AddTransient<StaticsDetailVM>();

            // After Build the registrations are fixed, and the app uses the resulting provider for
            // all later resolutions.
            return builder.Build();
        }
    }
}
