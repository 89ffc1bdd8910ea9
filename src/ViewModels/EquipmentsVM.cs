/*
 * Lists equipment and lets the user search, add, edit and delete items. LoadEquipments fetches
 * matching records from EquipmentService into a private master list, and ApplyFilter copies the
 * matches for the current SearchText into the bound Equipments collection and updates
 * EquipmentsCount. Typing in the search box only refilters the master list and does not call the
 * service. Edit and delete are reached through a per-item action sheet and are gated by AppState
 * permissions. Add and edit both open a detail page inside the MainPage found in the application
 * resources.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Models;
using Melvador.Services;
using Melvador.Resources.Strings;
using Melvador.Views.Main;
using Melvador.Views.Equipments;
using Melvador.State;

namespace Melvador.ViewModels
{
    public partial class EquipmentsVM : ObservableObject
    {
        private readonly EquipmentService _equipmentService;
        /// <summary>
        /// Resolved from the MAUI service provider instead of the constructor; used only for
        /// permission checks before edit and delete.
        /// </summary>
        private readonly AppState _appState;

        public ObservableCollection<EquipmentList> Equipments { get; } = new();
        /// <summary>
        /// Holds the last loaded results; Equipments is always rebuilt from it, so removing an item
        /// here and refiltering removes it from the view.
        /// </summary>
        private readonly List<EquipmentList> _allEquipments = new();

        [ObservableProperty]
        private string searchText;

        [ObservableProperty]
        private int equipmentsCount;

        public EquipmentsVM(EquipmentService equipmentService)
        {
            _equipmentService = equipmentService;
            // Requires Application.Current and its Handler and MauiContext to be set when the view
            // model is built; otherwise these member accesses throw.
            var services = Application.Current.Handler.MauiContext.Services;
            _appState = services.GetRequiredService<AppState>();
        }

        [RelayCommand]
        public async Task LoadEquipments()
        {
            _allEquipments.Clear();
            // Both lists are emptied before awaiting the search, so old items are not shown while
            // the service call is pending.
            Equipments.Clear();

            var results = await _equipmentService.SearchAsync(SearchText);
            _allEquipments.AddRange(results);

            // The service already received SearchText, and the same text is applied again locally
            // here.
            ApplyFilter();
        }

        [RelayCommand]
        private async Task AddEquipment()
        {
            OpenEquipmentDetail();
        }

        private async Task EditEquipment(EquipmentList equipment)
        {
            if (equipment == null) return;
            // Without the "EditEquipments" permission the choice is ignored without any message.
            if (!_appState.HasPermission("EditEquipments")) return;

            OpenEquipmentDetail(equipment.ID);
        }

        private async Task DeleteEquipment(EquipmentList equipment)
        {
            if (equipment == null)
                return;
            if (!_appState.HasPermission("DeleteEquipments")) return;

            bool confirm = await Shell.Current.DisplayAlert(
                AppResources.Get("Confirm"),
                string.Format(AppResources.Get("ConfirmDelete"), equipment.Name),
                AppResources.Get("Yes"),
                AppResources.Get("Cancel"));

            if (!confirm)
                return;
            try
            {
                // The local list changes only after the service delete succeeds; on an exception
                // the item stays listed and the error text is shown.
                await _equipmentService.DeleteByIdAsync(equipment.ID);
                // Remove finds the item because Equipments holds the same instances that were
                // added from _allEquipments.
                _allEquipments.Remove(equipment);
                ApplyFilter();
            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert(AppResources.Get("Error"), ex.Message, AppResources.Get("Ok"));
            }
        }

        [RelayCommand]
        private async Task OpenEquipmentMenu(EquipmentList equipment)
        {
            if (equipment == null) return;

            // Returns the tapped button's text, or the cancel text when cancelled; anything other
            // than the Edit or Delete text does nothing.
            var action = await Shell.Current.DisplayActionSheet(
                AppResources.Get("SelectAction"),
                AppResources.Get("Cancel"),
                null,
                AppResources.Get("Edit"),
                AppResources.Get("Delete"));


            if (action == AppResources.Get("Edit"))
                await EditEquipment(equipment);
            else if (action == AppResources.Get("Delete"))
                await DeleteEquipment(equipment);
        }

        private void ApplyFilter()
        {
            Equipments.Clear();

            IEnumerable<EquipmentList> filtered = _allEquipments;

            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                // Example: SearchText "  Drill " becomes "drill" and matches an item whose Name is
                // "Hammer Drill"; null or empty Name, Category and Code fields are skipped rather
                // than throwing.
                var search = SearchText.Trim().ToLower();
                filtered = filtered.Where(e =>
                    (!string.IsNullOrEmpty(e.Name) && e.Name.ToLower().Contains(search)) ||
                    (!string.IsNullOrEmpty(e.Category) && e.Category.ToLower().Contains(search)) ||
                    (!string.IsNullOrEmpty(e.Code) && e.Code.ToLower().Contains(search))
                );
            }

            foreach (var item in filtered)
                Equipments.Add(item);

            // Counts the filtered items, not the loaded total.
            EquipmentsCount = Equipments.Count;
        }

        /// <summary>
        /// An empty id tells the detail view model to create new equipment; if "MainPageRef" is
        /// missing or is not a MainPage, the page is built but never shown.
        /// </summary>
        private void OpenEquipmentDetail(string id = "")
        {
            var equipmentVM = new EquipmentsDetailVM(_equipmentService) { Id = id };
            var page = new EquipmentsDetailPage(equipmentVM);
            if (Application.Current.Resources.TryGetValue("MainPageRef", out var mainPageRef))
            {
                if (mainPageRef is MainPage mainPage)
                {
                    mainPage.LoadPage(page);
                }
            }
        }

        partial void OnSearchTextChanged(string value)
        {
            ApplyFilter();
        }



    }
}
