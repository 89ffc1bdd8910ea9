/*
 * Builds in code one row view of the recent-activity feed. Each row is a grid of an initial chip,
 * a name-and-action stack and a time label. Every label binds by property name to the row's item.
 * Styles come from resources looked up through the owning page.
 */
namespace Melvador.Views.Statics
{
    public partial class StaticsPage : ContentView
    {
        private sealed class ActivityTemplate
        {
            /// <summary>
            /// Supplies FindResource for the styles, so it must be set before LoadDataTemplate
            /// runs.
            /// </summary>
            internal StaticsPage root;

            /// <summary>
            /// Builds one row of the recent-activity feed: the customer's initial, name and action,
            /// and how long ago it happened.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Both Auto columns take only the width their content needs, and the Star middle
                // column takes the rest.
                var grid = new Grid
                {
                    Padding = new Thickness(0, 6),
                    ColumnSpacing = 10,
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(GridLength.Auto),
                        new ColumnDefinition(GridLength.Star),
                        new ColumnDefinition(GridLength.Auto)
                    }
                };

                // A resource that is not a Style becomes null through the as cast, leaving the
                // default look.
                var initialLabel = new Label
                {
                    Style = root.FindResource("ChipText") as Style,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                initialLabel.SetBinding(Label.TextProperty, new Binding("Initial"));
                grid.Add(new Border
                {
                    Style = root.FindResource("Chip") as Style,
                    VerticalOptions = LayoutOptions.Center,
                    Content = initialLabel
                }, 0);

                // The name sits above the action, and the stack is centred against the chip and
                // time.
                var texts = new VerticalStackLayout { Spacing = 2, VerticalOptions = LayoutOptions.Center };
                var nameLabel = new Label { Style = root.FindResource("H2") as Style };
                nameLabel.SetBinding(Label.TextProperty, new Binding("CustomerName"));
                texts.Children.Add(nameLabel);
                var actionLabel = new Label { Style = root.FindResource("Muted") as Style };
                actionLabel.SetBinding(Label.TextProperty, new Binding("ActionStr"));
                texts.Children.Add(actionLabel);
                grid.Add(texts, 1);

                // FontSize is a local value, so it overrides any font size the Muted style sets.
                var timeLabel = new Label
                {
                    Style = root.FindResource("Muted") as Style,
                    FontSize = 11,
                    VerticalOptions = LayoutOptions.Center
                };
                timeLabel.SetBinding(Label.TextProperty, new Binding("TimeAgo"));
                grid.Add(timeLabel, 2);

                return grid;
            }
        }
    }
}
