/*
 * Maps each ViewModelBase instance to its view by renaming its type and creating that type through
 * reflection. When no such type exists, a TextBlock naming the missing type is returned instead.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Mvvm.ComponentModel;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using ZendaRex.Desktop.ViewModels;

namespace ZendaRex.Desktop;

[RequiresUnreferencedCode(
    "Default implementation of ViewLocator involves reflection which may be trimmed away.",
    Url = "https://docs.avaloniaui.net/docs/concepts/view-locator")]
public class ViewLocator : IDataTemplate
{
    public Control? Build(object? param)
    {
        if (param is null)
            return null;
        
        // Every "ViewModel" in the full name is replaced, namespace included:
        // ZendaRex.Desktop.ViewModels.MainWindowViewModel maps to
        // ZendaRex.Desktop.Views.MainWindowView.
        var name = param.GetType().FullName!.Replace("ViewModel", "View", StringComparison.Ordinal);
        // Without an assembly name, Type.GetType searches only the calling assembly and core
        // library.
        var type = Type.GetType(name);

        if (type != null)
        {
            // The view type needs a public parameterless constructor and must derive from Control,
            // or this line throws.
            return (Control)Activator.CreateInstance(type)!;
        }
        
        return new TextBlock { Text = "Not Found: " + name };
    }

    public bool Match(object? data)
    {
        return data is ViewModelBase;
    }
}
