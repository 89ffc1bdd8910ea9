/*
 * Builds the navigation shell and registers route names for the list and detail pages of
 * customers, equipments, invoices, contracts and transactions, so those pages can be opened by
 * route string.
 */
namespace Melvador
{
    public partial class AppShell : Shell
    {

        public AppShell()
        {
            InitializeComponent();

            // Routes registration
            Routing.RegisterRoute("customers", typeof(Views.Customers.CustomersPage));
            Routing.RegisterRoute("customersDetail", typeof(Views.Customers.CustomersDetailPage));
            Routing.RegisterRoute("equipments", typeof(Views.Equipments.EquipmentsPage));
            Routing.RegisterRoute("equipmentsDetail", typeof(Views.Equipments.EquipmentsDetailPage));
            Routing.RegisterRoute("invoices", typeof(Views.Invoices.InvoicesPage));
            Routing.RegisterRoute("invoicesDetail", typeof(Views.Invoices.InvoicesDetailPage));
            Routing.RegisterRoute("contracts", typeof(Views.Contracts.ContractsPage));
            Routing.RegisterRoute("contractsDetail", typeof(Views.Contracts.ContractsDetailPage));
            Routing.RegisterRoute("transactions", typeof(Views.Transactions.TransactionsPage));
            Routing.RegisterRoute("transactionsDetail", typeof(Views.Transactions.TransactionsDetailPage));

            // ApplyFlow sets direction only on a shell's current page, so each page reached by
            // navigation gets the stored "rtl" setting here.
            Navigated += (s, e) => App.ApplyFlow();
        }
    }
}
