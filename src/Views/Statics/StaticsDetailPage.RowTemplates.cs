/*
 * Builds in code the row views for two dashboard lists. Each template's LoadDataTemplate returns a
 * new Grid whose labels bind by property name to the row's item, which fits the TopEquipments and
 * ContractList items that StaticsDetailVM holds. The bindings are untyped strings, so a renamed
 * property shows as an empty label instead of failing to build.
 */
namespace Melvador.Views.Statics
{
    public partial class StaticsDetailPage : ContentView
    {
        /// <summary>
        /// One row of the top equipments card: the equipment's name and how many were rented.
        /// </summary>
        private sealed class TopEquipmentTemplate
        {
            internal StaticsDetailPage root;

            /// <summary>
            /// Builds a new Grid on each call, so no two rows share views. The Star column gives
            /// the name the free width, and the Auto column sizes to the count.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    Padding = new Thickness(0, 4),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)
                    }
                };

                var nameLabel = new Label { VerticalOptions = LayoutOptions.Center };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                grid.Add(nameLabel, 0);

                // The count color is fixed here rather than taken from a resource, so it does not
                // follow the app's theme.
                var countLabel = new Label
                {
                    FontAttributes = FontAttributes.Bold,
                    TextColor = Color.FromArgb("#512BD4"),
                    VerticalOptions = LayoutOptions.Center
                };
                countLabel.SetBinding(Label.TextProperty, new Binding("RentCount"));
                grid.Add(countLabel, 1);

                return grid;
            }
        }

        /// <summary>
        /// One row of the recent contracts list, in the four columns of its header: contract,
        /// customer, date and amount.
        /// </summary>
        private sealed class RecentContractTemplate
        {
            internal StaticsDetailPage root;

            /// <summary>
            /// The four Star columns split the width equally, a quarter for each field.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    Padding = new Thickness(10),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Star)
                    }
                };

                var contractLabel = new Label();
                contractLabel.SetBinding(Label.TextProperty, new Binding("ContractNo"));
                grid.Add(contractLabel, 0);

                var customerLabel = new Label();
                customerLabel.SetBinding(Label.TextProperty, new Binding("FullName"));
                grid.Add(customerLabel, 1);

                var dateLabel = new Label();
                // The format shows only the date part, dropping the time.
                dateLabel.SetBinding(Label.TextProperty, new Binding("CreatedAt", stringFormat: "{0:yyyy-MM-dd}"));
                grid.Add(dateLabel, 2);

                var amountLabel = new Label { FontAttributes = FontAttributes.Bold };
                // N0 rounds to a whole number with group separators from the current culture, e.g.
                // 12345.6 shows as "12,346" in an English culture.
                amountLabel.SetBinding(Label.TextProperty, new Binding("TotalAmount", stringFormat: "{0:N0}"));
                grid.Add(amountLabel, 3);

                return grid;
            }
        }
    }
}
