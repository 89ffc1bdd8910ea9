/*
 * Drives the dashboard view models after a real login. The home page's StaticsVM supplies the
 * headline figures, the recent activity and the quick-action commands, and StaticsDetailVM
 * supplies revenue, balance and inventory statistics. Rows are stored through the services or the
 * Ui helpers. Each check waits with TestApp.Until because the view models load their data in the
 * background.
 */
using Melvador.Models;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.ViewModels;
using Melvador.Views.Contracts;
using Melvador.Views.Customers;
using Melvador.Views.Statics;

namespace Melvador.Tests;

public class DashboardTests
{
    [Fact]
    public async Task DashboardShowsFiguresAndRecentActivity()
    {
        // Rows are stored before sign-in so that the dashboard built at login already sees them.
        var main = await Ui.LoginAfterAsync(async () =>
        {
            var contract = await Ui.StoreContractAsync("Active", 500, "Nadia");
            // The payment is dated five minutes ahead, and the assertion below expects its
            // activity to be listed before the contract signing.
            await Ui.PayAsync(contract, 200, DateTime.Now.AddMinutes(5));
        });
        var page = Assert.IsType<StaticsPage>(main.Content());
        var vm = (StaticsVM)page.BindingContext;

        await TestApp.Until(() => vm.Activities.Count == 2);
        // Two customers are counted: the guest customer and the one StoreContractAsync adds.
        Assert.Equal(2, vm.CountCustomers);
        Assert.Equal(1, vm.RentalsActive);
        Assert.Equal(500, vm.RentalsTotalDay);
        Assert.Equal(new[] { AppResources.Get("paidInvoice"), AppResources.Get("signedContract") },
            vm.Activities.Select(a => a.ActionStr));

        // One row is built by hand from the list's item template and bound to Activities[1], the
        // contract signing. Its labels are then read in visual-tree order: the name's initial, the
        // name, the action text and the relative time.
        var list = page.GetVisualTreeDescendants().OfType<CollectionView>().Single();
        var row = (View)list.ItemTemplate.CreateContent();
        row.BindingContext = vm.Activities[1];
        var texts = row.GetVisualTreeDescendants().OfType<Label>().Select(l => l.Text).ToList();
        Assert.Equal(new[] { "N", "Nadia", AppResources.Get("signedContract"), AppResources.Get("Now") }, texts);
    }

    [Fact]
    public async Task QuickActionsShowTheirPages()
    {
        var main = await TestApp.LoginAsync();
        var vm = (StaticsVM)main.Content().BindingContext;

        // Each quick-action command replaces the main page's content area, so the page type is
        // checked right after each one.
        await vm.AddCustomerCommand.ExecuteAsync(null);
        Assert.IsType<CustomersDetailPage>(main.Content());
        await vm.AddContractCommand.ExecuteAsync(null);
        Assert.IsType<ContractsDetailPage>(main.Content());
        await vm.GoToStaticsCommand.ExecuteAsync(null);
        Assert.IsType<StaticsDetailPage>(main.Content());
    }

    [Fact]
    public async Task StatisticsComeFromStoredContractsLinesReturnsAndPayments()
    {
        var main = await TestApp.LoginAsync();
        var home = (StaticsVM)main.Content().BindingContext;
        var contract = await Ui.StoreContractAsync("Active", 1000, "Omar");

        await home.GoToStaticsCommand.ExecuteAsync(null);
        var noStock = (StaticsDetailVM)main.Content().BindingContext;
        // With no equipment stored yet, the inventory ratio reads 0.
        await TestApp.Until(() => noStock.RecentContracts.Count == 1);
        Assert.Equal(0, noStock.InventoryRatio);

        // Stock totals 10 + 5 = 15 units, and the two lines rent 4 drills and 2 ladders.
        var drill = new Equipment { Name = "Drill", Quantity = 10 };
        var ladder = new Equipment { Name = "Ladder", Quantity = 5 };
        await TestApp.Get<EquipmentService>().AddAsync(drill);
        await TestApp.Get<EquipmentService>().AddAsync(ladder);
        var drillLine = new ContractLine { Contract_ID = contract.ID, Equipment_ID = drill.ID, Quantity = 4 };
        await TestApp.Get<ContractLineService>().AddAsync(drillLine);
        await TestApp.Get<ContractLineService>().AddAsync(new ContractLine { Contract_ID = contract.ID, Equipment_ID = ladder.ID, Quantity = 2 });
        // The drill line gets two returns, one damaged with a 50 charge and one normal.
        // TopEquipments still reports the rented quantities 4 and 2.
        await TestApp.Get<ContractLineReturnService>().AddAsync(new ContractLineReturn { ContractLine_ID = drillLine.ID, Qty = 1, TypeReturned = "Damaged", ChargeAmount = 50 });
        await TestApp.Get<ContractLineReturnService>().AddAsync(new ContractLineReturn { ContractLine_ID = drillLine.ID, Qty = 1, TypeReturned = "Normal" });
        // Payments made one, twenty and sixty days ago: 300 falls in the week, 300 + 100 = 400 in
        // the month, and all three, 450, in total revenue.
        await Ui.PayAsync(contract, 300, DateTime.Now.AddDays(-1));
        await Ui.PayAsync(contract, 100, DateTime.Now.AddDays(-20));
        await Ui.PayAsync(contract, 50, DateTime.Now.AddDays(-60));

        // The command runs again so that a new StaticsDetailVM loads the rows stored since; the
        // earlier noStock instance is not read again.
        await home.GoToStaticsCommand.ExecuteAsync(null);
        var vm = (StaticsDetailVM)main.Content().BindingContext;
        await TestApp.Until(() => vm.RecentContracts.Count == 1);
        Assert.Equal(450, vm.TotalRevenue);
        Assert.Equal(400, vm.TotalMonth);
        Assert.Equal(300, vm.TotalWeek);
        // The amount due is the contract total plus the 50 damage charge less the 450 paid, which
        // gives 600.
        Assert.Equal(1000 + 50 - 450, vm.TotalDueAmount);
        Assert.Equal(new[] { ("Drill", 4), ("Ladder", 2) }, vm.TopEquipments.Select(e => (e.Name, e.RentCount)));
        Assert.Equal(15, vm.AvailableInventory);
        Assert.Equal(4, vm.RentedInventory);
        // Rented 4 out of 15 available gives a ratio of 4/15, compared to six decimal places.
        Assert.Equal(4.0 / 15, vm.InventoryRatio, 6);
        // The contract number "CN" plus the customer name comes from Ui.StoreContractAsync.
        Assert.Equal(("CNOmar", "Omar", 1000.0), (vm.RecentContracts[0].ContractNo, vm.RecentContracts[0].FullName, vm.RecentContracts[0].TotalAmount));
    }
}
