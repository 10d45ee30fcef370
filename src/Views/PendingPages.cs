// Temporary: the pages whose issue has not brought them into the build yet (see README); each
// line goes when its page lands.
namespace MiriRo.Views;

public partial class HomePage : ContentPage { }
public partial class ActivityListPage : ContentPage { }
public partial class ActivityPage : ContentPage { }
public partial class OverTimeRequisitionPage : ContentPage { }
