/*
 * Builds the contract line return page in code. It has a header, an equipment picker, a return
 * entry form with an add button, and a history list. Every binding resolves against the
 * ContractLineReturnVM set as BindingContext. The view model's LoadCommand runs once the view is
 * loaded. Styles and texts are looked up once, during construction.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Melvador.Resources.Strings;
using Melvador.ViewModels;

namespace Melvador.Views.Contracts;

public partial class ContractLineReturnPage : ContentView
{
    private ContractLineReturnPage RootPageReturn;

    public ContractLineReturnPage(ContractLineReturnVM vm)
    {
        InitializeComponent();
        BindingContext = vm;
        // Runs when the view is loaded instead of in the constructor, so it starts only after the
        // view is attached.
        Loaded += async (s, e) => await vm.LoadCommand.ExecuteAsync(null);
    }

    private void InitializeComponent()
    {
        INameScope nameScope = new NameScope();
        NameScope.SetNameScope(this, nameScope);
        nameScope.RegisterName("RootPageReturn", this);
        if (StyleId == null)
        {
            StyleId = "RootPageReturn";
        }
        RootPageReturn = this;

        var root = new VerticalStackLayout
        {
            Padding = new Thickness(16),
            Spacing = 14
        };

        // Header
        var backButton = new Button
        {
            FontFamily = "MaterialIcons",
            FontSize = 24,
            Text = "\uE5C4"
        };
        backButton.SetBinding(Button.CommandProperty, "GoToBackCommand");

        var contractNoLabel = new Label { Style = FindResource("H2") as Style };
        contractNoLabel.SetBinding(Label.TextProperty, "ContractNo");

        var contractInfoLabel = new Label
        {
            Style = FindResource("Muted") as Style,
            Text = Tr("ReturnContractInfo")
        };

        var titleStack = new VerticalStackLayout
        {
            Spacing = 2,
            Children = { contractNoLabel, contractInfoLabel }
        };
        Grid.SetColumn(titleStack, 1);

        var headerGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Auto)
            },
            ColumnSpacing = 10,
            VerticalOptions = LayoutOptions.Center
        };
        headerGrid.Children.Add(backButton);
        headerGrid.Children.Add(titleStack);

        root.Children.Add(new Border
        {
            Padding = new Thickness(12),
            Style = FindResource("CardBorder") as Style,
            Content = headerGrid
        });

        // Equipment selection
        root.Children.Add(new Label
        {
            Style = FindResource("H2") as Style,
            Text = Tr("Equipment")
        });

        var equipmentPicker = new Picker
        {
            Title = Tr("SelectEquipment"),
            ItemDisplayBinding = new Binding("EquipmentName")
        };
        equipmentPicker.SetBinding(Picker.ItemsSourceProperty, "ContractLineList");
        equipmentPicker.SetBinding(Picker.SelectedItemProperty, "SelectedLine");

        root.Children.Add(new Border
        {
            Style = FindResource("InputBorder") as Style,
            Content = equipmentPicker
        });

        // Return form
        var form = new VerticalStackLayout { Spacing = 12 };

        form.Children.Add(MutedLabel("Quantity"));
        var qtyEntry = new Entry
        {
            Keyboard = Keyboard.Numeric,
            Placeholder = "0"
        };
        qtyEntry.SetBinding(Entry.TextProperty, "Qty");
        form.Children.Add(InputBorder(qtyEntry));

        form.Children.Add(MutedLabel("ReturnType"));
        var returnTypePicker = new Picker
        {
            ItemDisplayBinding = new Binding("Text")
        };
        returnTypePicker.SetBinding(Picker.ItemsSourceProperty, "EquipmentReturnTypeList");
        returnTypePicker.SetBinding(Picker.SelectedItemProperty, "SelectedReturnType");
        form.Children.Add(InputBorder(returnTypePicker));

        form.Children.Add(MutedLabel("ChargeAmount"));
        var chargeEntry = new Entry
        {
            Keyboard = Keyboard.Numeric,
            Placeholder = "0.00"
        };
        chargeEntry.SetBinding(Entry.TextProperty, "ChargeAmount");
        form.Children.Add(InputBorder(chargeEntry));

        form.Children.Add(MutedLabel("ReturnDate"));
        var returnDatePicker = new DatePicker();
        returnDatePicker.SetBinding(DatePicker.DateProperty, "ReturnDate");
        form.Children.Add(InputBorder(returnDatePicker));

        form.Children.Add(MutedLabel("Notes"));
        var notesEditor = new Editor
        {
            AutoSize = EditorAutoSizeOption.TextChanges,
            HeightRequest = 80
        };
        notesEditor.SetBinding(Editor.TextProperty, "Notes");
        form.Children.Add(InputBorder(notesEditor));

        var addReturnButton = new Button
        {
            Margin = new Thickness(0, 10, 0, 0),
            Text = Tr("AddReturn")
        };
        addReturnButton.SetBinding(Button.CommandProperty, "AddReturnCommand");
        form.Children.Add(addReturnButton);

        root.Children.Add(new Border
        {
            Padding = new Thickness(16),
            Style = FindResource("CardBorder") as Style,
            Content = form
        });

        // Returns history
        root.Children.Add(new Label
        {
            Margin = new Thickness(4, 10, 0, 0),
            Style = FindResource("H2") as Style,
            Text = Tr("ReturnsHistory")
        });

        var historyHeader = new Grid
        {
            Padding = new Thickness(10),
            BackgroundColor = FindResource("Gray100") as Color,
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
        historyHeader.Children.Add(HeaderLabel("Equipment", 0, TextAlignment.Start, false));
        historyHeader.Children.Add(HeaderLabel("QtyAbbr", 1, TextAlignment.Center, true));
        historyHeader.Children.Add(HeaderLabel("Type", 2, TextAlignment.Center, true));
        historyHeader.Children.Add(HeaderLabel("Charge", 3, TextAlignment.Center, true));
        historyHeader.Children.Add(HeaderLabel("Date", 4, TextAlignment.End, true));

        var actionHeader = new Label { WidthRequest = 40 };
        Grid.SetColumn(actionHeader, 5);
        historyHeader.Children.Add(actionHeader);

        var separator = new BoxView
        {
            HeightRequest = 1,
            Color = FindResource("Border") as Color
        };

        var returnsList = new CollectionView
        {
            ItemTemplate = new DataTemplate(new ReturnLineTemplate { root = this }.LoadDataTemplate)
        };
        returnsList.SetBinding(ItemsView.ItemsSourceProperty, "ContractLineReturnList");

        root.Children.Add(new Border
        {
            Padding = new Thickness(0),
            StrokeThickness = 0.5,
            Style = FindResource("CardBorder") as Style,
            Content = new VerticalStackLayout
            {
                Children = { historyHeader, separator, returnsList }
            }
        });

        Content = new ScrollView { Content = root };
    }

    private static Label MutedLabel(string key)
    {
        return new Label
        {
            Style = FindResource("Muted") as Style,
            Text = Tr(key)
        };
    }

    private static Border InputBorder(View content)
    {
        return new Border
        {
            Style = FindResource("InputBorder") as Style,
            Content = content
        };
    }

    private static Label HeaderLabel(string key, int column, TextAlignment alignment, bool setAlignment)
    {
        var label = new Label
        {
            FontAttributes = FontAttributes.Bold,
            FontSize = 12,
            Text = Tr(key)
        };
        if (setAlignment)
        {
            label.HorizontalTextAlignment = alignment;
        }
        if (column != 0)
        {
            Grid.SetColumn(label, column);
        }
        return label;
    }

    /// <summary>
    /// Returns null when there is no current application or the key is missing, and the "as" casts
    /// then leave the default style or color.
    /// </summary>
    private static object? FindResource(string key)
    {
        return Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value)
            ? value
            : null;
    }

    private static string Tr(string key)
    {
        return new TrExtension { Key = key }.ProvideValue(null!);
    }
}
