/*
 * Builds two item templates for the main window by hand, as Avalonia control trees: a page card
 * with a thumbnail, title and detail line, and a text block for a theme option. Each builder gets
 * a context from its service provider. It then creates controls top-down, wrapping each in
 * BeginInit/EndInit and PushParent/PopParent so the context's parent stack matches the tree being
 * built. Styling from resources goes through BindResource, and data values go through BindPath.
 * Both helpers set and then clear the context's target property around ProvideValue.
 */
namespace ZendaRex.Desktop.Views;

using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Core;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.MarkupExtensions.CompiledBindings;
using Avalonia.Media;

public partial class MainWindow : Window
{
    private partial class ItemTemplates
    {
        /// <summary>
        /// Returns a Border whose Grid holds a thumbnail spanning both rows on the left, with the
        /// title and a muted detail line stacked on the right.
        /// </summary>
        public static Control BuildSourcePageCard(IServiceProvider param)
        {
            XamlIlContext.Context<MainWindow> context = CreateContext(param);
            var card = new Border();
            // The card is recorded as the intermediate root before any child is created, so every
            // later markup extension resolves against this tree.
            context.IntermediateRoot = card;
            card.BeginInit();
            context.PushParent(card);
            card.Classes.Add("source-page-card");
            // Double-tap and pointer-press handlers are methods on the window held as the
            // context's root object. Passing false for handledEventsToo means they skip events
            // already marked handled.
            card.AddHandler(InputElement.DoubleTappedEvent, new EventHandler<TappedEventArgs>(context.RootObject.SourcePage_DoubleTapped), RoutingStrategies.Direct | RoutingStrategies.Bubble, false);
            card.AddHandler(InputElement.PointerPressedEvent, new EventHandler<PointerPressedEventArgs>(context.RootObject.SourcePage_PointerPressed), RoutingStrategies.Direct | RoutingStrategies.Bubble, false);

            var layout = new Grid();
            layout.BeginInit();
            card.Child = layout;
            context.PushParent(layout);
            var columns = new ColumnDefinitions();
            columns.Capacity = 2;
            // The first column is a fixed 64 pixels for the 50-pixel-wide thumbnail, leaving room
            // for the 66-pixel height and a gap. The star column gives all remaining width to the
            // text.
            columns.Add(new ColumnDefinition(new GridLength(64, GridUnitType.Pixel)));
            columns.Add(new ColumnDefinition(new GridLength(1, GridUnitType.Star)));
            layout.ColumnDefinitions = columns;
            var rows = new RowDefinitions();
            rows.Capacity = 2;
            // Two auto-height rows, one for the title and one for the detail line.
            rows.Add(new RowDefinition(new GridLength(0, GridUnitType.Auto)));
            rows.Add(new RowDefinition(new GridLength(0, GridUnitType.Auto)));
            layout.RowDefinitions = rows;

            var thumbnail = new Border();
            thumbnail.BeginInit();
            layout.Children.Add(thumbnail);
            context.PushParent(thumbnail);
            // Spanning both rows keeps the thumbnail beside the title and detail rather than only
            // the title.
            Grid.SetRowSpan(thumbnail, 2);
            thumbnail.Width = 50;
            thumbnail.Height = 66;
            BindResource(context, thumbnail, Border.BackgroundProperty, "ThumbnailShellBrush");
            BindResource(context, thumbnail, Border.BorderBrushProperty, "ThumbnailBorderBrush");
            thumbnail.BorderThickness = new Thickness(1, 1, 1, 1);
            thumbnail.CornerRadius = new CornerRadius(6, 6, 6, 6);
            // Clipping keeps the image and placeholder inside the 6-pixel rounded corners.
            thumbnail.ClipToBounds = true;

            var thumbnailLayout = new Grid();
            thumbnailLayout.BeginInit();
            thumbnail.Child = thumbnailLayout;
            context.PushParent(thumbnailLayout);

            var rotation = new LayoutTransformControl();
            rotation.BeginInit();
            thumbnailLayout.Children.Add(rotation);
            context.PushParent(rotation);
            // Shown when the bound preview flag is true. The placeholder binds the same flag
            // negated, so one of the two is visible at a time.
            BindPath(context, rotation, Visual.IsVisibleProperty, XamlIlHelpers.ShowPreviewImageProperty(), false);
            var rotate = new RotateTransform();
            // The transform is not a Control and gets no BeginInit/EndInit, but it is still pushed
            // so its binding resolves with it as parent.
            context.PushParent(rotate);
            BindPath(context, rotate, RotateTransform.AngleProperty, XamlIlHelpers.DisplayRotationProperty(), false);
            context.PopParent();
            // A layout transform rotates during measure and arrange. A 90-degree angle therefore
            // swaps the space the image takes instead of only drawing it rotated.
            rotation.LayoutTransform = rotate;

            var image = new Image();
            image.BeginInit();
            rotation.Child = image;
            context.PushParent(image);
            BindPath(context, image, Image.SourceProperty, XamlIlHelpers.ThumbnailProperty(), false);
            image.Stretch = Stretch.Uniform;
            image.Margin = new Thickness(2, 2, 2, 2);
            context.PopParent();
            image.EndInit();
            context.PopParent();
            rotation.EndInit();

            var placeholder = new TextBlock();
            placeholder.BeginInit();
            thumbnailLayout.Children.Add(placeholder);
            context.PushParent(placeholder);
            BindPath(context, placeholder, TextBlock.TextProperty, XamlIlHelpers.PlaceholderProperty(), false);
            placeholder.HorizontalAlignment = HorizontalAlignment.Center;
            placeholder.VerticalAlignment = VerticalAlignment.Center;
            placeholder.FontWeight = FontWeight.SemiBold;
            BindResource(context, placeholder, TextBlock.ForegroundProperty, "ThumbnailTextBrush");
            // Negate is true here, so the placeholder text shows only while the preview flag is
            // false.
            BindPath(context, placeholder, Visual.IsVisibleProperty, XamlIlHelpers.ShowPreviewImageProperty(), true);
            context.PopParent();
            placeholder.EndInit();
            context.PopParent();
            thumbnailLayout.EndInit();
            context.PopParent();
            thumbnail.EndInit();

            var title = new TextBlock();
            title.BeginInit();
            layout.Children.Add(title);
            context.PushParent(title);
            Grid.SetColumn(title, 1);
            BindPath(context, title, TextBlock.TextProperty, XamlIlHelpers.NameProperty(), false);
            title.FontWeight = FontWeight.SemiBold;
            BindResource(context, title, TextBlock.ForegroundProperty, "HeadingBrush");
            context.PopParent();
            title.EndInit();

            var detail = new TextBlock();
            detail.BeginInit();
            layout.Children.Add(detail);
            context.PushParent(detail);
            Grid.SetColumn(detail, 1);
            Grid.SetRow(detail, 1);
            BindPath(context, detail, TextBlock.TextProperty, XamlIlHelpers.DisplayTextProperty(), false);
            detail.Classes.Add("muted");
            // Long detail text is cut with an ellipsis rather than wrapping or widening the card.
            detail.TextTrimming = TextTrimming.CharacterEllipsis;
            context.PopParent();
            detail.EndInit();

            // These last pops and EndInit calls unwind the grid and then the card, matching the
            // pushes made when each was opened.
            context.PopParent();
            layout.EndInit();
            context.PopParent();
            card.EndInit();
            return card;
        }

        /// <summary>
        /// Returns a single TextBlock bound to the theme display name. It uses the same context and
        /// init sequence as the card.
        /// </summary>
        public static Control BuildThemeOptionText(IServiceProvider param)
        {
            XamlIlContext.Context<MainWindow> context = CreateContext(param);
            var text = new TextBlock();
            context.IntermediateRoot = text;
            text.BeginInit();
            context.PushParent(text);
            BindPath(context, text, TextBlock.TextProperty, XamlIlHelpers.ThemeDisplayNameProperty(), false);
            context.PopParent();
            text.EndInit();
            return text;
        }

        /// <summary>
        /// Creates a dynamic resource reference for the given key, so the property follows later
        /// changes to that resource. The target property is set only for the ProvideValue call and
        /// reset to null, so a later extension cannot see a stale target.
        /// </summary>
        private static void BindResource(XamlIlContext.Context<MainWindow> context, AvaloniaObject target, AvaloniaProperty property, string key)
        {
            var extension = new DynamicResourceExtension(key);
            context.ProvideTargetProperty = property;
            IBinding binding = extension.ProvideValue(context);
            context.ProvideTargetProperty = null;
            target.Bind(property, binding);
        }

        /// <summary>
        /// Builds a one-step compiled path read through a property-changed accessor. When negate is
        /// true, Not is added before the property step, so a true value binds as false and a false
        /// value binds as true.
        /// </summary>
        private static void BindPath(XamlIlContext.Context<MainWindow> context, AvaloniaObject target, AvaloniaProperty property, IPropertyInfo source, bool negate)
        {
            var builder = new CompiledBindingPathBuilder();
            if (negate)
            {
                builder = builder.Not();
            }
            var extension = new CompiledBindingExtension(builder.Property(source, PropertyInfoAccessorFactory.CreateInpcPropertyAccessor).Build());
            context.ProvideTargetProperty = property;
            CompiledBindingExtension binding = extension.ProvideValue(context);
            context.ProvideTargetProperty = null;
            target.Bind(property, binding);
        }
    }
}
