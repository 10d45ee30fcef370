// Temporary: the pages whose issue has not brought them into the build yet (see README); each
// line goes when its page lands.
namespace MiriRo.Views;

public partial class HomePage : ContentPage { }
public partial class ActivityListPage : ContentPage { }
public partial class ActivityPage : ContentPage { }
public partial class OverTimeRequisitionPage : ContentPage { }
public partial class AttendancesListPage : ContentPage { }
public partial class AttendanceDayPage : ContentPage { }
public partial class AttendanceRequestPage : ContentPage { }
public partial class LogBookPage : ContentPage { }
public partial class TimeCardListPage : ContentPage { }
public partial class TimeCardPage : ContentPage { }
public partial class TimeCardItemPage : ContentPage { }
public partial class TimeCardSignPage : ContentPage { }
