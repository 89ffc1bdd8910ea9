/*
 * Drives the contract screens as a user would and checks both what the view models show and what
 * the services stored. Each test logs in through TestApp, stores its customers, equipment and
 * contracts with the Rental helpers, then shows a list page as the sidebar does and runs its
 * commands. Menus and confirmations take answers queued with TestApp.Answer before the command
 * that asks; dialogs the app shows are checked through StandInUser.Shown by their localized title.
 * Previews are printed to the file in AndroidHost.LastPrintJob and compared with the HTML the
 * preview held.
 */
using Melvador.Host;
using Melvador.Models;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.State;
using Melvador.ViewModels;
using Melvador.Views.Contracts;
using Melvador.Views.Main;
using Melvador.Views.Reports;

namespace Melvador.Tests;

/// <summary>Rows stored through the services, and the steps shared by the contract-side tests.</summary>
static class Rental
{
    public static async Task<Customer> CustomerAsync(string name)
    {
        // The branch comes from the logged-in AppState, so the customer shares the session's
        // branch.
        var customer = new Customer { FullName = name, Branch_ID = TestApp.Get<AppState>().Branch_ID, IsActive = true };
        await TestApp.Get<CustomerService>().AddAsync(customer);
        return customer;
    }

    public static async Task<Equipment> EquipmentAsync(string name, double day, double week = 0, double refund = 0)
    {
        // Code equals the name, so a search by either finds it; week price and refund default to
        // 0, and the stock of 10 leaves room for several lines.
        var equipment = new Equipment
        {
            Name = name, Code = name, PricePerDay = day, PricePerWeek = week, RefundDefault = refund,
            Quantity = 10, Status = "Available", IsActive = true, Branch_ID = TestApp.Get<AppState>().Branch_ID
        };
        await TestApp.Get<EquipmentService>().AddAsync(equipment);
        return equipment;
    }

    /// <summary>A contract with one Day line per equipment (quantity, one day), its total their sum.</summary>
    public static async Task<Contract> ContractAsync(string customerId, params (Equipment equipment, double quantity)[] lines)
    {
        var contracts = TestApp.Get<ContractService>();
        // The total is the sum of day price times quantity: Drill at 20 once and Ladder at 15
        // twice give 20 + 30 = 50, as the edit test expects.
        var contract = new Contract
        {
            ID = Guid.NewGuid().ToString(), Branch_ID = TestApp.Get<AppState>().Branch_ID, Customer_ID = customerId,
            ContractNo = await contracts.NewContractNo(), Status = "Active", User_ID = TestApp.Get<AppState>().User_Id,
            TotalAmount = lines.Sum(l => l.equipment.PricePerDay * l.quantity)
        };
        // The contract is stored first; its lines point to it through the ID set above.
        await contracts.AddAsync(contract);
        foreach (var (equipment, quantity) in lines)
            await TestApp.Get<ContractLineService>().AddAsync(new ContractLine
            {
                Contract_ID = contract.ID, Equipment_ID = equipment.ID, PricingUnit = "Day", UnitPrice = equipment.PricePerDay,
                Quantity = quantity, Duration = 1, StartDate = DateTime.Today, ExpectedReturnDate = DateTime.Today.AddDays(1)
            });
        return contract;
    }

    /// <summary>Shows a list as the sidebar does; its Loaded runs the load.</summary>
    public static TVm Show<TPage, TVm>(MainPage main) where TPage : ContentView
    {
        // The page is resolved from the app's services as the sidebar would get it.
        main.LoadPage(TestApp.Get<TPage>());
        return Vm<TVm>(main);
    }

    /// <summary>
    /// Fails the test unless the shown content's BindingContext is of type TVm.
    /// </summary>
    public static TVm Vm<TVm>(MainPage main) => Assert.IsType<TVm>(main.Content().BindingContext);

    /// <summary>The shown preview's HTML; Print must write it as the job's file and Close must show TList.</summary>
    public static async Task<string> PrintAndCloseAsync<TList>(MainPage main)
    {
        var preview = Assert.IsType<PreviewPage>(main.Content());
        var vm = (PreviewVM)preview.BindingContext;
        // The HTML is read before printing so the printed file can be compared with exactly what
        // the preview held.
        var html = vm.HtmlSource.Html;
        // The button is found by its localized text; Single fails if the preview has none or
        // several.
        preview.GetVisualTreeDescendants().OfType<Button>().Single(b => b.Text == AppResources.Get("Print")).SendClicked();
        Assert.Equal(html, File.ReadAllText(AndroidHost.LastPrintJob));
        await vm.GoToBackCommand.ExecuteAsync(null);
        Assert.IsType<TList>(main.Content());
        return html;
    }

    /// <summary>
    /// StandInUser records prompts as "Title: message", so this matches a dialog whose title is the
    /// localized key.
    /// </summary>
    public static bool WasShown(string key) => StandInUser.Shown.Any(s => s.StartsWith(AppResources.Get(key) + ":"));
}

public class ContractTests
{
    [Fact]
    public async Task NewContractIsBuiltFromSearchesAndSaved()
    {
        var main = await TestApp.LoginAsync();
        var alice = await Rental.CustomerAsync("Alice Martin");
        var drill = await Rental.EquipmentAsync("Drill", day: 20, week: 100);
        var ladder = await Rental.EquipmentAsync("Ladder", day: 15, week: 70);
        var list = Rental.Show<ContractsPage, ContractsVM>(main);

        await list.AddContractCommand.ExecuteAsync(null);
        var vm = Rental.Vm<ContractsDetailVM>(main);
        // The contract number arrives asynchronously; the first one in a fresh database is CN1,
        // with the guest customer preselected.
        await TestApp.Until(() => vm.ContractNo == "CN1");
        Assert.Equal(AppResources.Get("GuestCustomer"), vm.FullName);

        // Lowercase "alice" finding "Alice Martin" shows the customer search ignores case.
        vm.CustomerSearchText = "alice";
        await TestApp.Until(() => vm.Customers.Count == 1);
        vm.SelectCustomerCommand.Execute(vm.Customers[0]);
        Assert.Equal("Alice Martin", vm.FullName);
        // Choosing a customer empties the result list.
        Assert.Empty(vm.Customers);

        async Task Pick(string search, string unit)
        {
            // The pricing unit is chosen before the search so the selected equipment is added with
            // that unit.
            vm.SelectedPricingUnit = vm.PricingUnitList.Single(u => u.Key == unit);
            vm.EquipmentSearchText = search;
            await TestApp.Until(() => vm.Equipments.Count == 1);
            vm.SelectEquipmentCommand.Execute(vm.Equipments[0]);
        }
        await Pick("Drill", "Day");
        await Pick("Ladder", "Week");
        // A second Drill does not add a line: it raises the first Drill line to quantity 2 at its
        // Day price, so the total is 2 × 20 + 1 × 70 = 110.
        await Pick("Drill", "Week");
        Assert.Equal(2, vm.Lines.Count);
        Assert.Equal((2.0, 20.0, "Day"), (vm.Lines[0].Quantity, vm.Lines[0].UnitPrice, vm.Lines[0].PricingUnit));
        Assert.Equal((1.0, 70.0, "Week"), (vm.Lines[1].Quantity, vm.Lines[1].UnitPrice, vm.Lines[1].PricingUnit));
        Assert.Equal(110, vm.ContractTotal);

        await vm.SaveContractCommand.ExecuteAsync(null);
        var stored = Assert.Single(await TestApp.Get<ContractService>().GetAllAsync());
        Assert.Equal(("CN1", alice.ID, "Active", 110.0), (stored.ContractNo, stored.Customer_ID, stored.Status, stored.TotalAmount));
        var lines = await TestApp.Get<ContractLineService>().GetByContractAsync(stored.ID);
        // Ordering on whether the quantity is 1 puts the Drill line (2) ahead of the Ladder line
        // (1), since false sorts before true.
        Assert.Equal(new[] { (drill.ID, 2.0), (ladder.ID, 1.0) }, lines.Select(l => (l.Equipment_ID, l.Quantity)).OrderBy(l => l.Item2 == 1));

        // Saving returns to the contract list, whose view model then loads the new row.
        var shown = Rental.Vm<ContractsVM>(main);
        await TestApp.Until(() => shown.ContractsCount == 1);
        Assert.Equal(("CN1", "Alice Martin", 110.0), (shown.Contracts[0].ContractNo, shown.Contracts[0].FullName, shown.Contracts[0].TotalAmount));
    }

    [Fact]
    public async Task SaveIsRefusedWithoutLinesAndBeyondTheDemoLimit()
    {
        var main = await TestApp.LoginAsync();
        var drill = await Rental.EquipmentAsync("Drill", day: 20);
        var contracts = TestApp.Get<ContractService>();

        await Rental.Show<ContractsPage, ContractsVM>(main).AddContractCommand.ExecuteAsync(null);
        var vm = Rental.Vm<ContractsDetailVM>(main);
        // With no lines the save is refused with the MandatoryLine dialog and nothing is stored.
        await vm.SaveContractCommand.ExecuteAsync(null);
        Assert.True(Rental.WasShown("MandatoryLine"));
        Assert.Empty(await contracts.GetAllAsync());

        // Three stored contracts reach the demo limit, so a fourth is refused while the app is not
        // activated.
        for (var i = 0; i < 3; i++)
            await Rental.ContractAsync(Melvador.Data.AppDatabase.GuestCustomerId, (drill, 1));
        // A line is added first so the refusal comes from the limit, not from the missing line.
        vm.SelectEquipmentCommand.Execute((await TestApp.Get<EquipmentService>().SearchAsync("Drill"))[0]);
        await vm.SaveContractCommand.ExecuteAsync(null);
        Assert.True(Rental.WasShown("ActivationError"));
        Assert.Equal(3, (await contracts.GetAllAsync()).Count);

        // An arbitrary key does not activate the app, so the limit stays in force.
        Assert.False(LicenseService.Activate("not-a-key"));
        Assert.False(LicenseService.IsActivated());
    }

    [Fact]
    public async Task EditDropsADeletedLineAndDeleteRemovesTheContract()
    {
        var main = await TestApp.LoginAsync();
        var drill = await Rental.EquipmentAsync("Drill", day: 20);
        var ladder = await Rental.EquipmentAsync("Ladder", day: 15);
        var contract = await Rental.ContractAsync(Melvador.Data.AppDatabase.GuestCustomerId, (drill, 1), (ladder, 2));
        var list = Rental.Show<ContractsPage, ContractsVM>(main);
        await TestApp.Until(() => list.ContractsCount == 1);

        // The answer is queued before the menu command, whose action sheet takes it.
        TestApp.Answer(AppResources.Get("Edit"));
        await list.OpenContractMenuCommand.ExecuteAsync(list.Contracts[0]);
        var vm = Rental.Vm<ContractsDetailVM>(main);
        await TestApp.Until(() => vm.Lines.Count == 2);
        // 1 × 20 for the Drill plus 2 × 15 for the Ladder.
        Assert.Equal(50, vm.ContractTotal);
        await vm.DeleteLineCommand.ExecuteAsync(vm.Lines.Single(l => l.NameEquipment == "Ladder"));
        await vm.SaveContractCommand.ExecuteAsync(null);

        var line = Assert.Single(await TestApp.Get<ContractLineService>().GetByContractAsync(contract.ID));
        Assert.Equal(drill.ID, line.Equipment_ID);
        // The stored total is recomputed from the remaining Drill line alone.
        Assert.Equal(20, (await TestApp.Get<ContractService>().GetByIdAsync(contract.ID)).TotalAmount);

        // Saving showed a new list page, so its view model is fetched again.
        list = Rental.Vm<ContractsVM>(main);
        await TestApp.Until(() => list.ContractsCount == 1);
        // The first answer picks Delete from the menu, the second confirms it.
        TestApp.Answer(AppResources.Get("Delete"), AppResources.Get("Yes"));
        await list.OpenContractMenuCommand.ExecuteAsync(list.Contracts[0]);
        Assert.Empty(await TestApp.Get<ContractService>().GetAllAsync());
        Assert.Equal(0, list.ContractsCount);
    }

    [Fact]
    public async Task ContractPreviewPrintsAndCloses()
    {
        var main = await TestApp.LoginAsync();
        var alice = await Rental.CustomerAsync("Alice <b>Martin</b>");
        await Rental.ContractAsync(alice.ID, (await Rental.EquipmentAsync("Drill", day: 1234.5), 1));
        var list = Rental.Show<ContractsPage, ContractsVM>(main);
        await TestApp.Until(() => list.ContractsCount == 1);

        await list.PreviewContractCommand.ExecuteAsync(list.Contracts[0]);
        var html = await Rental.PrintAndCloseAsync<ContractsPage>(main);
        Assert.Contains("CN1", html);
        // The markup in the customer's name must appear HTML-encoded in the preview.
        Assert.Contains("Alice &lt;b&gt;Martin&lt;/b&gt;", html);
        // The amount is formatted with N2 in the current culture, as the preview is expected to
        // format it.
        Assert.Contains(1234.5.ToString("N2"), html);
        Assert.Contains("Drill", html);
    }
}
