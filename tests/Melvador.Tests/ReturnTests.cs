/*
 * Walks a damaged return through ContractLineReturnVM. The page opens from the contracts menu, and
 * a line, a return type and a quantity are chosen. The charge is computed from these, the return
 * is added, and it is deleted after confirmation.
 */
using Melvador.Models;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.ViewModels;
using Melvador.Views.Contracts;

namespace Melvador.Tests;

public class ReturnTests
{
    [Fact]
    public async Task DamagedReturnIsChargedListedAndDeleted()
    {
        var main = await TestApp.LoginAsync();
        // RefundDefault is 25 per unit, which sets the charge for damaged units.
        var drill = await Rental.EquipmentAsync("Drill", day: 20, refund: 25);
        var contract = await Rental.ContractAsync(Melvador.Data.AppDatabase.GuestCustomerId, (drill, 5));
        var list = Rental.Show<ContractsPage, ContractsVM>(main);
        await TestApp.Until(() => list.ContractsCount == 1);

        TestApp.Answer(AppResources.Get("ReturnEquipments"));
        await list.OpenContractMenuCommand.ExecuteAsync(list.Contracts[0]);
        Assert.IsType<ContractLineReturnPage>(main.Content());
        var vm = Rental.Vm<ContractLineReturnVM>(main);
        await TestApp.Until(() => vm.ContractLineList.Count == 1 && vm.ContractNo == "CN1");
        Assert.Equal(5, vm.ContractLineList[0].Qty);

        vm.SelectedLine = vm.ContractLineList[0];
        vm.SelectedReturnType = vm.EquipmentReturnTypeList.Single(t => t.Value == EquipmentReturnType.Damaged);
        vm.Qty = 2;
        // The charge is 2 damaged units times 25, which gives 50.
        Assert.Equal(50, vm.ChargeAmount);
        await vm.AddReturnCommand.ExecuteAsync(null);

        var item = Assert.Single(vm.ContractLineReturnList);
        Assert.Equal(("Drill", 2.0, AppResources.Get("Damaged"), 50.0), (item.EquipmentName, item.Qty, item.TypeReturnedText, item.ChargeAmount));
        // After the return, the line's outstanding quantity drops from 5 to 3.
        Assert.Equal(3, vm.ContractLineList[0].Qty);

        // The confirmation is queued before DeleteReturnCommand asks for it.
        TestApp.Answer(AppResources.Get("Yes"));
        await vm.DeleteReturnCommand.ExecuteAsync(item);
        Assert.Empty(vm.ContractLineReturnList);
        Assert.Empty(await TestApp.Get<ContractLineReturnService>().GetByContractIdAsync(contract.ID));
    }
}
