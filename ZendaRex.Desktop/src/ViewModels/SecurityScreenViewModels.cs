namespace ZendaRex.Desktop.ViewModels;

// Screens of the larger program that this part does not hold: no view is written for them, so
// the ViewLocator shows its "Not Found" placeholder when one is the current view.
public sealed class SecurityViewModel : ViewModelBase;

public sealed class SecurityApiViewModel : ViewModelBase;

public sealed class DpePkcs11UtilityViewModel : ViewModelBase;

public sealed class KeyStorageViewModel : ViewModelBase;
