/*
 * Builds the view for one row of the returns history list. The page creates a ReturnLineTemplate
 * with root set to itself and hands LoadDataTemplate to a DataTemplate. LoadDataTemplate is then
 * called to build a fresh row: five labels bound to the item, a delete button, and a divider
 * underneath.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Melvador.Views.Contracts
{
    public partial class ContractLineReturnPage : ContentView
    {
        private sealed class ReturnLineTemplate
        {
            /// <summary>
            /// Must be set before LoadDataTemplate runs, because the delete button binds through it
            /// to reach the page's view model instead of the row item.
            /// </summary>
            internal ContractLineReturnPage root;

            internal object LoadDataTemplate()
            {
                // Six columns: the first is twice the width of each of the next four, and the last
                // is sized to the 40-wide button. These match the page's history header grid so
                // the headings line up. For example, 600 units of width minus 40 leaves 560 over 6
                // stars, so each star column gets about 93 and the name column about 187, ignoring
                // padding.
                var grid = new Grid
                {
                    Padding = new Thickness(10),
                    VerticalOptions = LayoutOptions.Center,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)
                    }
                };

                var equipmentNameLabel = new Label
                {
                    FontSize = 12,
                    VerticalOptions = LayoutOptions.Center
                };
                // Bindings without a source resolve against the row's item from
                // ContractLineReturnList.
                equipmentNameLabel.SetBinding(Label.TextProperty, new Binding("EquipmentName"));
                grid.Add(equipmentNameLabel, 0);

                var qtyLabel = new Label
                {
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                qtyLabel.SetBinding(Label.TextProperty, new Binding("Qty"));
                grid.Add(qtyLabel, 1);

                var typeReturnedLabel = new Label
                {
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                typeReturnedLabel.SetBinding(Label.TextProperty, new Binding("TypeReturnedText"));
                grid.Add(typeReturnedLabel, 2);

                var chargeAmountLabel = new Label
                {
                    FontSize = 12,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                chargeAmountLabel.SetBinding(Label.TextProperty, new Binding("ChargeAmount"));
                grid.Add(chargeAmountLabel, 3);

                var returnDateLabel = new Label
                {
                    FontSize = 11,
                    HorizontalTextAlignment = TextAlignment.End,
                    VerticalOptions = LayoutOptions.Center
                };
                // The format string only takes effect when ReturnDate holds a value that accepts
                // that date format.
                returnDateLabel.SetBinding(Label.TextProperty, new Binding("ReturnDate", stringFormat: "{0:yyyy/MM/dd}"));
                grid.Add(returnDateLabel, 4);

                var deleteButton = new Button
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Colors.Transparent,
                    FontSize = 18,
                    Text = "×",
                    TextColor = Colors.Red,
                    WidthRequest = 40
                };
                // Binds through the page's BindingContext because the row's own BindingContext is
                // the item, which has no such command.
                deleteButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.DeleteReturnCommand", source: root));
                // Passes the row's item itself, so the command receives the return to delete.
                deleteButton.SetBinding(Button.CommandParameterProperty, new Binding("."));
                grid.Add(deleteButton, 5);

                // Stacking the divider under the grid gives each row its own separator line.
                var layout = new VerticalStackLayout();
                layout.Children.Add(grid);

                var divider = new BoxView
                {
                    Margin = new Thickness(10, 0),
                    HeightRequest = 0.5
                };
                // Dynamic resource, so the divider follows later changes to the "Border" resource.
                divider.SetDynamicResource(BoxView.ColorProperty, "Border");
                layout.Children.Add(divider);

                return layout;
            }
        }
    }
}
