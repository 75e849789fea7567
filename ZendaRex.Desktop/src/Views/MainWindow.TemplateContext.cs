/*
 * Context<T> keeps a list of parent objects that builders push and pop as they create nested
 * controls, and it answers service requests for its own interfaces with itself. XamlIlHelpers uses
 * reflection to turn a property name into a read-only ClrPropertyInfo, which gives bindings a
 * getter and a type. ItemTemplates.CreateContext starts each context from the MainWindow found as
 * root in the provider it is handed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Data.Core;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using ZendaRex.Desktop.ViewModels;

namespace ZendaRex.Desktop.Views;

/// <summary>
/// The names that MainWindow's compiled item template builders resolve to. The XAML
/// compiler's own context and helpers are internal to the assemblies it writes, so these give the
/// builders a service provider over their parent stack and the properties their bindings read.
/// </summary>
public partial class MainWindow
{
    private static class XamlIlContext
    {
        public sealed class Context<T> : IServiceProvider, IProvideValueTarget, IRootObjectProvider, IAvaloniaXamlIlParentStackProvider
            where T : class
        {
            /// <summary>
            /// Outermost parent sits at index 0 and the innermost at the end; TargetObject reads
            /// the last entry, so it throws if nothing has been pushed.
            /// </summary>
            private readonly List<object> _parents = [];

            public Context(T rootObject)
            {
                RootObject = rootObject;
            }

            public T RootObject { get; }

            public object? IntermediateRoot { get; set; }

            public object? ProvideTargetProperty { get; set; }

            object IProvideValueTarget.TargetObject => _parents[^1];

            /// <summary>
            /// Returns whatever the builder last set; nothing here checks it for null.
            /// </summary>
            object IProvideValueTarget.TargetProperty => ProvideTargetProperty!;

            object IRootObjectProvider.RootObject => RootObject;

            object IRootObjectProvider.IntermediateRootObject => IntermediateRoot!;

            // Innermost parent first.
            IEnumerable<object> IAvaloniaXamlIlParentStackProvider.Parents => Enumerable.Reverse(_parents);

            public void PushParent(object parent) => _parents.Add(parent);

            /// <summary>
            /// Must pair with PushParent; on an empty list RemoveAt gets -1 and throws.
            /// </summary>
            public void PopParent() => _parents.RemoveAt(_parents.Count - 1);

            /// <summary>
            /// A request for any interface this class implements, such as IRootObjectProvider or
            /// IProvideValueTarget, gets the context itself; every other type gets null.
            /// </summary>
            public object? GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
        }
    }

    private static class XamlIlHelpers
    {
        public static ClrPropertyInfo ShowPreviewImageProperty() => Property<PageThumbnailViewModel>(nameof(PageThumbnailViewModel.ShowPreviewImage));

        public static ClrPropertyInfo DisplayRotationProperty() => Property<PageThumbnailViewModel>(nameof(PageThumbnailViewModel.DisplayRotation));

        public static ClrPropertyInfo ThumbnailProperty() => Property<PageThumbnailViewModel>(nameof(PageThumbnailViewModel.Thumbnail));

        public static ClrPropertyInfo PlaceholderProperty() => Property<PageThumbnailViewModel>(nameof(PageThumbnailViewModel.Placeholder));

        public static ClrPropertyInfo NameProperty() => Property<PageThumbnailViewModel>(nameof(PageThumbnailViewModel.Name));

        public static ClrPropertyInfo DisplayTextProperty() => Property<PageThumbnailViewModel>(nameof(PageThumbnailViewModel.DisplayText));

        public static ClrPropertyInfo ThemeDisplayNameProperty() => Property<ThemeOption>(nameof(ThemeOption.DisplayName));

        private static ClrPropertyInfo Property<T>(string name)
        {
            var property = typeof(T).GetProperty(name)!;
            // The setter argument is null, so these bindings can read the view model but not write
            // back to it; a misspelt name leaves property null and fails here.
            return new ClrPropertyInfo(name, property.GetValue, null, property.PropertyType);
        }
    }

    private partial class ItemTemplates
    {
        private static XamlIlContext.Context<MainWindow> CreateContext(IServiceProvider param)
        {
            // Both casts assume the provider offers IRootObjectProvider and that its root is a
            // MainWindow; otherwise this throws rather than returning null.
            var rootProvider = (IRootObjectProvider)param.GetService(typeof(IRootObjectProvider))!;
            return new XamlIlContext.Context<MainWindow>((MainWindow)rootProvider.RootObject);
        }
    }
}
