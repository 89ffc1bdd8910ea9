using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using Microsoft.Maui.Media;
using System.Timers;
using Timer = System.Timers.Timer;
using Melvador.Models;
using Melvador.Services;
using Melvador.ViewModels;
using Melvador.Resources.Strings;
#if ANDROID
using Android.Provider;
using Android.Content;
#endif


namespace Melvador.Views.Statics;

public partial class StaticsPage : ContentView
{
    private void InitializeComponent()
    {
        var root = new VerticalStackLayout
        {
            Padding = new Thickness(14),
            Spacing = 14
        };

        // ===== Cartes de statistiques =====
        var cards = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)),
            ColumnSpacing = 12,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            RowSpacing = 12
        };
        cards.Children.Add(BuildStatCard(0, 0, "SuccessSoft", "\uE7EF", "Customers", "CountCustomers", null));
        cards.Children.Add(BuildStatCard(0, 1, "SuccessSoft", "\uE566", "ActiveRentals", "RentalsActive", null));
        cards.Children.Add(BuildStatCard(1, 0, "PrimarySoft", "\uE227", "Revenue", "RentalsTotalDay", "Success"));
        cards.Children.Add(BuildStatCard(1, 1, "PrimarySoft", "\uE002", "Alerts", "RentalsAlert", "Warning"));
        root.Children.Add(cards);

        // ===== Actions rapides =====
        root.Children.Add(new Label
        {
            Style = FindResource("H2") as Style,
            Text = Tr("QuickActions")
        });

        var actions = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star)),
            ColumnSpacing = 12,
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            RowSpacing = 12
        };

        var addCustomerButton = BuildActionButton("AddCustomerCommand", "\uE7FE", "AddCustomer");
        Grid.SetColumn(addCustomerButton, 0);
        actions.Children.Add(addCustomerButton);

        var newRentalButton = BuildActionButton("AddContractCommand", "\uF88C", "NewRental");
        Grid.SetColumn(newRentalButton, 1);
        actions.Children.Add(newRentalButton);

        var staticsButton = BuildActionButton("GoToStaticsCommand", "\uF88C", "Statics");
        Grid.SetRow(staticsButton, 1);
        Grid.SetColumnSpan(staticsButton, 2);
        actions.Children.Add(staticsButton);

        root.Children.Add(actions);

        // ===== Activité récente =====
        var recentActivity = new VerticalStackLayout { Spacing = 12 };
        recentActivity.Children.Add(new Label
        {
            Style = FindResource("H2") as Style,
            Text = Tr("RecentActivity")
        });

        var activityList = new CollectionView
        {
            SelectionMode = SelectionMode.None,
            ItemTemplate = new DataTemplate(new ActivityTemplate { root = this }.LoadDataTemplate)
        };
        activityList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("Activities"));

        recentActivity.Children.Add(new Border
        {
            Style = FindResource("CardBorder") as Style,
            Content = activityList
        });
        root.Children.Add(recentActivity);

        Content = new ScrollView { Content = root };
    }

    private Border BuildStatCard(int row, int column, string backgroundKey, string glyph, string titleKey, string valuePath, string? valueColorKey)
    {
        var card = new Border
        {
            BackgroundColor = FindResource(backgroundKey) as Color,
            Style = FindResource("CardBorder") as Style
        };
        Grid.SetRow(card, row);
        Grid.SetColumn(card, column);

        var layout = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Auto),
                new ColumnDefinition(GridLength.Star)),
            ColumnSpacing = 10
        };
        layout.Children.Add(new Label
        {
            Style = FindResource("SidebarIcon") as Style,
            Text = glyph
        });

        var texts = new VerticalStackLayout { Spacing = 2 };
        Grid.SetColumn(texts, 1);
        texts.Children.Add(new Label
        {
            Style = FindResource("Muted") as Style,
            Text = Tr(titleKey)
        });

        var value = new Label { Style = FindResource("H1") as Style };
        value.SetBinding(Label.TextProperty, new Binding(valuePath, stringFormat: "{0}"));
        if (valueColorKey != null)
            value.TextColor = FindResource(valueColorKey) as Color;
        texts.Children.Add(value);

        layout.Children.Add(texts);
        card.Content = layout;
        return card;
    }

    private Button BuildActionButton(string commandPath, string glyph, string textKey)
    {
        var button = new Button();
        button.SetBinding(Button.CommandProperty, new Binding(commandPath));
        button.ImageSource = new FontImageSource
        {
            FontFamily = "MaterialIcons",
            Glyph = glyph,
            Color = FindResource("White") as Color,
            Size = 20
        };
        button.Style = FindResource("PrimaryButton") as Style;
        button.Text = Tr(textKey);
        return button;
    }

    private object? FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }

    private static string Tr(string key) =>
        new TrExtension { Key = key }.ProvideValue(null!);
}
