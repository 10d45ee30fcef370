/*
 * Runs a camera page that captures a photo for an attendance punch. Each time the page appears, it
 * replaces the shared cancellation source, loads view-model data and queues a lookup for the rear
 * camera. A tap calls CaptureImage, and the MediaCaptured handler then copies the image, shows a
 * preview, saves a rotated JPEG under a new sync GUID and asks the view model to process it. On
 * success it sends a sync message and navigates away. Leaving the page cancels the token source,
 * unhooks the capture handler and disconnects the camera, and _isDisposingCamera blocks captures
 * until the page appears again.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Graphics.Platform;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;
using MiriRo.Helpers;
using MiriRo.Services;
using MiriRo.ViewModels;
using CameraViewCT = CommunityToolkit.Maui.Views.CameraView;

namespace MiriRo.Views;

public partial class CameraPage : ContentPage
{
    /// <summary>
    /// Also the BindingContext. Its ProcessingPhoto flag is the gate that stops a second capture
    /// while one is in progress.
    /// </summary>
    private readonly CameraViewModel _vm;

    private readonly ICameraProvider _cameraProvider;

    /// <summary>
    /// Replaced on every appearance and cancelled then set to null on teardown. Camera
    /// initialization and capture both take their tokens from it.
    /// </summary>
    private CancellationTokenSource? _cancellationTokenSource;
    private bool _isDisposingCamera;
    /// <summary>
    /// Only DisposeCameraSafely takes this lock. The other reads and writes of _isDisposingCamera
    /// happen without it.
    /// </summary>
    private readonly object _disposeLock = new();

    public CameraPage(CameraViewModel vm, ICameraProvider cameraProvider)
    {
        InitializeComponent();

        BindingContext = vm;
        _vm = vm;
        _cameraProvider = cameraProvider;
    }

    private void InitializeCancellationToken()
    {
        try
        {
            // Disposes any source left from an earlier appearance before replacing it. After a
            // teardown the field is already null, so the ?. skips the call.
            _cancellationTokenSource?.Dispose();
            _cancellationTokenSource = new CancellationTokenSource();
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();
        InitializeCancellationToken();
        _vm.LoadData();

        // A page shown again after DisposeCameraSafely gets back what that teardown took: the flag,
        // the capture handler and the camera's disconnected handler, whose new platform view takes
        // the old one's place in the grid.
        if (_isDisposingCamera)
        {
            _isDisposingCamera = false;
            MyCamera.MediaCaptured += MyCamera_MediaCaptured;
            if (MyCamera.Handler == null && MyCamera.Parent is Layout { Handler: not null } grid)
                grid.Handler.Invoke(nameof(ILayoutHandler.Update), new LayoutHandlerUpdate(grid.IndexOf(MyCamera), MyCamera));
        }

        // Queued on the dispatcher so camera setup runs after OnAppearing has returned, starting
        // after a 100 ms delay.
        Dispatcher.Dispatch(async () =>
        {
            await Task.Delay(100);
            await SafeInitializeCameraAsync();
        });
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        DisposeCameraSafely();
    }

    private async Task SafeInitializeCameraAsync()
    {
        try
        {
            // Cancelled by whichever comes first: teardown cancelling the page source, or 10
            // seconds passing. For example, a refresh that takes 12 s ends in
            // OperationCanceledException, which the catch below reports as an initialization
            // error.
            using var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(_cancellationTokenSource.Token);
            timeoutCts.CancelAfter(TimeSpan.FromSeconds(10));

            await _cameraProvider.RefreshAvailableCameras(timeoutCts.Token);
            // Only a rear camera is picked. On a device with only a front camera this yields null
            // and the else branch shows an error.
            MyCamera.SelectedCamera = _cameraProvider.AvailableCameras.FirstOrDefault(c => c.Position == CameraPosition.Rear);

            if (MyCamera.SelectedCamera != null)
            {
                MyCamera.IsEnabled = true;
            }
            else
            {
                await ShowCameraError("Câmera não encontrada");
            }
        }
        catch (Exception ex)
        {
            await ShowCameraError("Erro ao inicializar a câmera", ex);
        }
    }

    private void DisposeCameraSafely()
    {
        lock (_disposeLock)
        {
            // Both OnDisappearing and OnNavigatedFrom call this method. The flag makes the second
            // call a no-op, and it stays set until the page appears again.
            if (_isDisposingCamera) return;

            _isDisposingCamera = true;

            try
            {
                // 1. Cancelar operações pendentes
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();
                // With the field null, later ?. checks skip it until OnAppearing creates a new
                // source.
                _cancellationTokenSource = null;

                // 2. Remover handler antes de desabilitar
                if (MyCamera != null)
                {
                    MyCamera.MediaCaptured -= MyCamera_MediaCaptured;

                    // 3. Desabilitar câmera primeiro
                    MyCamera.IsEnabled = false;

                    // 4. Desconectar handler se existir
                    if (MyCamera.Handler?.PlatformView != null)
                    {
                        MyCamera.Handler?.DisconnectHandler();
                    }
                }
            }
            catch (Exception ex)
            {
                MonitorHelper.TrackError(ex);
            }
        }
    }

    /// <summary>
    /// Static, so it uses no page state. It logs the exception only when one is passed and shows
    /// the message with an empty second text.
    /// </summary>
    private static async Task ShowCameraError(string message, Exception? ex = null)
    {
        if (ex != null)
        {
            MonitorHelper.TrackError(ex);
        }

        var popUpPage = new PopUpPage(message, "");
        await popUpPage.ShowAsync();
    }

    protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
    {
        base.OnNavigatedFrom(args);

        // Força o Dispose imediato
        DisposeCameraSafely();
    }

    /// <summary>
    /// Runs alongside the Button's Clicked handler, which is bound to RegisterAttendanceCommand.
    /// The flag set here is cleared in MyCamera_MediaCaptured's finally block, or here when the
    /// capture call fails, so it acts as a gate against double punches until the captured image
    /// has been handled.
    /// </summary>
    private async void TakePhoto(object sender, EventArgs e)
    {
        // Either gate makes the tap return silently, so repeated taps during a capture or teardown
        // do nothing.
        if (_vm.ProcessingPhoto || _isDisposingCamera)
            return;

        _vm.ProcessingPhoto = true;

        try
        {
            await MyCamera.CaptureImage(_cancellationTokenSource.Token);
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
            // Cleared here only when CaptureImage throws. On success the flag stays set until the
            // handler's finally block.
            _vm.ProcessingPhoto = false;
        }
    }

    private async void MyCamera_MediaCaptured(object sender, MediaCapturedEventArgs e)
    {
        // A capture that completes after teardown is dropped, so no save, processing or navigation
        // runs for a page that is leaving.
        if (_isDisposingCamera || _cancellationTokenSource?.IsCancellationRequested == true)
            return;

        try
        {
            if (e?.Media == null)
            {
                MiriRo.Helpers.PopupHelper.Show("Erro inesperado", "A câmera não conseguiu capturar a imagem. Tente novamente.");
                return;
            }

            using MemoryStream memoryStream = new();
            // Buffered in memory so the same bytes can feed both the preview and the saved file.
            // The position is rewound after copying.
            await e.Media.CopyToAsync(memoryStream);
            memoryStream.Seek(0, SeekOrigin.Begin);

            if (Dispatcher.IsDispatchRequired)
            {
                Dispatcher.Dispatch(() =>
                {
                    // The factory builds a new MemoryStream from a byte copy on every call, so the
                    // preview never shares a read position with the stream saved below.
                    PhotoTaken.Source = ImageSource.FromStream(() => new MemoryStream(memoryStream.ToArray()));
                });
            }
            else
            {
                PhotoTaken.Source = ImageSource.FromStream(() => new MemoryStream(memoryStream.ToArray()));
            }

            memoryStream.Seek(0, SeekOrigin.Begin);
            // Rewound again so the save reads from the first byte.
            await SaveImageToFileAsync(memoryStream);

            // A false result keeps the user on the page. The finally block still clears
            // ProcessingPhoto, so another tap can retry.
            if (await _vm.ProcessPhotoAsync())
            {
                WeakReferenceMessenger.Default.Send(new MessengerSyncAttendancesService(true));
                // The "//" prefix makes it an absolute Shell route. StayConnected chooses between
                // the home page and the PIN page.
                var target = Settings.StayConnected ? "HomePage" : "PinPage";
                await NavigateToAsync("//" + target);
            }
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }
        finally
        {
            _vm.ProcessingPhoto = false;
        }
    }

    private async Task SaveImageToFileAsync(Stream imageStream)
    {
        // A new GUID on every save, stored in Settings and combined with EmployeeID to build the
        // file path.
        Settings.SyncGUID = System.Guid.NewGuid().ToString();
        var filePath = CameraHelper.GetPhotoFilePath(Settings.EmployeeID, Settings.SyncGUID, false);

        try
        {
            var imageRotate = await FilesHelper.RotateResizeAsync(imageStream);

            var image = PlatformImage.FromStream(imageRotate);

            try
            {
                using var fileStream = File.Create(filePath);
                // First attempt: PlatformImage encodes a JPEG at quality 0.8.
                await image.SaveAsync(fileStream, ImageFormat.Jpeg, 0.8f);
            }
            catch
            {
                // Fallback path: rewinds the rotated stream, decodes it with Android BitmapFactory
                // and compresses at 80, the same quality on a 0–100 scale. File.Create truncates
                // anything the first attempt wrote.
                imageRotate.Seek(0, SeekOrigin.Begin);
                using var fileStream = File.Create(filePath);
                var bitmap = await Android.Graphics.BitmapFactory.DecodeStreamAsync(imageRotate);
                if (bitmap == null) throw new InvalidOperationException("Bitmap is null");
                await bitmap.CompressAsync(Android.Graphics.Bitmap.CompressFormat.Jpeg, 80, fileStream);
                await fileStream.FlushAsync();
            }
        }
        catch (Exception ex)
        {
            // The error is shown in a popup, dispatched to the UI thread when needed, and tracked.
            // It is not rethrown, so the capture handler goes on to ProcessPhotoAsync.
            if (Dispatcher.IsDispatchRequired)
            {
                Dispatcher.Dispatch(async () =>
                {
                    await new PopUpPage("err stage ", ex.Message).ShowAsync();
                });
            }
            else
            {
                await new PopUpPage("err stage ", ex.Message).ShowAsync();
            }
            MonitorHelper.TrackError(ex);
        }
    }

    private async Task NavigateToAsync(string target)
    {
        // Desabilitar câmera antes de navegar
        MyCamera.IsEnabled = false;

        // Pequeno delay para Android processar
        await Task.Delay(100);

        // GoToAsync always runs on the UI thread, and DispatchAsync is awaited so the caller waits
        // for navigation to finish.
        if (Dispatcher.IsDispatchRequired)
        {
            await Dispatcher.DispatchAsync(async () => await Shell.Current.GoToAsync(target));
        }
        else
        {
            await Shell.Current.GoToAsync(target);
        }
    }

}
