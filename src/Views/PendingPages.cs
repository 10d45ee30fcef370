// Temporary: the pages whose issue has not brought them into the build yet (see README); each
// line goes when its page lands.
namespace MiriRo.Views;

public partial class ActivationPage : ContentPage { }
public partial class ActivationPersonalDocumentPage : ContentPage { }
public partial class ActivationPersonalDocumentConfirmationPage : ContentPage { }
public partial class PasswordPage : ContentPage { }
public partial class PinPage : ContentPage { }
public partial class LoadingPage : ContentPage { }
public partial class ConfigPage : ContentPage { }
public partial class ChangePasswordPage : ContentPage { }
public partial class StoragePermissionPage : ContentPage { }
public partial class CameraPermissionPage : ContentPage { }
public partial class GPSPermissionPage : ContentPage { }
public partial class AttendancesListPage : ContentPage { }
public partial class AttendanceDayPage : ContentPage { }
public partial class AttendanceRequestPage : ContentPage { }
public partial class LogBookPage : ContentPage { }
public partial class TimeCardListPage : ContentPage { }
public partial class TimeCardPage : ContentPage { }
public partial class TimeCardItemPage : ContentPage { }
public partial class TimeCardSignPage : ContentPage { }
