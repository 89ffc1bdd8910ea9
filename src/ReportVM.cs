/*
 * Plain data classes for report screens: contracts, equipment, returns of contract lines, invoice
 * lines, invoices and transactions, each a set of settable properties with no behaviour of its
 * own. Two read-only properties turn a stored code into text from AppResources, looked up under
 * that same code, and pass any other value through unchanged. RolePermission alone derives from
 * ObservableObject so that changes to its checked flag raise change notifications for bound views.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using Melvador.Resources.Strings;

namespace Melvador
{
    public partial class RolePermission : ObservableObject
    {
        public string Name { get; set; }
        public string NameTitle { get; set; }

        /// <summary>
        /// The CommunityToolkit source generator turns this field into a public IsChecked property
        /// that raises PropertyChanged when set; Name and NameTitle above are plain properties and
        /// raise nothing.
        /// </summary>
        [ObservableProperty]
        private bool isChecked;
    }

    public class ContractList
    {
        public string ID { get; set; }
        public string Branch_ID { get; set; }
        public string Customer_ID { get; set; }
        public string ContractNo { get; set; }
        public string Status { get; set; }
        public double TotalAmount { get; set; }
        public string Notes { get; set; }
        public DateTime CreatedAt { get; set; }

        public string FullName {  get; set; }

    }
    public class EquipmentList
    {
        public string ID { get; set; }
        public string Branch_ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string Category { get; set; }
        public string Size { get; set; }
        public double PricePerHour { get; set; }
        public double PricePerDay { get; set; }
        public double PricePerWeek { get; set; }
        public double PricePerMonth { get; set; }
        public double Quantity { get; set; }
        public string Status { get; set; }
        public double RefundDefault { get; set; }
        /// <summary>
        /// Raw bytes as handed over; the class does no decoding or size check, and a null value
        /// stays null.
        /// </summary>
        public byte[] ImageData { get; set; }
        public bool IsActive { get; set; }
        public string Notes { get; set; }
        public string NameBranch { get; set; }
    }

    public class ContractLineReturnList
    {
        public string ID { get; set; }
        public string ContractLine_ID { get; set; }
        public DateTime ReturnDate { get; set; }
        public double Qty { get; set; }
        public string TypeReturned { get; set; }

        /// <summary>
        /// Recomputed on every read from TypeReturned: "Normal", "Damaged" and "Lost" map to the
        /// resource of the same name, while any other value, including null, is returned as it is,
        /// so an unknown code shows raw rather than failing. Matching is case-sensitive, so
        /// "damaged" is shown raw.
        /// </summary>
        public string TypeReturnedText
        {
            get
            {
                switch (TypeReturned)
                {
                    case "Normal":
                        return AppResources.Get("Normal");
                    case "Damaged":
                        return AppResources.Get("Damaged");
                    case "Lost":
                        return AppResources.Get("Lost");
                    default:
                        return TypeReturned;
                }
            }
        }
        public double ChargeAmount { get; set; }
        public string Notes { get; set; }
        public string EquipmentName { get; set; }
        public string User_ID { get; set; }
    }

    public class ContractLineInvoce
    {
        public string ID { get; set; }
        public string EquipmentName { get; set; }
        public DateTime StartDate { get; set; }
        public double UnitPrice { get; set; }
        public double RentedQty { get; set; }
        public string PricingUnit { get; set; }

        /// <summary>
        /// Same pattern as TypeReturnedText for the four units Hour, Day, Week and Month; for
        /// example PricingUnit "Week" yields AppResources.Get("Week"), while "Weeks" or null is
        /// returned unchanged.
        /// </summary>
        public string PricingUnitText
        {
            get
            {
                switch (PricingUnit)
                {
                    case "Hour":
                        return AppResources.Get("Hour");
                    case "Day":
                        return AppResources.Get("Day");
                    case "Week":
                        return AppResources.Get("Week");
                    case "Month":
                        return AppResources.Get("Month");
                    default:
                        return PricingUnit;
                }
            }
        }


        public int Duration { get; set; }
        public double NormalQty { get; set; }
        public double DamagedQty { get; set; }
        public double LostQty { get; set; }
        public double ExtraCharges { get; set; }
        /// <summary>
        /// Stored as given; nothing here computes it from UnitPrice, RentedQty, Duration or
        /// ExtraCharges, so it can disagree with them.
        /// </summary>
        public double Total { get; set; }

    }

    public class InvoiceList
    {
        public string ID { get; set; }
        public string Contract_ID { get; set; }
        public string InvoiceNo { get; set; }
        public string Type { get; set; }
        public DateTime CreatedAt { get; set; }
        public double TotalLines { get; set; }
        public double TotalPaid { get; set; }
        /// <summary>
        /// Held independently of TotalLines and TotalPaid; the class does not enforce TotalDue
        /// being equal to their difference.
        /// </summary>
        public double TotalDue { get; set; }
        public string Notes { get; set; }
        public string ContractNo { get; set; }
        public string FullName { get; set; }
        public string User_ID { get; set; }
    }

    public class TransactionList
    {
        public string ID { get; set; }
        public string Contract_ID { get; set; }
        public string TxnNo { get; set; }
        public string Type { get; set; }
        public double Amount { get; set; }
        public string Method { get; set; }
        public DateTime TxnDate { get; set; }
        public string Notes { get; set; }
        public string Reference { get; set; }
        public string FullName { get; set; }
        public string ContractNo { get; set; }
        public string NameBranch { get; set; }
        public string User_ID { get; set; }
    }

}
