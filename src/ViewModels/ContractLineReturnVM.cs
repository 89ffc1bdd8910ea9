/*
 * View model for recording equipment returns against one contract's lines. It is built with a
 * contract id, takes its services from the MAUI container, and LoadAsync fills in the contract
 * number, the lines and the existing returns, in that order. Changing the line, the quantity or
 * the return type recomputes ChargeAmount. Adding a return saves it, resets the inputs and reloads
 * both lists, and going back swaps the main page's content to the contracts list.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Models;
using Melvador.Repositories.Interfaces;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.Views.Contracts;
using Melvador.Views.Main;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;
using Melvador.State;
namespace Melvador.ViewModels
{
    public partial class ContractLineReturnVM : ObservableObject
    {
        /// <summary>
        /// Every load and lookup filters by this id, which the constructor sets.
        /// </summary>
        public string ContractId { get; set; }
        private readonly ContractService _contractService;
        private readonly ContractLineService _contractLineService;
        private readonly ContractLineReturnService _contractLineReturnService;
        /// <summary>
        /// Supplies the User_Id recorded on each new return.
        /// </summary>
        private readonly AppState _appState;
        [ObservableProperty]
        private string contractNo;

        public ObservableCollection<ContractLineList> ContractLineList { get; set; } = new();
        public ObservableCollection<ContractLineReturnList> ContractLineReturnList { get; set; } = new();

        /// <summary>
        /// The three localized choices are built once per instance, and the first one, Normal, is
        /// the default both at start and after each add.
        /// </summary>
        public ObservableCollection<EquipmentReturnTypeItem> EquipmentReturnTypeList { get; } =
         new ObservableCollection<EquipmentReturnTypeItem>
         {
             new() { Value = EquipmentReturnType.Normal , Text= AppResources.Get("Normal") },
             new() { Value = EquipmentReturnType.Damaged, Text= AppResources.Get("Damaged") },
             new() { Value = EquipmentReturnType.Lost , Text= AppResources.Get("Lost")}
         };
        [ObservableProperty]
        private EquipmentReturnTypeItem selectedReturnType;
        partial void OnSelectedReturnTypeChanged(EquipmentReturnTypeItem value)
        {
            CalcChargeAmount();
        }
        [ObservableProperty]
        private ContractLineList selectedLine;
        /// <summary>
        /// The null check covers the reset in AddReturnAsync. Qty is set to the line's full
        /// quantity, and CalcChargeAmount is then called directly because OnQtyChanged does not
        /// fire when the quantity is unchanged.
        /// </summary>
        partial void OnSelectedLineChanged(ContractLineList value)
        {
            if (value == null) return;
            Qty = value.Qty;
            CalcChargeAmount();
        }

        [ObservableProperty]
        private double qty;
        partial void OnQtyChanged(double value)
        {
            CalcChargeAmount();
        }

        [ObservableProperty]
        private double chargeAmount;

        [ObservableProperty]
        private DateTime returnDate = DateTime.Today;

        [ObservableProperty]
        private string notes;

        /// <summary>
        /// Damaged and Lost charge Qty × Refund, so 3 units with a Refund of 50 give 150, while
        /// Normal gives 0. With no line, a Qty of 0 or less, or no return type, ChargeAmount keeps
        /// its previous value.
        /// </summary>
        void CalcChargeAmount()
        {
            if (SelectedLine == null || Qty <= 0) return;
            switch (SelectedReturnType?.Value)
            {
                case EquipmentReturnType.Damaged:
                    ChargeAmount = Qty * SelectedLine.Refund;
                    break;
                case EquipmentReturnType.Lost:
                    ChargeAmount = Qty * SelectedLine.Refund;
                    break;
                case EquipmentReturnType.Normal:
                    ChargeAmount = 0;
                    break;
            }
        }

        /// <summary>
        /// The null-forgiving accesses require the app to already have a handler. Setting the
        /// default return type here runs CalcChargeAmount, which returns early because no line is
        /// selected yet.
        /// </summary>
        public ContractLineReturnVM(string contractId)
        {
            var services = Application.Current!.Handler!.MauiContext!.Services;
            _contractService = services.GetRequiredService<ContractService>();
            _contractLineService = services.GetRequiredService<ContractLineService>();
            _contractLineReturnService = services.GetRequiredService<ContractLineReturnService>();
            _appState = services.GetRequiredService<AppState>();

            ContractId = contractId;
            SelectedReturnType = EquipmentReturnTypeList.First();
        }

        [RelayCommand]
        public async Task LoadAsync()
        {
            await LoadContractNo();
            await LoadContractLines();
            await LoadEquipmentReturns();
        }
        private async Task LoadContractNo()
        {
            if (string.IsNullOrWhiteSpace(ContractId)) return;
            var contract = await _contractService.GetByIdAsync(ContractId);
            ContractNo = contract.ContractNo;
        }
        private async Task LoadContractLines()
        {
            // Clearing first keeps repeated loads from duplicating entries.
            ContractLineList.Clear();
            var items = await _contractLineService.GetByContractIdAsync(ContractId);
            foreach (var item in items)
            {
                ContractLineList.Add(item);
            }
        }
        private async Task LoadEquipmentReturns()
        {
            ContractLineReturnList.Clear();
            var items = await _contractLineReturnService.GetByContractIdAsync(ContractId);
            foreach (var item in items)
                ContractLineReturnList.Add(item);
        }

        /// <summary>
        /// The same guard as CalcChargeAmount, so nothing is saved without a line and a positive
        /// quantity. TypeReturned stores the enum name, for example "Damaged".
        /// </summary>
        [RelayCommand]
        private async Task AddReturnAsync()
        {
            if (SelectedLine == null || Qty <= 0) return;
            var entity = new ContractLineReturn
            {
                User_ID = _appState.User_Id,
                ID = Guid.NewGuid().ToString(),
                ContractLine_ID = SelectedLine.ID,
                Qty = Qty,
                TypeReturned = SelectedReturnType.Value.ToString(),
                ChargeAmount = ChargeAmount,
                ReturnDate = ReturnDate,
                Notes = Notes
            };
            await _contractLineReturnService.AddAsync(entity);
            // Once SelectedLine is null, setting Qty to 0 leaves ChargeAmount untouched, which is
            // why ChargeAmount is zeroed explicitly afterwards.
            SelectedLine = null;
            Qty = 0;
            SelectedReturnType = EquipmentReturnTypeList.First();
            ChargeAmount = 0;
            Notes = string.Empty;
            // Both lists are reloaded so the view shows the stored state after the insert.
            await LoadContractLines();
            await LoadEquipmentReturns();
        }

        /// <summary>
        /// A null item is ignored, and deletion goes ahead only on the confirm button. Only the
        /// returns list is reloaded afterwards.
        /// </summary>
        [RelayCommand]
        private async Task DeleteReturnAsync(ContractLineReturnList item)
        {
            if (item == null) return;
            bool answer = await Shell.Current.DisplayAlert(
                AppResources.Get("Confirm"),
                AppResources.Get("DeleteRecordConfirm"),
                AppResources.Get("Yes"), AppResources.Get("Cancel"));
            if (!answer) return;
            await _contractLineReturnService.DeleteByIdAsync(item.ID);
            await LoadEquipmentReturns();
        }

        /// <summary>
        /// Does its work synchronously and returns a completed task so it fits the async command
        /// signature.
        /// </summary>
        [RelayCommand]
        private Task GoToBack()
        {
            OpenContractsPage();
            return Task.CompletedTask;
        }

        /// <summary>
        /// A new ContractsVM is created directly instead of being resolved. If the "MainPageRef"
        /// resource is missing or is not a MainPage, nothing happens.
        /// </summary>
        private void OpenContractsPage()
        {
            var page = new ContractsPage(new ContractsVM());
            if (Application.Current!.Resources.TryGetValue("MainPageRef", out var mainPageObj)
                && mainPageObj is MainPage mainPage)
                mainPage.LoadPage(page);
        }
    }
}
