/*
 * Edits one equipment record, loading it when an id arrives and saving it back through
 * EquipmentService. Setting Id, directly or through the "id" query parameter, starts a
 * fire-and-forget load that copies the stored record into the observable fields on the main
 * thread. SaveEquipment builds an Equipment from those fields and chooses insert or update by
 * whether Id is blank. Saving and going back both navigate to a newly built equipment list through
 * the MainPage held in application resources.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Melvador.Models;
using Melvador.Resources.Strings;
using Melvador.Services;
using Melvador.State;
using Melvador.Views.Equipments;
using Melvador.Views.Main;

namespace Melvador.ViewModels
{
    [QueryProperty(nameof(Id), "id")]
    public partial class EquipmentsDetailVM : ObservableObject
    {
        private readonly EquipmentService _equipmentService;
        [ObservableProperty] private string id;
        [ObservableProperty] private string branch_ID;
        [ObservableProperty] private string code;
        [ObservableProperty] private string name;
        [ObservableProperty] private string category;
        [ObservableProperty] private string size;
        [ObservableProperty] private double pricePerHour;
        [ObservableProperty] private double pricePerDay;
        [ObservableProperty] private double pricePerWeek;
        [ObservableProperty] private double pricePerMonth;
        [ObservableProperty] private double quantity;
        [ObservableProperty] private string status;
        [ObservableProperty] private double refundDefault;
        [ObservableProperty] private byte[] imageData;
        [ObservableProperty] bool isActive = true;
        public EquipmentsDetailVM(EquipmentService equipmentService)
        {
            _equipmentService = equipmentService;
        }

        /// <summary>
        /// A blank id skips loading, so a new record keeps the field defaults, including IsActive
        /// set to true.
        /// </summary>
        partial void OnIdChanged(string value)
        {
            if (!string.IsNullOrWhiteSpace(value))
                LoadEquipmentAsync(value);
        }

        /// <summary>
        /// This is async void so the property-change hook can start it, and because nothing awaits
        /// it, every exception has to be caught inside.
        /// </summary>
        async void LoadEquipmentAsync(string id)
        {
            try
            {
                var equipment = await _equipmentService.GetByIdAsync(id);

                // An unknown id leaves the fields as they were, with no message.
                if (equipment == null) return;

                // The assignments run on the main thread because the fields are bound to the UI
                // and the await above may resume on another thread.
                await MainThread.InvokeOnMainThreadAsync(() =>
                {
                    // 🔥 ยัดค่า
                    Branch_ID = equipment.Branch_ID;
                    Code = equipment.Code;
                    Name = equipment.Name;
                    Category = equipment.Category;
                    Size = equipment.Size;

                    PricePerHour = equipment.PricePerHour;
                    PricePerDay = equipment.PricePerDay;
                    PricePerWeek = equipment.PricePerWeek;
                    PricePerMonth = equipment.PricePerMonth;

                    Quantity = equipment.Quantity;
                    Status = equipment.Status;
                    RefundDefault = equipment.RefundDefault;

                    // 🔥 ตัด reference เก่าก่อน
                    ImageData = null;
                    // Setting null first makes this assignment always count as a change, because
                    // the generated setter skips notification when the new value is the same array
                    // reference as the current one.
                    ImageData = equipment.ImageData;
                    IsActive = equipment.IsActive;
                });
            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert(AppResources.Get("Error"), ex.Message,AppResources.Get("Ok"));
            }
        }

        [RelayCommand]
        private async Task PickImage()
        {
            var result = await FilePicker.Default.PickAsync(new PickOptions
            {
                PickerTitle = AppResources.Get("Selectimage"),
                FileTypes = FilePickerFileType.Images
            });

            // A null result means the picker was cancelled, so the current image is kept.
            if (result == null)
                return;

            using var stream = await result.OpenReadAsync();

            // The whole file is read into memory as a byte array, which is then saved with the
            // record.
            using var ms = new MemoryStream();
            await stream.CopyToAsync(ms);

            // 🔥 ตัด reference เก่าก่อน
            ImageData = null;

            // 🔥 สร้างใหม่
            ImageData = ms.ToArray();
        }
        [RelayCommand]
        private async Task SaveEquipment()
        {
            // A blank Id gets a new GUID here, and the same blank check below chooses AddAsync
            // over UpdateAsync. When no branch was loaded, Branch_ID falls back to AppState's
            // current branch, read from the app's service provider.
            var equipment = new Equipment
            {
                ID = string.IsNullOrWhiteSpace(Id)
                    ? Guid.NewGuid().ToString()
                    : Id,
                Branch_ID = Branch_ID ?? Application.Current.Handler.MauiContext.Services.GetRequiredService<AppState>().Branch_ID,
                Code = Code,
                Name = Name,
                Category = Category,
                Size = Size,

                PricePerHour = PricePerHour,
                PricePerDay = PricePerDay,
                PricePerWeek = PricePerWeek,
                PricePerMonth = PricePerMonth,

                Quantity = Quantity,
                Status = Status,

                RefundDefault = RefundDefault,
                ImageData = ImageData,

                IsActive = IsActive,
            };

            try
            {
                if (string.IsNullOrWhiteSpace(Id))
                {
                    await _equipmentService.AddAsync(equipment);
                }
                else
                {
                    await _equipmentService.UpdateAsync(equipment);
                }

                // Navigation happens only after a successful add or update. On failure the page
                // keeps the entered values and shows the error.
                OpenEquipment();
            }
            catch (Exception ex)
            {
                await Shell.Current.DisplayAlert(AppResources.Get("Error"), ex.Message,AppResources.Get("Ok"));
            }
        }



        [RelayCommand]
        private async Task GoToBack()
        {
            OpenEquipment();
        }

        private void OpenEquipment()
        {
            // The list page gets a new EquipmentsVM that shares this service. If no MainPage is
            // registered under "MainPageRef", nothing is shown.
            var vm = new EquipmentsVM(_equipmentService);

            var page = new EquipmentsPage(vm);

            if (Application.Current.Resources.TryGetValue("MainPageRef", out var mainObj)
                && mainObj is MainPage main)
            {
                main.LoadPage(page);
            }
        }
    }
}
