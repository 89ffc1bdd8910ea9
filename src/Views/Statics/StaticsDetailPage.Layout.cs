/*
 * Builds this view's whole layout in code, binding cards, inventory panels and lists to properties
 * of the BindingContext.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Melvador.Resources.Strings;

namespace Melvador.Views.Statics {
    public partial class StaticsDetailPage : ContentView {
        /// <summary>
        /// Labels are translated once at build time through Tr, so they do not follow a later
        /// language change.
        /// </summary>
        private void InitializeComponent() {
            string Tr(string key) => new TrExtension { Key = key }.ProvideValue(new Microsoft.Maui.Controls.Xaml.Internals.XamlServiceProvider());

            this.SetAppThemeColor(VisualElement.BackgroundColorProperty, Color.FromArgb("#F5F5F5"), Color.FromArgb("#121212"));

            var scrollView = new ScrollView();
            var mainLayout = new VerticalStackLayout {
                Padding = new Thickness(20.0),
                Spacing = 20.0
            };

            // Page title
            var titleLayout = new HorizontalStackLayout {
                Spacing = 10.0,
                VerticalOptions = LayoutOptions.Center
            };
            titleLayout.Children.Add(new BoxView {
                CornerRadius = new CornerRadius(2.0),
                HeightRequest = 30.0,
                WidthRequest = 5.0,
                Color = Color.FromArgb("#512BD4")
            });
            titleLayout.Children.Add(new Label {
                FontAttributes = FontAttributes.Bold,
                FontSize = 24.0,
                Text = Tr("PanelStatics"),
                VerticalOptions = LayoutOptions.Center
            });
            mainLayout.Children.Add(titleLayout);

            // Summary cards
            var summaryLayout = new FlexLayout {
                JustifyContent = Microsoft.Maui.Layouts.FlexJustify.SpaceBetween,
                Wrap = Microsoft.Maui.Layouts.FlexWrap.Wrap
            };

            var totalRevenueValue = new Label {
                FontAttributes = FontAttributes.Bold,
                FontSize = 20.0,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.FromArgb("#0D47A1")
            };
            totalRevenueValue.SetBinding(Label.TextProperty, new Binding("TotalRevenue", stringFormat: "{0:N0}"));
            var totalRevenueLayout = new VerticalStackLayout {
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 5.0,
                VerticalOptions = LayoutOptions.Center
            };
            totalRevenueLayout.Children.Add(new Label {
                FontSize = 14.0,
                HorizontalOptions = LayoutOptions.Center,
                Text = Tr("TotalRevenue"),
                TextColor = Color.FromArgb("#1976D2")
            });
            totalRevenueLayout.Children.Add(totalRevenueValue);
            summaryLayout.Children.Add(new Border {
                Margin = new Thickness(5.0),
                BackgroundColor = Color.FromArgb("#E3F2FD"),
                HeightRequest = 120.0,
                Stroke = Brush.Transparent,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15.0) },
                WidthRequest = 150.0,
                Content = totalRevenueLayout
            });

            var monthlyRevenueValue = new Label {
                FontAttributes = FontAttributes.Bold,
                FontSize = 24.0,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.FromArgb("#1B5E20")
            };
            monthlyRevenueValue.SetBinding(Label.TextProperty, new Binding("TotalMonth", stringFormat: "{0:N0}"));
            var monthlyRevenueLayout = new VerticalStackLayout {
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 5.0,
                VerticalOptions = LayoutOptions.Center
            };
            monthlyRevenueLayout.Children.Add(new Label {
                FontSize = 14.0,
                HorizontalOptions = LayoutOptions.Center,
                Text = Tr("MonthlyRevenue"),
                TextColor = Color.FromArgb("#388E3C")
            });
            monthlyRevenueLayout.Children.Add(monthlyRevenueValue);
            summaryLayout.Children.Add(new Border {
                Margin = new Thickness(5.0),
                BackgroundColor = Color.FromArgb("#F1F8E9"),
                HeightRequest = 120.0,
                Stroke = Brush.Transparent,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15.0) },
                WidthRequest = 150.0,
                Content = monthlyRevenueLayout
            });

            var weeklyRevenueValue = new Label {
                FontAttributes = FontAttributes.Bold,
                FontSize = 24.0,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.FromArgb("#E65100")
            };
            weeklyRevenueValue.SetBinding(Label.TextProperty, new Binding("TotalWeek", stringFormat: "{0:N0}"));
            var weeklyRevenueLayout = new VerticalStackLayout {
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 5.0,
                VerticalOptions = LayoutOptions.Center
            };
            weeklyRevenueLayout.Children.Add(new Label {
                FontSize = 14.0,
                HorizontalOptions = LayoutOptions.Center,
                Text = Tr("WeeklyRevenue"),
                TextColor = Color.FromArgb("#F57C00")
            });
            weeklyRevenueLayout.Children.Add(weeklyRevenueValue);
            summaryLayout.Children.Add(new Border {
                Margin = new Thickness(5.0),
                BackgroundColor = Color.FromArgb("#FFF3E0"),
                HeightRequest = 120.0,
                Stroke = Brush.Transparent,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15.0) },
                WidthRequest = 150.0,
                Content = weeklyRevenueLayout
            });

            var dueAmountValue = new Label {
                FontAttributes = FontAttributes.Bold,
                FontSize = 20.0,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.FromArgb("#B71C1C")
            };
            dueAmountValue.SetBinding(Label.TextProperty, new Binding("TotalDueAmount", stringFormat: "{0:N0}"));
            var dueAmountLayout = new VerticalStackLayout {
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 5.0,
                VerticalOptions = LayoutOptions.Center
            };
            dueAmountLayout.Children.Add(new Label {
                FontSize = 14.0,
                HorizontalOptions = LayoutOptions.Center,
                Text = Tr("TotalDueAmount"),
                TextColor = Color.FromArgb("#D32F2F")
            });
            dueAmountLayout.Children.Add(dueAmountValue);
            summaryLayout.Children.Add(new Border {
                Margin = new Thickness(5.0),
                BackgroundColor = Color.FromArgb("#FFEBEE"),
                HeightRequest = 120.0,
                Stroke = Brush.Transparent,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15.0) },
                WidthRequest = 150.0,
                Content = dueAmountLayout
            });
            mainLayout.Children.Add(summaryLayout);

            // Top equipments and inventory distribution
            var chartsGrid = new Grid {
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star)),
                ColumnSpacing = 20.0,
                RowDefinitions = new RowDefinitionCollection(new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto))
            };

            var topEquipmentsCard = new Border {
                Padding = new Thickness(15.0),
                BackgroundColor = Colors.White,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15.0) }
            };
            Grid.SetRow(topEquipmentsCard, 0);
            Grid.SetColumn(topEquipmentsCard, 0);
            var topEquipmentsLayout = new VerticalStackLayout { Spacing = 10.0 };
            topEquipmentsLayout.Children.Add(new Label {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16.0,
                Text = Tr("TopEquipments")
            });
            var topEquipmentsList = new CollectionView();
            topEquipmentsList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("TopEquipments"));
            topEquipmentsList.ItemTemplate = new DataTemplate(new TopEquipmentTemplate { root = this }.LoadDataTemplate);
            topEquipmentsLayout.Children.Add(topEquipmentsList);
            topEquipmentsCard.Content = topEquipmentsLayout;
            chartsGrid.Children.Add(topEquipmentsCard);

            var distributionCard = new Border {
                Padding = new Thickness(15.0),
                BackgroundColor = Colors.White,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15.0) }
            };
            Grid.SetRow(distributionCard, 0);
            Grid.SetColumn(distributionCard, 1);
            var distributionLayout = new VerticalStackLayout { Spacing = 10.0 };
            distributionLayout.Children.Add(new Label {
                FontAttributes = FontAttributes.Bold,
                FontSize = 16.0,
                Text = Tr("EquipmentDistribution")
            });

            var availableLayout = new HorizontalStackLayout { Spacing = 10.0 };
            availableLayout.Children.Add(new Label { Text = Tr("Available") });
            var availableValue = new Label {
                FontAttributes = FontAttributes.Bold,
                TextColor = Colors.Green
            };
            availableValue.SetBinding(Label.TextProperty, new Binding("AvailableInventory"));
            availableLayout.Children.Add(availableValue);
            distributionLayout.Children.Add(availableLayout);

            var inventoryProgress = new ProgressBar { ProgressColor = Colors.Green };
            inventoryProgress.SetBinding(ProgressBar.ProgressProperty, new Binding("InventoryRatio"));
            distributionLayout.Children.Add(inventoryProgress);

            var rentedLayout = new HorizontalStackLayout { Spacing = 10.0 };
            rentedLayout.Children.Add(new Label { Text = Tr("Rented") });
            var rentedValue = new Label {
                FontAttributes = FontAttributes.Bold,
                TextColor = Colors.Orange
            };
            rentedValue.SetBinding(Label.TextProperty, new Binding("RentedInventory"));
            rentedLayout.Children.Add(rentedValue);
            distributionLayout.Children.Add(rentedLayout);

            distributionCard.Content = distributionLayout;
            chartsGrid.Children.Add(distributionCard);
            mainLayout.Children.Add(chartsGrid);

            // Recent contracts
            mainLayout.Children.Add(new Label {
                Margin = new Thickness(0.0, 10.0, 0.0, 0.0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 18.0,
                Text = Tr("RecentOperations")
            });

            var recentCard = new Border {
                Padding = new Thickness(0.0),
                BackgroundColor = Colors.White,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(15.0) }
            };
            var recentList = new CollectionView();
            recentList.SetBinding(ItemsView.ItemsSourceProperty, new Binding("RecentContracts"));

            var recentHeader = new Grid {
                Padding = new Thickness(10.0),
                BackgroundColor = Color.FromArgb("#F0F0F0"),
                ColumnDefinitions = new ColumnDefinitionCollection(new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star))
            };
            recentHeader.Children.Add(new Label {
                FontAttributes = FontAttributes.Bold,
                Text = Tr("Contract")
            });
            var customerHeader = new Label {
                FontAttributes = FontAttributes.Bold,
                Text = Tr("Customer")
            };
            Grid.SetColumn(customerHeader, 1);
            recentHeader.Children.Add(customerHeader);
            var dateHeader = new Label {
                FontAttributes = FontAttributes.Bold,
                Text = Tr("Date")
            };
            Grid.SetColumn(dateHeader, 2);
            recentHeader.Children.Add(dateHeader);
            var amountHeader = new Label {
                FontAttributes = FontAttributes.Bold,
                Text = Tr("Amount")
            };
            Grid.SetColumn(amountHeader, 3);
            recentHeader.Children.Add(amountHeader);
            recentList.Header = recentHeader;

            recentList.ItemTemplate = new DataTemplate(new RecentContractTemplate { root = this }.LoadDataTemplate);
            recentCard.Content = recentList;
            mainLayout.Children.Add(recentCard);

            scrollView.Content = mainLayout;
            Content = scrollView;
        }
    }
}
