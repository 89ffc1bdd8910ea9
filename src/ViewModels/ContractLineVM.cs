/*
 * Holds one contract line for binding, with CommunityToolkit generating a change-notifying
 * property from each attributed field. Total stays equal to UnitPrice × Quantity × Duration
 * because each factor's generated change hook recomputes it, and PricingUnitText turns the stored
 * unit code into display text.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Melvador.Resources.Strings;
using System;

namespace Melvador.ViewModels
{
    public partial class ContractLineVM: ObservableObject
    {
        [ObservableProperty]
        string iD;
        [ObservableProperty]
        string? nameEquipment;
        [ObservableProperty]
        string? equipment_ID;
        [ObservableProperty]
        string? contract_ID;
        [ObservableProperty]
        string? pricingUnit;
        /// <summary>
        /// Computed on each read; only Hour, Day, Week and Month go through AppResources.
        /// </summary>
        public string PricingUnitText
        {
            get
            {
                return PricingUnit switch
                {
                    "Hour" => AppResources.Get("Hour"),
                    "Day" => AppResources.Get("Day"),
                    "Week" => AppResources.Get("Week"),
                    "Month" => AppResources.Get("Month"),
                    _ => PricingUnit // فولباك في حال القيمة غير معروفة
                };

            }
        }

            [ObservableProperty]
        double unitPrice;

        [ObservableProperty]
        double quantity;

        [ObservableProperty]
        int duration;

        [ObservableProperty]
        double total;

        [ObservableProperty]
        DateTime startDate;

        [ObservableProperty]
        DateTime expectedReturnDate;

        [ObservableProperty]
        string status;

        [ObservableProperty]
        string notes;



        /// <summary>
        /// Example: UnitPrice 50, Quantity 2, Duration 3 gives Total 300, and a zero factor gives
        /// 0. A value written to Total directly lasts only until the next factor changes.
        /// </summary>
        partial void OnUnitPriceChanged(double value)
        {
            Total = UnitPrice * Quantity * Duration;
        }

        partial void OnQuantityChanged(double value)
        {
            Total = UnitPrice * Quantity * Duration;
        }

        partial void OnDurationChanged(int value)
        {
            Total = UnitPrice * Quantity * Duration;
        }




    }
}
