using Syncfusion.Maui.Popup;

namespace MiriRo.Views;

/// <summary>
/// Shown after a punch is stored, with the employee and the punch's date and time.
/// </summary>
public partial class PopUpAttendanceSuccess : SfPopup
{
    public string Avatar { get; set; }

    public string FullName { get; set; }

    public string EventDate { get; set; }

    public string EventTime { get; set; }

    public PopUpAttendanceSuccess(string avatar, string fullName, string eventDate, string eventTime)
    {
        Avatar = avatar;
        FullName = fullName;
        EventDate = eventDate;
        EventTime = eventTime;
        BindingContext = this;
        InitializeComponent();
    }
}
