/*
 * Builds, in code, the card control tree for one output page, with every visible value taken from
 * bindings on the DataContext the card inherits. A thumbnail on the left shows a rotated preview
 * image or, in its place, a placeholder text. To its right are four stacked text lines. A remove
 * button is overlaid on the top-right corner. Double-tap and pointer-press on the card, and clicks
 * on the remove button, are routed to handlers defined elsewhere in the window class.
 */
namespace ZendaRex.Desktop.Views
{
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Data;
    using Avalonia.Input;
    using Avalonia.Interactivity;
    using Avalonia.Layout;
    using Avalonia.Media;

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Returns the card unattached; the caller places it and supplies its DataContext, which
        /// the bindings below resolve against.
        /// </summary>
        private Control BuildOutputPageCard()
        {
            var card = new Border();
            card.Classes.Add("strip-card");
            // Registering for both Direct and Bubble lets taps and presses that start on inner
            // elements, such as the text blocks or image, still reach the card's handlers.
            card.AddHandler(InputElement.DoubleTappedEvent, OutputPage_DoubleTapped, RoutingStrategies.Direct | RoutingStrategies.Bubble);
            card.AddHandler(InputElement.PointerPressedEvent, OutputPage_PointerPressed, RoutingStrategies.Direct | RoutingStrategies.Bubble);

            // The Panel stacks its children in one cell, so the remove button added later can
            // float over the grid rather than take a grid column.
            var cardPanel = new Panel();
            card.Child = cardPanel;

            // The first column is a fixed 74 pixels for the thumbnail, and the star column takes
            // the remaining width for the four auto-sized text rows.
            var layoutGrid = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions
                {
                    new ColumnDefinition(new GridLength(74, GridUnitType.Pixel)),
                    new ColumnDefinition(new GridLength(1, GridUnitType.Star))
                },
                RowDefinitions = new RowDefinitions
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                }
            };
            cardPanel.Children.Add(layoutGrid);

            var thumbnailShell = new Border
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(6),
                ClipToBounds = true
            };
            // Spanning all four rows keeps the thumbnail beside the whole text block instead of
            // only the first line.
            Grid.SetRowSpan(thumbnailShell, 4);
            // Width and Height share one binding, so the shell stays square at whatever size
            // ThumbnailSize gives.
            thumbnailShell.Bind(Layoutable.WidthProperty, new Binding("ThumbnailSize"));
            thumbnailShell.Bind(Layoutable.HeightProperty, new Binding("ThumbnailSize"));
            // Resource observables re-apply the brush whenever the resource changes, such as on a
            // theme switch, unlike a one-time lookup.
            thumbnailShell.Bind(Border.BackgroundProperty, thumbnailShell.GetResourceObservable("ThumbnailShellBrush"));
            thumbnailShell.Bind(Border.BorderBrushProperty, thumbnailShell.GetResourceObservable("ThumbnailBorderBrush"));
            layoutGrid.Children.Add(thumbnailShell);

            var thumbnailGrid = new Grid();
            thumbnailShell.Child = thumbnailGrid;

            var previewBox = new Viewbox
            {
                Stretch = Stretch.Uniform,
                Margin = new Thickness(2)
            };
            // The preview and the placeholder bind to ShowPreviewImage and its negation, so
            // exactly one of the two overlapping children in this cell is visible.
            previewBox.Bind(Visual.IsVisibleProperty, new Binding("ShowPreviewImage"));
            thumbnailGrid.Children.Add(previewBox);

            // A layout transform changes the measured size, not just the rendering. For example, a
            // 200x100 image turned 90 degrees is laid out as 100x200, and the Viewbox then scales
            // that rotated shape uniformly to fit the square shell.
            var transformHost = new LayoutTransformControl();
            previewBox.Child = transformHost;

            var rotation = new RotateTransform();
            // The transform is not a control, so transformHost is given as the binding's anchor whose
            // DataContext resolves DisplayRotation.
            rotation.Bind(RotateTransform.AngleProperty, new Binding("DisplayRotation") { DefaultAnchor = new System.WeakReference(transformHost) });
            transformHost.LayoutTransform = rotation;

            var previewImage = new Image
            {
                Stretch = Stretch.Uniform
            };
            previewImage.Bind(Image.SourceProperty, new Binding("Thumbnail"));
            transformHost.Child = previewImage;

            var placeholderText = new TextBlock
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                FontWeight = FontWeight.SemiBold
            };
            placeholderText.Bind(TextBlock.TextProperty, new Binding("Placeholder"));
            placeholderText.Bind(TextBlock.ForegroundProperty, placeholderText.GetResourceObservable("ThumbnailTextBrush"));
            placeholderText.Bind(Visual.IsVisibleProperty, new Binding("!ShowPreviewImage"));
            thumbnailGrid.Children.Add(placeholderText);

            var nameText = new TextBlock
            {
                FontWeight = FontWeight.SemiBold
            };
            Grid.SetColumn(nameText, 1);
            nameText.Bind(TextBlock.TextProperty, new Binding("Name"));
            nameText.Bind(TextBlock.ForegroundProperty, nameText.GetResourceObservable("HeadingBrush"));
            layoutGrid.Children.Add(nameText);

            // Only this line trims with an ellipsis, so a long DisplayText cannot widen the star
            // column.
            var displayText = new TextBlock
            {
                TextTrimming = TextTrimming.CharacterEllipsis
            };
            Grid.SetColumn(displayText, 1);
            Grid.SetRow(displayText, 1);
            displayText.Bind(TextBlock.TextProperty, new Binding("DisplayText"));
            displayText.Classes.Add("muted");
            layoutGrid.Children.Add(displayText);

            var subtitleText = new TextBlock
            {
                FontSize = 11
            };
            Grid.SetColumn(subtitleText, 1);
            Grid.SetRow(subtitleText, 2);
            subtitleText.Bind(TextBlock.TextProperty, new Binding("ThumbnailSubtitle"));
            subtitleText.Bind(TextBlock.ForegroundProperty, subtitleText.GetResourceObservable("MutedBrush"));
            layoutGrid.Children.Add(subtitleText);

            var statusText = new TextBlock
            {
                FontSize = 11
            };
            Grid.SetColumn(statusText, 1);
            Grid.SetRow(statusText, 3);
            statusText.Bind(TextBlock.TextProperty, new Binding("StatusText"));
            statusText.Bind(TextBlock.ForegroundProperty, statusText.GetResourceObservable("MutedBrush"));
            layoutGrid.Children.Add(statusText);

            // The negative top and right margins push the button 4 pixels past the card's
            // top-right corner.
            var removeButton = new Button
            {
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Top,
                Margin = new Thickness(0, -4, -4, 0)
            };
            removeButton.Classes.Add("remove-page");
            removeButton.AddHandler(Button.ClickEvent, OutputPage_RemoveButtonClick, RoutingStrategies.Direct | RoutingStrategies.Bubble);
            ToolTip.SetTip(removeButton, "Şeritten kaldır");
            removeButton.Content = new TextBlock
            {
                Text = "✕",
                FontSize = 11,
                FontWeight = FontWeight.Bold
            };
            // Added after the grid, so it renders above the grid's contents in the shared Panel
            // cell.
            cardPanel.Children.Add(removeButton);

            return card;
        }
    }
}
