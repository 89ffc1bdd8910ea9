/*
 * Backs the add and edit form for a payment or refund transaction. A new instance defaults to
 * Payment by Cash and fetches a fresh transaction number. Setting Id, through the "id" query
 * parameter or directly, loads an existing transaction into the fields. Setting Contract_ID on a
 * new transaction fills Amount with that contract's remaining amount. Saving builds a Transaction
 * from the fields, adds it or updates it depending on whether Id is set, and then returns to the
 * contracts list or the transactions list according to ReturnPage; service errors are shown in an
 * alert instead of being thrown.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Models;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.State;
using Melvador.Views.Contracts;
using Melvador.Views.Transactions;
using Microsoft.Extensions.DependencyInjection;
using System.Collections.ObjectModel;


namespace Melvador.ViewModels
{
    [QueryProperty(nameof(Id), "id")]
    public partial class TransactionsDetailVM : ObservableObject
    {
        private readonly TransactionService _transactionService;
        private readonly ContractService _contractService;
        private readonly AppState _appState;
        /// <summary>
        /// The caller sets this value; only "PageContract" leads back to the contracts list, and
        /// any other value, including null, leads to the transactions list.
        /// </summary>
        public string ReturnPage;

        [ObservableProperty]
        private string id;

        [ObservableProperty]
        private string contract_ID;

        [ObservableProperty]
        private string txnNo;

        [ObservableProperty]
        private string type;

        [ObservableProperty]
        private double amount;

        [ObservableProperty]
        private string method;

        [ObservableProperty]
        private DateTime txnDate = DateTime.Now;

        [ObservableProperty]
        private string notes;

        [ObservableProperty]
        private string reference;

        /// <summary>
        /// These lists supply the choices for Type and Method, and the constructor defaults select
        /// the first entry of each.
        /// </summary>
        public ObservableCollection<string> ListType { get; } = new ObservableCollection<string>()
        {
            "Payment",
            "Refund"
        };

        public ObservableCollection<string> ListMethod { get; } = new ObservableCollection<string>()
        {
            "Cash",
            "Card",
            "Check"
        };


        public TransactionsDetailVM(TransactionService transactionService, ContractService contractService)
        {
            var services = Application.Current?.Handler?.MauiContext?.Services;
            _transactionService = transactionService;
            _contractService = contractService;
            // AppState is resolved from the app's service provider rather than passed in; it
            // supplies the user id written on save.
            _appState = services.GetRequiredService<AppState>();
            Type = "Payment";
            Method = "Cash";
            // Id is still unset at construction, so a new number is always requested here. It is
            // kept only while Id stays unset, so a transaction loaded meanwhile keeps its number.
            LoadNewTxnNo();
        }

        /// <summary>
        /// Blank or whitespace ids are ignored, so clearing Id leaves the current field values in
        /// place.
        /// </summary>
        partial void OnIdChanged(string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
            {
                _ = LoadTransactionAsync(value);
            }
        }

        /// <summary>
        /// Only a new transaction, with Id unset, gets a suggested amount. When an existing
        /// transaction loads, Id is already set before LoadTransactionAsync assigns Contract_ID, so
        /// the stored Amount is not replaced by the remaining amount.
        /// </summary>
        partial void OnContract_IDChanged(string value)
        {
            if (string.IsNullOrWhiteSpace(Id) && !string.IsNullOrWhiteSpace(value))
            {
                _ = LoadRemainingAmount();
            }
        }

        private async Task LoadNewTxnNo()
        {
            var newTxnNo = await _transactionService.GetNewtxnNo();
            // The check runs after the await because Id may have been set while the number was
            // being fetched.
            if (string.IsNullOrWhiteSpace(Id))
            {
                TxnNo = newTxnNo;
            }
        }

        private async Task LoadRemainingAmount()
        {
            if (!string.IsNullOrWhiteSpace(Contract_ID))
            {
                // For example, choosing contract "C1" on a new form replaces Amount with the value
                // the service returns for C1, which discards any amount typed earlier.
                Amount = await _contractService.GetRemainingAmount(Contract_ID);
            }
        }

        private async Task LoadTransactionAsync(string id)
        {
            try
            {
                var item = await _transactionService.GetByIdAsync(id);
                // A null result leaves every field unchanged and shows no message.
                if (item != null)
                {
                    Contract_ID = item.Contract_ID;
                    TxnNo = item.TxnNo;
                    Type = item.Type;
                    Amount = item.Amount;
                    Method = item.Method;
                    TxnDate = item.TxnDate;
                    Notes = item.Notes;
                    Reference = item.Reference;
                }

            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert(AppResources.Get("Error"), ex.Message, AppResources.Get("Ok"));
            }
        }

        [RelayCommand]
        private async Task SaveTransaction()
        {
            // A new transaction receives a fresh GUID as its ID, while an existing one keeps Id so
            // that UpdateAsync targets the loaded record.
            var model = new Transaction
            {
                ID = string.IsNullOrWhiteSpace(Id) ? Guid.NewGuid().ToString() : Id,
                User_ID = _appState.User_Id,
                Contract_ID = Contract_ID,
                TxnNo = TxnNo,
                Type = Type,
                Amount = Amount,
                Method = Method,
                TxnDate = TxnDate,
                Notes = Notes,
                Reference = Reference
            };

            try
            {
                if (string.IsNullOrWhiteSpace(Id))
                {
                    await _transactionService.AddAsync(model);
                }
                else
                {
                    await _transactionService.UpdateAsync(model);
                }
                // Navigation happens only after the add or update succeeds; if it throws, the form
                // stays open and an alert shows the message.
                OpenReturnPage();
            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert(AppResources.Get("Error"), ex.Message, AppResources.Get("Ok"));
            }
        }

        [RelayCommand]
        private async Task GoToBack()
        {
            OpenReturnPage();
        }

        private void OpenReturnPage()
        {
            // Each branch builds a new list page with a fresh view model and loads it into the
            // MainPage stored under "MainPageRef"; if that resource is missing, the current page
            // stays.
            if (ReturnPage == "PageContract")
            {
                var page = new ContractsPage(new ContractsVM());
                if (Application.Current!.Resources.TryGetValue("MainPageRef", out object? mainPageRef))
                {
                    var mainPage = mainPageRef as Views.Main.MainPage;
                    mainPage?.LoadPage(page);
                }
            }
            else
            {
                var page = new TransactionsPage(new TransactionsVM());
                if (Application.Current!.Resources.TryGetValue("MainPageRef", out object? mainPageRef))
                {
                    var mainPage = mainPageRef as Views.Main.MainPage;
                    mainPage?.LoadPage(page);
                }
            }
        }
    }
}
