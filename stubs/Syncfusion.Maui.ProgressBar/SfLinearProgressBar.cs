// Stand-in for Syncfusion.Maui.ProgressBar (not served here): the linear bar the loading page
// shows, holding the values it is given.
namespace Syncfusion.Maui.ProgressBar;

public class SfLinearProgressBar : View
{
    public bool IsIndeterminate { get; set; }
    public double ProgressCornerRadius { get; set; }
    public Brush ProgressFill { get; set; }
    public double ProgressHeight { get; set; }
    public double TrackCornerRadius { get; set; }
    public Brush TrackFill { get; set; }
    public double TrackHeight { get; set; }
}
