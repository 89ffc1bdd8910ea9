/*
 * Backs the contract edit screen. A nonblank id loads an existing contract and its lines, while a
 * blank id asks for a new contract number. The user picks a customer and adds equipment lines from
 * live searches. A line's Total is Quantity × UnitPrice × Duration, and handlers on the Lines
 * collection and on each line keep ContractTotal equal to their sum. Saving validates the form,
 * writes the contract header, then deletes and re-inserts all lines under the contract id before
 * returning to the contracts list. Page changes go through the MainPage instance stored in
 * application resources under MainPageRef.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Data;
using Melvador.Models;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.State;
using Melvador.Views.Main;
using Microsoft.Extensions.DependencyInjection;
using MySql.Data.MySqlClient;

namespace Melvador.ViewModels;

[QueryProperty(nameof(Id), "id")]
public partial class ContractsDetailVM : ObservableObject
{
    #region Start

    /// <summary>
    /// Data services are resolved in the constructor, and AppState supplies the branch, user and
    /// activation flag used when saving.
    /// </summary>
    private readonly ContractService _contractService;
    private readonly ContractLineService _contractLineService;
    private readonly CustomerService _customerService;
    private readonly EquipmentService _equipmentService;
    private readonly AppState _appState;

    /// <summary>
    /// Set while LoadAllAsync runs, so that assigning Id from the loaded contract does not re-enter
    /// OnIdChanged and start a second load.
    /// </summary>
    private bool _isLoading;

    [ObservableProperty]
    private string id;

    [ObservableProperty]
    private string branch_ID;

    [ObservableProperty]
    private string customer_ID;

    [ObservableProperty]
    private string contractNo;

    /// <summary>
    /// Статус элемента основной таблицы
    /// </summary>
    [ObservableProperty]
    private string status = "Active";

    [ObservableProperty]
    private string notes;

    /// <summary>
    /// For a new contract this is the moment the view model was created; a loaded contract replaces
    /// it with the stored value.
    /// </summary>
    [ObservableProperty]
    private DateTime createdAt = DateTime.Now;

    /// <summary>
    /// Customer written on save. It starts as the guest customer and is replaced by SelectCustomer
    /// or by the loaded contract's customer, whereas Customer_ID is set only from the loaded
    /// contract.
    /// </summary>
    [ObservableProperty]
    private string customer_id;

    [ObservableProperty]
    private string fullName;

    /// <summary>
    /// Выобор заказчика
    /// </summary>
    [ObservableProperty]
    private string customerSearchText;

    public ObservableCollection<Customer> Customers { get; } = [];

    /// <summary>
    /// Выбор оборудования
    /// </summary>
    [ObservableProperty]
    private string equipmentSearchText;

    public ObservableCollection<EquipmentList> Equipments { get; } = [];

    /// <summary>
    /// Выбор тарифа оборудования
    /// </summary>
    public ObservableCollection<KeyTextItem> PricingUnitList { get; } =
    [
        new KeyTextItem { Key = "Hour", Text = AppResources.Get("Hour") },
        new KeyTextItem { Key = "Day", Text = AppResources.Get("Day") },
        new KeyTextItem { Key = "Week", Text = AppResources.Get("Week") },
        new KeyTextItem { Key = "Month", Text = AppResources.Get("Month") }
    ];

    /// <summary>
    /// Задать тариф оборудования (выбраный)
    /// </summary>
    [ObservableProperty]
    private string pricingUnit;

    /// <summary>
    /// Decides which price column and unit new equipment lines take, and defaults to Day in the
    /// constructor.
    /// </summary>
    [ObservableProperty]
    private KeyTextItem selectedPricingUnit;

    /// <summary>
    /// Список статусов
    /// </summary>
    public ObservableCollection<KeyTextItem> StatusList { get; } =
    [
        new KeyTextItem { Key = "Active", Text = AppResources.Get("Active") },
        new KeyTextItem { Key = "Pending", Text = AppResources.Get("Pending") },
        new KeyTextItem { Key = "Closed", Text = AppResources.Get("Closed") }
    ];

    /// <summary>
    /// Статус (выбрный)
    /// </summary>
    [ObservableProperty]
    private KeyTextItem selectedStatus;

    /// <summary>
    /// Общая сумма заказа
    /// </summary>
    [ObservableProperty]
    private double contractTotal;

    /// <summary>
    /// Таблица со строками заказа
    /// </summary>
    public ObservableCollection<ContractLineVM> Lines { get; } = [];

    /// <summary>
    /// Services come from the running MAUI app's container rather than the constructor's
    /// parameters, so Application.Current and its handler must already exist. New instances start
    /// as a guest-customer contract with Active status and Day pricing.
    /// </summary>
    public ContractsDetailVM()
    {
        var services = Application.Current.Handler.MauiContext.Services;

        _contractService = services.GetRequiredService<ContractService>();
        _contractLineService = services.GetRequiredService<ContractLineService>();
        _customerService = services.GetRequiredService<CustomerService>();
        _equipmentService = services.GetRequiredService<EquipmentService>();
        _appState = services.GetRequiredService<AppState>();
        Branch_ID = _appState.Branch_ID;

        Customer_id = AppDatabase.GuestCustomerId;
        FullName = AppResources.Get("GuestCustomer");

        // Adding, removing or clearing lines refreshes ContractTotal, while changes inside a line
        // are covered by the PropertyChanged handlers attached where each line is created.
        Lines.CollectionChanged += (_, __) => RecalculateTotal();

        // Значения по умолчанию
        SelectedStatus = StatusList.FirstOrDefault(s => s.Key == "Active");
        SelectedPricingUnit = PricingUnitList.FirstOrDefault(p => p.Key == "Day");
    }

    private async Task PrepareNewContractAsync()
    {
        ContractNo = await _contractService.NewContractNo();
    }
    #endregion


    #region Загрузка всего

    /// <summary>
    /// Runs when Shell passes the id query value or any other assignment changes Id. A nonblank id
    /// loads that contract and a blank one prepares a fresh contract. Both loads are discarded
    /// tasks, so their exceptions are not observed here.
    /// </summary>
    partial void OnIdChanged(string value)
    {
        if(_isLoading)
            return;

        if(!string.IsNullOrWhiteSpace(value))
        {
            _ = LoadAllAsync(value);
            return;
        }

        _ = LoadLookupsAsync();
    }

    /// <summary>
    /// The header loads first and the lines second, and both finish before the flag is cleared.
    /// </summary>
    private async Task LoadAllAsync(string contractId)
    {
        _isLoading = true;

        await LoadContractAsync(contractId);
        await LoadLinesAsync(contractId);

        _isLoading = false;
    }
    #endregion


    #region Загрузка контракта

    /// <summary>
    /// Returns without changes when the id is unknown, leaving the constructor defaults.
    /// SelectedStatus becomes null if the stored status is not Active, Pending or Closed. With a
    /// blank Customer_ID the guest customer set in the constructor remains.
    /// </summary>
    private async Task LoadContractAsync(string contractId)
    {
        var contract = await _contractService.GetByIdAsync(contractId);
        if(contract == null) return;

        // Status
        SelectedStatus = StatusList.FirstOrDefault(s => s.Key == contract.Status);

        // Базовые поля
        Id = contract.ID;
        Branch_ID = contract.Branch_ID;
        Customer_ID = contract.Customer_ID;
        ContractNo = contract.ContractNo;
        Status = contract.Status;
        Notes = contract.Notes;
        CreatedAt = contract.CreatedAt;

        // Заказчик
        if(!string.IsNullOrWhiteSpace(contract.Customer_ID))
        {
            var customer = await _customerService.GetByIdAsync(contract.Customer_ID);
            FullName = customer.FullName;
            Customer_id = customer.ID;
        }
    }
    #endregion


    #region Загрузка строк контракта

    /// <summary>
    /// Rebuilds Lines from storage, fetching each equipment record in turn to show its name. Total
    /// is derived on load: for example, 2 units at 50 for 3 periods gives 300. Each Lines.Add and
    /// the final call both update ContractTotal.
    /// </summary>
    private async Task LoadLinesAsync(string contractId)
    {
        Lines.Clear();

        var lines = await _contractLineService.GetByContractAsync(contractId);

        foreach(var line in lines)
        {
            var equipment = await _equipmentService.GetByIdAsync(line.Equipment_ID);
            var vm = new ContractLineVM
            {
                ID = line.ID,
                NameEquipment = equipment.Name,
                Status = line.Status,
                Equipment_ID = equipment.ID,
                UnitPrice = line.UnitPrice,
                Quantity = line.Quantity,
                Duration = line.Duration,
                PricingUnit = line.PricingUnit,
                StartDate = line.StartDate,
                Total = line.Quantity * line.UnitPrice * line.Duration,
                ExpectedReturnDate = line.ExpectedReturnDate
            };

            vm.PropertyChanged += (_, __) => RecalculateTotal();
            Lines.Add(vm);
        }

        RecalculateTotal();
    }
    #endregion


    #region Выбор заказчика, добавление оборудования в заказ

    /// <summary>
    /// Picking a result sets the customer used on save and clears the search text, which in turn
    /// empties the result list through LoadCustomersAsync.
    /// </summary>
    [RelayCommand]
    public void SelectCustomer(Customer value)
    {
        Customer_id = value.ID;
        FullName = value.FullName;
        CustomerSearchText = "";
    }

    partial void OnCustomerSearchTextChanged(string value)
    {
        _ = LoadCustomersAsync(value);
    }

    /// <summary>
    /// Загрузка данных покупателя
    /// </summary>
    private async Task LoadCustomersAsync(string value)
    {
        // Clearing before the blank check empties results as soon as the box is cleared. The
        // second clear after the await drops anything an overlapping search added meanwhile, so
        // the list ends with the results of whichever search finished last.
        Customers.Clear();

        if(string.IsNullOrWhiteSpace(value))
            return;

        var items = await _customerService.SearchAsync(value);

        Customers.Clear();
        foreach(var item in items)
        {
            Customers.Add(item);
        }
    }

    [RelayCommand]
    public void AddNewCustomer()
    {
        OpenCustomerDetail();
    }

    /// <summary>
    /// Opens the customer editor with ReturnPage DetailContract, where an empty id means a new
    /// customer. If no MainPage is registered under MainPageRef, nothing is shown.
    /// </summary>
    private void OpenCustomerDetail(string id = "")
    {
        var page = new Views.Customers.CustomersDetailPage(new CustomersDetailVM
        {
            Id = id,
            ReturnPage = "DetailContract"
        });

        if(Application.Current.Resources.TryGetValue("MainPageRef", out var main))
        {
            if(main is MainPage mainpage)
            {
                mainpage.LoadPage(page);
            }
        }
    }

    partial void OnEquipmentSearchTextChanged(string value)
    {
        _ = LoadEquipmentAsync(value);
    }

    /// <summary>
    /// Uses the same clear, search, clear-and-fill steps as LoadCustomersAsync, so the last search
    /// to finish fills the list.
    /// </summary>
    private async Task LoadEquipmentAsync(string value)
    {
        Equipments.Clear();

        if(string.IsNullOrWhiteSpace(value))
            return;

        var items = await _equipmentService.SearchAsync(value);

        Equipments.Clear();
        foreach(var item in items)
        {
            Equipments.Add(item);
        }
    }

    [RelayCommand]
    public void SelectEquipment(EquipmentList value)
    {
        AddSelectedEquipmentLine(value);
    }

    #endregion OnPropertyChanged


    #region Выпадающие списки

    /// <summary>
    /// Загрузка данных выпадающих списков
    /// </summary>
    private async Task LoadLookupsAsync()
    {
        // A new contract gets its number from the service and starts with empty search results.
        await PrepareNewContractAsync();
        Customers.Clear();
        Equipments.Clear();
    }
    #endregion


    #region Оборудование

    /// <summary>
    /// Null selections are ignored. Equipment already in Lines is not added twice: its Quantity
    /// rises by one and its Total is recomputed, so price 50 and duration 2 going from quantity 1
    /// to 2 gives 200.
    /// </summary>
    private void AddSelectedEquipmentLine(EquipmentList equipment)
    {
        if(equipment == null)
            return;

        // Проверка на дублирование
        var existingLine = Lines.FirstOrDefault(l =>
            l.Equipment_ID != null &&
            l.Equipment_ID == equipment.ID);

        if(existingLine != null)
        {
            existingLine.Quantity += 1;
            existingLine.Total = existingLine.UnitPrice * existingLine.Quantity * existingLine.Duration;
            RecalculateTotal();
            return;
        }

        // Цена выбраного тарифа
        var priceForSelectedUnit = SelectedPricingUnit.Key switch
        {
            "Day" => equipment.PricePerDay,
            "Hour" => equipment.PricePerHour,
            "Week" => equipment.PricePerWeek,
            "Month" => equipment.PricePerMonth,
            _ => equipment.PricePerDay
        };

        // UnitPrice comes from the switch above, which falls back to the daily price for any
        // unrecognised key. A new line covers one unit for one period, starts today, is due back
        // tomorrow and takes its status from the equipment.
        var vm = new ContractLineVM
        {
            Equipment_ID = equipment.ID,
            NameEquipment = equipment.Name,
            Status = equipment.Status,
            UnitPrice = priceForSelectedUnit,
            PricingUnit = SelectedPricingUnit.Key,
            Quantity = 1,
            Duration = 1,
            StartDate = DateTime.Today,
            ExpectedReturnDate = DateTime.Today.AddDays(1)
        };

        vm.PropertyChanged += (_, __) => RecalculateTotal();

        Lines.Add(vm);

        RecalculateTotal();
    }

    /// <summary>
    /// Lines with an ID already exist in storage and are deleted there at once, before any save.
    /// Unsaved lines are only dropped from the collection.
    /// </summary>
    [RelayCommand]
    private async Task DeleteLine(ContractLineVM line)
    {
        if(line == null) return;

        if(!string.IsNullOrWhiteSpace(line.ID))
        {
            var row = new ContractLine() { ID = line.ID };
            await _contractLineService.DeleteAsync(row);
        }

        Lines.Remove(line);
        RecalculateTotal();
    }

    #endregion


    #region Сохранение основной таблицы контракта

    #region Основная кнопка
    /// <summary>
    /// Checks run in the order customer, status, lines, and the first failure shows an alert and
    /// stops. The status check reads Status, while the saved status comes from SelectedStatus.Key.
    /// </summary>
    [RelayCommand]
    private async Task SaveContract()
    {
        // Проверка условий проведения контракта
        if(Customer_id == string.Empty)
        {
            await Shell.Current.DisplayAlert(AppResources.Get("MandatoryCustomer"), AppResources.Get("MandatoryCustomer"), AppResources.Get("Ok"));
            return;
        }
        else if(string.IsNullOrWhiteSpace(Status))
        {
            await Shell.Current.DisplayAlert(AppResources.Get("MandatoryStatus"), AppResources.Get("MandatoryStatus"), AppResources.Get("Ok"));
            return;
        }
        else if(Lines.Count == 0)
        {
            await Shell.Current.DisplayAlert(AppResources.Get("MandatoryLine"), AppResources.Get("MandatoryLine"), AppResources.Get("Ok"));
            return;
        }

        // Создать или обновить договор
        var contractId = string.IsNullOrWhiteSpace(Id) ? Guid.NewGuid().ToString() : Id;

        // Проверки для демо версии
        if(_appState.Activated == false)
        {
            // Проверка что контрактов не больше 2х
            if((await _contractService.GetAllAsync()).Count > 2)
            {
                // Without activation, saving is refused once more than two contracts exist. With
                // three stored, any save, updates included, stops here; with two, one more may
                // still be added.
                await Shell.Current.DisplayAlert(AppResources.Get("ActivationError"), AppResources.Get("ActivationError"), AppResources.Get("Ok"));
                return;
            }
        }

        // User and branch come from AppState rather than from the loaded Branch_ID, and
        // TotalAmount is ContractTotal at this moment.
        var contract = new Contract
        {
            ID = contractId,
            User_ID = _appState.User_Id,
            Branch_ID = _appState.Branch_ID,
            Customer_ID = Customer_id,
            ContractNo = ContractNo,
            Status = SelectedStatus.Key,
            Notes = Notes,
            CreatedAt = CreatedAt,
            TotalAmount = ContractTotal,
        };

        // Only the header write is wrapped, so a MySqlException shows its message and ends the
        // save before any line is touched. A blank Id inserts under the fresh Guid; otherwise the
        // existing row is updated.
        try
        {
            if(string.IsNullOrWhiteSpace(Id))
            {
                await _contractService.AddAsync(contract);
            }
            else
            {
                await _contractService.UpdateAsync(contract);
            }
        }
        catch(MySqlException ex) // если что-то не так в mysql
        {
            await Shell.Current.DisplayAlert("MySQL ", ex.Message, AppResources.Get("Ok"));
            return;
        }

        // Удаляем старые строки
        await _contractLineService.DeleteAllAsync(contractId);

        // Добавляем строки заново
        foreach(var l in Lines)
        {
            // Lines are replaced wholesale. Every row gets a new Guid, so line IDs change on each
            // save, and each row copies the contract's Notes rather than a note of its own.
            var row = new ContractLine
            {
                ID = Guid.NewGuid().ToString(),
                Contract_ID = contractId,
                Equipment_ID = l.Equipment_ID,
                PricingUnit = l.PricingUnit,
                UnitPrice = l.UnitPrice,
                Quantity = l.Quantity,
                Duration = l.Duration,
                StartDate = l.StartDate,
                ExpectedReturnDate = l.ExpectedReturnDate,
                Status = l.Status,
                Notes = Notes
            };

            await _contractLineService.AddAsync(row);
        }

        // Возврат на основную страницу
        OpenContractsPage();
    }

    [RelayCommand]
    private Task AddNewClient()
    {
        OpenCustomersDetailPage();
        return Task.CompletedTask;
    }

    [RelayCommand]
    private Task GoToBack()
    {
        OpenContractsPage();
        return Task.CompletedTask;
    }
    #endregion


    #region Переход по страницам
    /// <summary>
    /// Shows a fresh contracts list through the registered MainPage. Nothing happens if MainPageRef
    /// is missing or is not a MainPage.
    /// </summary>
    private void OpenContractsPage()
    {
        var page = new Views.Contracts.ContractsPage(new ContractsVM());

        if(Application.Current.Resources.TryGetValue("MainPageRef", out var main))
        {
            if(main is MainPage mainpage)
            {
                mainpage.LoadPage(page);
            }
        }
    }

    private void OpenCustomersDetailPage()
    {
        var page = new Views.Customers.CustomersDetailPage(new CustomersDetailVM
        {
            ReturnPage = "DetailContract"
        });

        if(Application.Current.Resources.TryGetValue("MainPageRef", out var main))
        {
            if(main is MainPage mainpage)
            {
                mainpage.LoadPage(page);
            }
        }
    }
    #endregion

    /// <summary>
    /// Подсчет общей стоимости
    /// </summary>
    private void RecalculateTotal()
    {
        // Sums each line's Total, so lines of 300 and 100 give 400. It is called from the
        // collection and line change handlers as well as directly after edits.
        ContractTotal = Lines.Sum(l => l.Total);
    }

    #endregion
}
