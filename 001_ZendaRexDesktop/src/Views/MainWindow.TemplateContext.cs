using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Data.Core;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using ZendaRex.Desktop.ViewModels;

namespace ZendaRex.Desktop.Views;

/// <summary>
/// The names that the compiled card builders of MainWindow's jit piece resolve to. The XAML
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
            private readonly List<object> _parents = [];

            public Context(T rootObject)
            {
                RootObject = rootObject;
            }

            public T RootObject { get; }

            public object? IntermediateRoot { get; set; }

            public object? ProvideTargetProperty { get; set; }

            object IProvideValueTarget.TargetObject => _parents[^1];

            object IProvideValueTarget.TargetProperty => ProvideTargetProperty!;

            object IRootObjectProvider.RootObject => RootObject;

            object IRootObjectProvider.IntermediateRootObject => IntermediateRoot!;

            // Innermost parent first.
            IEnumerable<object> IAvaloniaXamlIlParentStackProvider.Parents => Enumerable.Reverse(_parents);

            public void PushParent(object parent) => _parents.Add(parent);

            public void PopParent() => _parents.RemoveAt(_parents.Count - 1);

            public object? GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
        }
    }

    private static class XamlIlHelpers
    {
        public static ClrPropertyInfo rx() => Property<PageThumbnailViewModel>(nameof(PageThumbnailViewModel.ShowPreviewImage));

        public static ClrPropertyInfo rz() => Property<PageThumbnailViewModel>(nameof(PageThumbnailViewModel.DisplayRotation));

        public static ClrPropertyInfo sc() => Property<PageThumbnailViewModel>(nameof(PageThumbnailViewModel.Thumbnail));

        public static ClrPropertyInfo se() => Property<PageThumbnailViewModel>(nameof(PageThumbnailViewModel.Placeholder));

        public static ClrPropertyInfo sg() => Property<PageThumbnailViewModel>(nameof(PageThumbnailViewModel.Name));

        public static ClrPropertyInfo si() => Property<PageThumbnailViewModel>(nameof(PageThumbnailViewModel.DisplayText));

        public static ClrPropertyInfo sz() => Property<ThemeOption>(nameof(ThemeOption.DisplayName));

        private static ClrPropertyInfo Property<T>(string name)
        {
            var property = typeof(T).GetProperty(name)!;
            return new ClrPropertyInfo(name, property.GetValue, null, property.PropertyType);
        }
    }

    private partial class XamlClosure_1
    {
        private static XamlIlContext.Context<MainWindow> CreateContext(IServiceProvider param)
        {
            var rootProvider = (IRootObjectProvider)param.GetService(typeof(IRootObjectProvider))!;
            return new XamlIlContext.Context<MainWindow>((MainWindow)rootProvider.RootObject);
        }
    }
}
