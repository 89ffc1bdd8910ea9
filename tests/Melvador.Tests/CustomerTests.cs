/*
 * Tests the customers list and detail pages through their view models while checking the rows
 * CustomerService stored. TwoCustomers logs in, shows the list (holding only the seeded Guest),
 * adds two customers through the detail page and waits until the shown list counts three. Menu
 * choices and confirmations are answered by queuing them with TestApp.Answer before the menu
 * command runs, and the last test changes the logged-in role's permissions to see an edit refused.
 */
using Melvador.Host;
using Melvador.Models;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.State;
using Melvador.ViewModels;
using Melvador.Views.Customers;
using Melvador.Views.Main;

namespace Melvador.Tests;

public class CustomerTests
{
    /// <summary>Shows the customers list as the sidebar does and waits for its load.</summary>
    static async Task<CustomersVM> ShowCustomers(MainPage main, int count)
    {
        // The count is waited for because the list loads after the page's Loaded event.
        main.LoadPage(TestApp.Get<CustomersPage>());
        var vm = (CustomersVM)Assert.IsType<CustomersPage>(main.Content()).BindingContext;
        await TestApp.Until(() => vm.CustomersCount == count);
        return vm;
    }

    static async Task AddCustomer(MainPage main, CustomersVM list, string name, string phone, string email)
    {
        await list.AddCustomerCommand.ExecuteAsync(null);
        // Adding replaces the list with the detail page, whose view model takes the fields before
        // saving.
        var detail = (CustomersDetailVM)Assert.IsType<CustomersDetailPage>(main.Content()).BindingContext;
        detail.CustomerFullName = name;
        detail.CustomerPhone = phone;
        detail.CustomerEmail = email;
        await detail.SaveCustomerCommand.ExecuteAsync(null);
    }

    /// <summary>The list with the seeded Guest and two added customers.</summary>
    static async Task<(MainPage, CustomersVM)> TwoCustomers()
    {
        var main = await TestApp.LoginAsync();
        var list = await ShowCustomers(main, 1);
        await AddCustomer(main, list, "Joanna Smith", "0550111222", "jo@mail.test");
        await AddCustomer(main, list, "Karim Haddad", "0660333444", "karim@mail.test");
        // Saving returns to a list page, so its view model is read again instead of reusing the
        // first one.
        var shown = (CustomersVM)Assert.IsType<CustomersPage>(main.Content()).BindingContext;
        await TestApp.Until(() => shown.CustomersCount == 3);
        return (main, shown);
    }

    static Customer Row(CustomersVM list, string name) => list.Customers.Single(c => c.FullName == name);

    [Fact]
    public async Task AddedCustomersAreListedCountedAndSaved()
    {
        var (_, list) = await TwoCustomers();

        Assert.Equal(new[] { "Guest", "Joanna Smith", "Karim Haddad" }, list.Customers.Select(c => c.FullName));
        var saved = await TestApp.Get<CustomerService>().GetByIdAsync(Row(list, "Karim Haddad").ID);
        Assert.Equal(("0660333444", "karim@mail.test", true), (saved.Phone, saved.Email, saved.IsActive));
        Assert.Equal(TestApp.Get<AppState>().Branch_ID, saved.Branch_ID);
    }

    [Fact]
    public async Task SearchTextNarrowsTheListAndItsCount()
    {
        var (_, list) = await TwoCustomers();

        // Surrounding spaces and case are ignored: "ANN" matches only "Joanna Smith".
        list.SearchText = "  ANN ";
        Assert.Equal("Joanna Smith", Assert.Single(list.Customers).FullName);
        Assert.Equal(1, list.CustomersCount);

        // The search also matches the phone number.
        list.SearchText = "0660";
        Assert.Equal("Karim Haddad", Assert.Single(list.Customers).FullName);

        // An empty search shows all three customers again.
        list.SearchText = "";
        Assert.Equal(3, list.CustomersCount);
    }

    [Fact]
    public async Task EditFromTheMenuSavesTheChanges()
    {
        var (main, list) = await TwoCustomers();
        var id = Row(list, "Joanna Smith").ID;

        TestApp.Answer(AppResources.Get("Edit"));
        await list.OpenCustomerMenuCommand.ExecuteAsync(Row(list, "Joanna Smith"));
        var detail = (CustomersDetailVM)Assert.IsType<CustomersDetailPage>(main.Content()).BindingContext;
        await TestApp.Until(() => detail.CustomerFullName == "Joanna Smith");
        Assert.Equal("0550111222", detail.CustomerPhone);
        detail.CustomerFullName = "Joanna Brown";
        await detail.SaveCustomerCommand.ExecuteAsync(null);

        // Showing the list anew reloads it from the stored rows.
        var shown = await ShowCustomers(main, 3);
        Assert.Contains(shown.Customers, c => c.FullName == "Joanna Brown");
        var saved = await TestApp.Get<CustomerService>().GetByIdAsync(id);
        Assert.Equal(("Joanna Brown", "jo@mail.test"), (saved.FullName, saved.Email));
        // The edit updated the existing row instead of adding one.
        Assert.Equal(3, (await TestApp.Get<CustomerService>().GetAllAsync()).Count);
    }

    [Fact]
    public async Task DeleteRemovesOnlyWhenConfirmed()
    {
        var (_, list) = await TwoCustomers();
        var service = TestApp.Get<CustomerService>();
        var karim = Row(list, "Karim Haddad");

        // Only the menu choice is queued; the confirmation gets no Yes, so nothing is deleted.
        TestApp.Answer(AppResources.Get("Delete"));
        await list.OpenCustomerMenuCommand.ExecuteAsync(karim);
        Assert.Equal(3, list.CustomersCount);
        Assert.NotNull(await service.GetByIdAsync(karim.ID));

        TestApp.Answer(AppResources.Get("Delete"), AppResources.Get("Yes"));
        await list.OpenCustomerMenuCommand.ExecuteAsync(karim);
        Assert.Equal(2, list.CustomersCount);
        Assert.DoesNotContain(list.Customers, c => c.ID == karim.ID);
        Assert.Null(await service.GetByIdAsync(karim.ID));
    }

    [Fact]
    public async Task EditWithoutThePermissionIsDenied()
    {
        var (main, list) = await TwoCustomers();
        var roles = TestApp.Get<RoleService>();
        // The logged-in user's role is the only role in the database.
        var role = (await roles.GetAllAsync()).Single();
        // Swapping the token for a longer name takes away EditCustomers while keeping the rest of
        // the list unchanged.
        role.Auth = role.Auth.Replace("EditCustomers,", "EditCustomersNotes,");
        await roles.UpdateAsync(role);
        // Logging in again makes the changed role the session's permissions.
        Assert.True(await TestApp.Get<AuthService>().LoginAsync("admin", "admin"));
        // Cleared so that only dialogs from the edit attempt are checked below.
        StandInUser.Shown.Clear();

        TestApp.Answer(AppResources.Get("Edit"));
        await list.OpenCustomerMenuCommand.ExecuteAsync(Row(list, "Joanna Smith"));

        await TestApp.Until(() => StandInUser.Shown.Any(s => s.StartsWith("Access Denied")));
        // The detail page was not opened: the same list view model is still shown.
        Assert.Same(list, main.Content().BindingContext);
    }
}
