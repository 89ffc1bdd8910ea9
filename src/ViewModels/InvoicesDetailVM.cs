/*
 * Edits an existing invoice or creates one for a contract. A blank Id means a new invoice: it
 * receives a number from InvoiceService, and choosing a contract fills TotalLines from the
 * contract total and TotalPaid from its transactions. Setting Id, through the "id" Shell query or
 * directly, loads the stored invoice instead. TotalDue is recalculated whenever TotalLines or
 * TotalPaid changes. Saving adds or updates depending on Id, sets the contract's status to
 * "Closed" and navigates back according to ReturnPage.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Models;
using Melvador.Services;
using Melvador.Views.Main;
using Melvador.State;
using Melvador.Resources.Strings;
using Melvador.Views.Contracts;
using Melvador.Views.Invoices;

namespace Melvador.ViewModels
{
    [QueryProperty(nameof(Id), "id")]
    public partial class InvoicesDetailVM : ObservableObject
    {
        private readonly InvoiceService _invoiceService;
        private readonly ContractService _contractService;
        private readonly TransactionService _transactionService;
        private readonly AppState _appState;
        /// <summary>
        /// "PageContract" returns to the contracts list; any other value, including null, returns
        /// to the invoices list.
        /// </summary>
        public string ReturnPage { get; set; }

        [ObservableProperty]
        string id;

        [ObservableProperty]
        string contract_ID;

        [ObservableProperty]
        string invoiceNo;

        [ObservableProperty]
        string type;

        [ObservableProperty]
        DateTime createdAt = DateTime.Now;

        [ObservableProperty]
        double totalLines;

        [ObservableProperty]
        double totalPaid;

        [ObservableProperty]
        double totalDue;

        [ObservableProperty]
        string note;


        public InvoicesDetailVM()
        {
            var services = Application.Current.Handler.MauiContext.Services;
            _invoiceService = services.GetRequiredService<InvoiceService>();
            _contractService = services.GetRequiredService<ContractService>();
            _transactionService = services.GetRequiredService<TransactionService>();
            _appState = services.GetRequiredService<AppState>();

            Type = "Rental";
            // Started without awaiting, so the constructor returns before the new invoice number
            // arrives.
            InitializeAsync();
        }
        public async Task InitializeAsync()
        {
            await LoadNewInvoiceNo();
        }

        private async Task LoadNewInvoiceNo()
        {
            var newInvoiceNo = await _invoiceService.GetNewInvoiceNo();
            // An invoice loaded meanwhile keeps its stored number.
            if (string.IsNullOrWhiteSpace(Id))
                InvoiceNo = newInvoiceNo;
        }

        private async Task LoadContractDetail(string contractId)
        {
            var contract = await _contractService.GetByIdAsync(contractId);
            // For a new invoice, the contract total becomes TotalLines and the sum of its
            // transactions becomes TotalPaid. Each assignment triggers CalcTotalDue.
            TotalLines = contract.TotalAmount;
            TotalPaid = await _transactionService.GetTotalPaidByContractID(contractId);
        }

        private void CalcTotalDue()
        {
            // Example: contract total 1200 and 450 paid give a TotalDue of 750.
            TotalDue = TotalLines - TotalPaid;
        }

        partial void OnIdChanged(string value)
        {
            // Blank ids are ignored, which keeps the view model in new-invoice mode.
            if (!string.IsNullOrWhiteSpace(value))
                LoadInvoiceAsync(value);
        }


        private async Task LoadInvoiceAsync(string id)
        {
            try
            {
                var fetchedInvoice = await _invoiceService.GetByIdAsync(id);
                // A null result leaves every field at its current value.
                if (fetchedInvoice != null)
                {
                    // Id is already set here, so OnContract_IDChanged skips reloading the contract
                    // totals.
                    Contract_ID = fetchedInvoice.Contract_ID;
                    InvoiceNo = fetchedInvoice.InvoiceNo;
                    Type = fetchedInvoice.Type;
                    CreatedAt = fetchedInvoice.CreatedAt;
                    TotalLines = fetchedInvoice.TotalLines;
                    TotalPaid = fetchedInvoice.TotalPaid;
                    // Assigned after TotalLines and TotalPaid so the stored amount replaces the
                    // value CalcTotalDue computed from them.
                    TotalDue = fetchedInvoice.TotalDue;
                    Note = fetchedInvoice.Notes;


                }
            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert(AppResources.Get("Error"), ex.Message, AppResources.Get("Ok"));
            }
        }
        partial void OnContract_IDChanged(string value)
        {
            // For an existing invoice, changing the contract does not overwrite the stored totals.
            if (!string.IsNullOrWhiteSpace(value) && string.IsNullOrWhiteSpace(Id))
                LoadContractDetail(value);
        }
        partial void OnTotalLinesChanged(double value)
        {
            CalcTotalDue();
        }
        partial void OnTotalPaidChanged(double value)
        {
            CalcTotalDue();

        }

        [RelayCommand]
        private async Task SaveInvoice()
        {
            // A new invoice gets a fresh GUID as its ID and is attributed to the current AppState
            // user.
            var invoice = new Invoice
            {
                ID = string.IsNullOrWhiteSpace(Id) ? Guid.NewGuid().ToString() : Id,
                User_ID = _appState.User_Id,
                Contract_ID = Contract_ID,
                InvoiceNo = InvoiceNo,
                Type = Type,
                CreatedAt = CreatedAt,
                TotalLines = TotalLines,
                TotalPaid = TotalPaid,
                TotalDue = TotalDue,
                Notes = Note,
            };

            try
            {
                if (string.IsNullOrWhiteSpace(id))
                {
                    await _invoiceService.AddAsync(invoice);
                }
                else
                {
                    await _invoiceService.UpdateAsync(invoice);
                }

                // Runs only after the add or update succeeds; an exception in either step shows an
                // alert and skips navigation.
                await CloseContract();
                OpenReturnPage();
            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert(AppResources.Get("Error"), ex.Message, AppResources.Get("Ok"));
            }


        }

        private async Task CloseContract()
        {
            // Reloads the contract and writes the whole record back with only Status changed.
            var Contract = await _contractService.GetByIdAsync(Contract_ID);
            Contract.Status = "Closed";
            await _contractService.UpdateAsync(Contract);

        }



        [RelayCommand]
        private async Task GoToBack()
        {
            OpenReturnPage();
        }

        private void OpenReturnPage()
        {
            if (ReturnPage == "PageContract")
            {
                // Each return creates a fresh list page and view model, so that list is built
                // again from scratch.
                var p = new ContractsPage(new ContractsVM());
                if (Application.Current.Resources.TryGetValue("MainPageRef", out var mainPageRef))
                {
                    if (mainPageRef is MainPage mainPage)
                    {
                        mainPage.LoadPage(p);
                        return;
                    }
                }
            }
            else
            {
                var p = new InvoicesPage(new InvoicesVM());
                if (Application.Current.Resources.TryGetValue("MainPageRef", out var mainPageRef))
                {
                    if (mainPageRef is MainPage mainPage)
                    {
                        mainPage.LoadPage(p);
                    }
                }
            }



        }

    }
}
