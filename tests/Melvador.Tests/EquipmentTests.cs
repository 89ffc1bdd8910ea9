/*
 * Drives the equipment list and detail pages through their view models. A drill is added with an
 * image chosen through the file picker, then edited or deleted from the row menu. The picker's and
 * menu's choices are queued beforehand with TestApp.Answer. Each test checks both what the list
 * shows and what EquipmentService stored.
 */
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.ViewModels;
using Melvador.Views.Equipments;
using Melvador.Views.Main;

namespace Melvador.Tests;

public class EquipmentTests
{
    /// <summary>
    /// These fixed image bytes are written to a temporary file for the picker and compared byte for
    /// byte with what is listed and saved.
    /// </summary>
    static readonly byte[] Png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGNgYGD4DwABBAEAwS2OUAAAAABJRU5ErkJggg==");

    /// <summary>
    /// Loads the list page into the main page's content area and waits until its background load
    /// reports the expected count.
    /// </summary>
    static async Task<EquipmentsVM> ShowEquipments(MainPage main, int count)
    {
        main.LoadPage(TestApp.Get<EquipmentsPage>());
        var vm = (EquipmentsVM)Assert.IsType<EquipmentsPage>(main.Content()).BindingContext;
        await TestApp.Until(() => vm.EquipmentsCount == count);
        return vm;
    }

    /// <summary>Adds a drill with an image picked through the file picker; returns the list shown after saving.</summary>
    static async Task<EquipmentsVM> AddDrill(MainPage main)
    {
        var list = await ShowEquipments(main, 0);
        await list.AddEquipmentCommand.ExecuteAsync(null);
        var detail = (EquipmentsDetailVM)Assert.IsType<EquipmentsDetailPage>(main.Content()).BindingContext;
        detail.Code = "DR-01";
        detail.Name = "Power Drill";
        detail.Category = "Tools";
        detail.PricePerDay = 25;
        detail.Quantity = 4;
        // A GUID file name keeps each run's file separate. Its path is queued as the answer the
        // picker takes when PickImageCommand runs.
        var image = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        File.WriteAllBytes(image, Png);
        TestApp.Answer(image);
        await detail.PickImageCommand.ExecuteAsync(null);
        await detail.SaveEquipmentCommand.ExecuteAsync(null);

        // Saving replaces the content with a new list page, so its view model is read again rather
        // than reusing the one from before.
        var shown = (EquipmentsVM)Assert.IsType<EquipmentsPage>(main.Content()).BindingContext;
        await TestApp.Until(() => shown.EquipmentsCount == 1);
        return shown;
    }

    [Fact]
    public async Task AddedEquipmentIsListedWithItsBranchAndImage()
    {
        var main = await TestApp.LoginAsync();
        var list = await AddDrill(main);

        var row = Assert.Single(list.Equipments);
        Assert.Equal(("Power Drill", "DR-01", "Main", 4d, 25d), (row.Name, row.Code, row.NameBranch, row.Quantity, row.PricePerDay));
        Assert.Equal(Png, row.ImageData);
        // The saved row is looked up by its branch ID, the same ID the edit test checks after
        // saving.
        var saved = Assert.Single(await TestApp.Get<EquipmentService>().GetByBranchAsync("7D98761A-D9E7-4D07-8FBC-6131A1E89635"));
        Assert.Equal(("Tools", true), (saved.Category, saved.IsActive));
        Assert.Equal(Png, saved.ImageData);
    }

    [Fact]
    public async Task EditFromTheMenuSavesTheChangesAndKeepsBranchAndImage()
    {
        var main = await TestApp.LoginAsync();
        var list = await AddDrill(main);
        var id = list.Equipments[0].ID;

        // The menu choice is queued before the menu opens. The detail page loads the row in the
        // background, hence the wait on Name before any edit.
        TestApp.Answer(AppResources.Get("Edit"));
        await list.OpenEquipmentMenuCommand.ExecuteAsync(list.Equipments[0]);
        var detail = (EquipmentsDetailVM)Assert.IsType<EquipmentsDetailPage>(main.Content()).BindingContext;
        await TestApp.Until(() => detail.Name == "Power Drill");
        detail.PricePerDay = 30;
        detail.Status = "Rented";
        await detail.SaveEquipmentCommand.ExecuteAsync(null);

        var shown = await ShowEquipments(main, 1);
        Assert.Equal(30, shown.Equipments[0].PricePerDay);
        var saved = await TestApp.Get<EquipmentService>().GetByIdAsync(id);
        // Only the price and status were edited. The quantity, branch and image must come through
        // the save unchanged.
        Assert.Equal((30d, "Rented", 4d), (saved.PricePerDay, saved.Status, saved.Quantity));
        Assert.Equal("7D98761A-D9E7-4D07-8FBC-6131A1E89635", saved.Branch_ID);
        Assert.Equal(Png, saved.ImageData);
    }

    [Fact]
    public async Task DeleteFromTheMenuRemovesTheEquipment()
    {
        var main = await TestApp.LoginAsync();
        var list = await AddDrill(main);
        var id = list.Equipments[0].ID;

        // Two answers, taken in order: the menu choice, then the confirmation.
        TestApp.Answer(AppResources.Get("Delete"), AppResources.Get("Yes"));
        await list.OpenEquipmentMenuCommand.ExecuteAsync(list.Equipments[0]);

        // The same list view model drops the row without being shown again.
        Assert.Equal(0, list.EquipmentsCount);
        Assert.Null(await TestApp.Get<EquipmentService>().GetByIdAsync(id));
    }
}
