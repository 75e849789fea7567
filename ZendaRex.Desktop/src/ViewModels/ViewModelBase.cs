/*
 * Common base that gives every view model ObservableObject's change notification.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ZendaRex.Desktop.ViewModels;

public abstract class ViewModelBase : ObservableObject
{
}
