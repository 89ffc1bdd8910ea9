/*
 * A view model for the dashboard statistics. The constructor takes four services from the app and
 * starts one background load. That load fills money totals, inventory figures and two lists. Each
 * value is awaited in turn and set as it arrives, so the view fills in stages.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Melvador.Models;
using Melvador.Services;
using System.Collections.ObjectModel;

namespace Melvador.ViewModels;

public partial class StaticsDetailVM : ObservableObject
{
    private readonly TransactionService _transactionService;
    private readonly EquipmentService _equipmentService;
    private readonly ContractLineService _contractLineService;
    private readonly ContractService _contractService;

    [ObservableProperty] private double totalRevenue;
    [ObservableProperty] private double totalMonth;
    [ObservableProperty] private double totalWeek;
    [ObservableProperty] private double totalDueAmount;
    [ObservableProperty] private double availableInventory;
    [ObservableProperty] private double rentedInventory;
    [ObservableProperty] private double inventoryRatio;

    public ObservableCollection<TopEquipments> TopEquipments { get; } = new();
    public ObservableCollection<ContractList> RecentContracts { get; } = new();

    public StaticsDetailVM()
    {
        // The app must already have a handler here, or the null-forgiving chain throws.
        var services = Application.Current!.Handler!.MauiContext!.Services;
        _transactionService = services.GetRequiredService<TransactionService>();
        _equipmentService = services.GetRequiredService<EquipmentService>();
        _contractLineService = services.GetRequiredService<ContractLineService>();
        _contractService = services.GetRequiredService<ContractService>();

        // Not awaited: if a query fails, that value and every later one keep their defaults and
        // the error goes unobserved.
        _ = LoadStatics();
    }

    private async Task LoadStatics()
    {
        TotalRevenue = await _transactionService.GetTotalPaid();
        // The 30- and 7-day spans feed the month and week totals.
        TotalMonth = await _transactionService.GetPaid(30);
        TotalWeek = await _transactionService.GetPaid(7);
        TotalDueAmount = await _transactionService.GetTotalDueAmount();

        // Cleared before refilling, so reloading shows only the latest results, not appended
        // duplicates.
        TopEquipments.Clear();
        foreach (var item in await _equipmentService.GetTopEquipments())
            TopEquipments.Add(item);

        // Ratio example: 12 rented out of a stock of 48 gives 0.25; with no stock the ratio is 0
        // rather than a division by zero.
        AvailableInventory = await _equipmentService.GetAvailableInventory();
        RentedInventory = await _contractLineService.GetRentedInventory();
        // AvailableInventory is the whole stock, rented units included.
        InventoryRatio = AvailableInventory > 0 ? RentedInventory / AvailableInventory : 0;

        RecentContracts.Clear();
        foreach (var item in await _contractService.GetRecentContracts())
            RecentContracts.Add(item);
    }
}
