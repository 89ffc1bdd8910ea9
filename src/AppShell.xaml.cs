namespace Melvador
{
    public partial class AppShell : Microsoft.Maui.Controls.Shell
    {

        public AppShell()
        {
            InitializeComponent();

            // Routes registration
            Microsoft.Maui.Controls.Routing.RegisterRoute("customers", typeof(Views.Customers.CustomersPage));
            // These names must match the route strings used in navigation calls elsewhere, and a
            // name may be registered only once.
            Microsoft.Maui.Controls.Routing.RegisterRoute("customersDetail", typeof(Views.Customers.CustomersDetailPage));
            Microsoft.Maui.Controls.Routing.RegisterRoute("equipments", typeof(Views.Equipments.EquipmentsPage));
            Microsoft.Maui.Controls.Routing.RegisterRoute("equipmentsDetail", typeof(Views.Equipments.EquipmentsDetailPage));
            Microsoft.Maui.Controls.Routing.RegisterRoute("invoices", typeof(Views.Invoices.InvoicesPage));
            Microsoft.Maui.Controls.Routing.RegisterRoute("invoicesDetail", typeof(Views.Invoices.InvoicesDetailPage));
            Microsoft.Maui.Controls.Routing.RegisterRoute("contracts", typeof(Views.Contracts.ContractsPage));
            Microsoft.Maui.Controls.Routing.RegisterRoute("contractsDetail", typeof(Views.Contracts.ContractsDetailPage));
            Microsoft.Maui.Controls.Routing.RegisterRoute("transactions", typeof(Views.Transactions.TransactionsPage));
            Microsoft.Maui.Controls.Routing.RegisterRoute("transactionsDetail", typeof(Views.Transactions.TransactionsDetailPage));

            // Each navigation shows a new current page, so the saved flow direction has to be
            // applied again or that page keeps the default.
            Navigated += (s, e) => App.ApplyFlow();
        }
    }
}
