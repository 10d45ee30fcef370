/*
 * Runs a front-camera selfie screen. The page binds to its view model, looks up and enables the
 * front camera after it appears, and tears the camera down when it disappears or is navigated away
 * from. A cancellation source and a teardown flag carry state between these lifecycle steps, and
 * OnAppearing uses the flag to restore the capture handler, the messenger registration and the
 * camera handler. A tap captures an image, which is copied into memory, shown through the view
 * model, saved as a JPEG file and then passed on through TakeSelfieAsync. Confirmation messages
 * from the messenger are forwarded to the view model.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Handlers;
using MiriRo.Helpers;
using MiriRo.ViewModels;

namespace MiriRo.Views;

public partial class BelsaTecPage : ContentPage
{
    private readonly BelsaTecViewModel _vm;
    private readonly ICameraProvider _cameraProvider;
    /// <summary>
    /// Replaced on each appearance and cancelled then set to null on teardown, so a camera lookup
    /// still running after the page leaves is stopped.
    /// </summary>
    private CancellationTokenSource _cancellationTokenSource;
    private readonly object _disposeLock = new();
    /// <summary>
    /// True from a teardown until the next OnAppearing; it guards DisposeCameraSafely and tells
    /// OnAppearing to restore what the teardown removed.
    /// </summary>
    private bool _isDisposingCamera = false;
    /// <summary>
    /// Kept in a field so OnAppearing can register the same handler again after OnDisappearing
    /// unregisters it.
    /// </summary>
    private readonly MessageHandler<object, ConfirmBelsaTec> _confirmation;

    public BelsaTecPage(BelsaTecViewModel vm, ICameraProvider cameraProvider)
    {
        InitializeComponent();
        BindingContext = vm;
        _vm = vm;
        _cameraProvider = cameraProvider;

        // Forwards only the message's Accepted value to the view model.
        _confirmation = async (r, message) =>
        {
            await _vm.Confirmation(message.Accepted);
        };
        WeakReferenceMessenger.Default.Register(this, _confirmation);
    }

    #region Métodos de Lifecycle

    private void InitializeCancellationToken()
    {
        try
        {
            // The previous source is disposed before it is replaced; after a teardown it is
            // already null and the call does nothing.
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

        // A page shown again after OnDisappearing gets back what it took: the confirmation
        // messages, the flag, the capture handler and the camera's disconnected handler, whose new
        // platform view takes the old one's place in the grid.
        if (!WeakReferenceMessenger.Default.IsRegistered<ConfirmBelsaTec>(this))
            WeakReferenceMessenger.Default.Register(this, _confirmation);
        if (_isDisposingCamera)
        {
            _isDisposingCamera = false;
            MyCamera.MediaCaptured += MyCamera_MediaCaptured;
            if (MyCamera.Handler == null && MyCamera.Parent is Layout { Handler: not null } grid)
                grid.Handler.Invoke(nameof(ILayoutHandler.Update), new LayoutHandlerUpdate(grid.IndexOf(MyCamera), MyCamera));
        }

        // Agendar inicialização da câmera no thread principal após um delay
        Dispatcher.Dispatch(async () =>
        {
            await Task.Delay(100); // Pequeno delay para garantir que a página está pronta
            await SafeInitializeCameraAsync();
        });
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        DisposeCameraSafely();

        // While the page is hidden, no confirmation reaches the view model. On the first
        // appearance the constructor's registration is still in place, so OnAppearing skips
        // registering again.
        WeakReferenceMessenger.Default.Unregister<ConfirmBelsaTec>(this);
    }

    #endregion

    #region Métodos da Câmera

    private async Task SafeInitializeCameraAsync()
    {
        try
        {
            // The linked token is cancelled either by a teardown of the page or by the ten-second
            // limit, and either case ends up in the catch below as an error popup.
            using var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(
                _cancellationTokenSource.Token);
            timeoutCts.CancelAfter(TimeSpan.FromSeconds(10));

            await _cameraProvider.RefreshAvailableCameras(timeoutCts.Token);

            // Picks the first camera reporting a front position, or null when there is none.
            MyCamera.SelectedCamera = _cameraProvider.AvailableCameras
                .FirstOrDefault(c => c.Position == CommunityToolkit.Maui.Core.Primitives.CameraPosition.Front);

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
            // OnDisappearing and OnNavigatedFrom both call this; the flag makes only the first
            // call do the teardown, until the page appears again.
            if (_isDisposingCamera) return;
            _isDisposingCamera = true;

            try
            {
                _cancellationTokenSource?.Cancel();
                _cancellationTokenSource?.Dispose();
                _cancellationTokenSource = null;

                if (MyCamera != null)
                {
                    MyCamera.MediaCaptured -= MyCamera_MediaCaptured;
                    MyCamera.IsEnabled = false;

                    // The handler is disconnected only when a platform view exists. OnAppearing
                    // later reconnects it through the parent grid.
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
    /// Logs only when an exception is given. The user always sees a popup with the message.
    /// </summary>
    private static async Task ShowCameraError(string message, Exception ex = null)
    {
        if (ex != null)
        {
            MonitorHelper.TrackError(ex);
        }

        PopUpPage popup = new PopUpPage(message, "");
        await popup.ShowAsync();
    }

    protected override void OnNavigatedFrom(NavigatedFromEventArgs args)
    {
        base.OnNavigatedFrom(args);
        DisposeCameraSafely();
    }

    #endregion

    #region Métodos de Captura de Foto

    private async void TakePhoto(object sender, EventArgs e)
    {
        // Ignores taps while a capture is still being processed.
        if (_vm.ProcessingPhoto)
            return;

        // Both flags are reset in the finally of MyCamera_MediaCaptured, or here when the capture
        // call fails, so the button comes back even when processing fails.
        _vm.ProcessingPhoto = true;
        _vm.AllowRegister = false;

        try
        {
            // The image does not come back from this call. It arrives through the MediaCaptured
            // event, which MyCamera_MediaCaptured handles.
            await MyCamera.CaptureImage(CancellationToken.None);
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
            _vm.ProcessingPhoto = false;
            _vm.AllowRegister = true;
        }
    }


    private async void MyCamera_MediaCaptured(object sender, MediaCapturedEventArgs e)
    {
        try
        {
            // The early return still runs the finally block, so the button becomes usable again.
            if (e?.Media == null)
            {
                PopupHelper.Show("Erro inesperado", "A câmera não conseguiu capturar a imagem. Tente novamente.");
                return;
            }

            // Criar uma cópia do stream para uso assíncrono
            using var memoryStream = new MemoryStream();
            // Copying into memory lets the captured image be read twice, once for the preview and
            // once for the file.
            await e.Media.CopyToAsync(memoryStream);
            // Resetar posição para uso na UI
            memoryStream.Seek(0, SeekOrigin.Begin);
            // Atualizar UI no main thread
            if (Dispatcher.IsDispatchRequired)
            {
                Dispatcher.Dispatch(() =>
                {
                    // Criar uma NOVA cópia do stream armazenado para a UI
                    _vm.ImageSource = ImageSource.FromStream(() =>
                    {
                        // ToArray copies the whole buffer whatever the stream's position, and each
                        // call to the factory gets a fresh stream.
                        return new MemoryStream(memoryStream.ToArray());
                    });
                });
            }
            else
            {
                // Criar uma NOVA cópia do stream armazenado para a UI
                _vm.ImageSource = ImageSource.FromStream(() =>
                {
                    return new MemoryStream(memoryStream.ToArray());
                });
            }

            // Resetar posição para salvar em arquivo
            memoryStream.Seek(0, SeekOrigin.Begin);

            // Salvar imagem em arquivo (thread safe)
            await SaveImageToFileAsync(memoryStream);

            // SaveImageToFileAsync logs its errors and does not rethrow them, so this call runs
            // even when writing the file failed.
            await _vm.TakeSelfieAsync();
        }
        catch (Exception ex)
        {
            MonitorHelper.TrackError(ex);
        }
        finally
        {
            _vm.ProcessingPhoto = false;
            _vm.AllowRegister = true;
        }
    }

    #endregion

    #region Métodos de Processamento de Imagem

    private async Task SaveImageToFileAsync(Stream imageStream)
    {
        // A new GUID is stored for each photo, so each save builds its own file path.
        Settings.SyncGUID = Guid.NewGuid().ToString();

        string filePath = CameraHelper.GetPhotoFilePath(Settings.EmployeeID, Settings.SyncGUID, true);
        // The view model gets the path before the file is written.
        _vm.PhotoUrl = filePath;

        try
        {
            var imageRotate = await FilesHelper.RotateResizeAsync(imageStream);

            // Reads the rotated and resized stream with a PNG hint, then saves it as a JPEG at 0.8
            // quality.
            var image = Microsoft.Maui.Graphics.Platform.PlatformImage.FromStream(imageRotate, Microsoft.Maui.Graphics.ImageFormat.Png);

            try
            {
                // Salvar no arquivo
                using (var fileStream = File.Create(filePath))
                {
                    await image.SaveAsync(fileStream, Microsoft.Maui.Graphics.ImageFormat.Jpeg, 0.8f);
                }
            }
            catch
            {
                // The first decode may have read the stream to its end, so it is rewound before
                // Android's BitmapFactory decodes it again.
                imageRotate.Seek(0, SeekOrigin.Begin);
                // Fallback - compressão do bitmap
                using var fileStream = File.Create(filePath);

                var bitmap = await Android.Graphics.BitmapFactory.DecodeStreamAsync(imageRotate)
                    ?? throw new InvalidOperationException("Bitmap is null");

                // Quality 80 here matches the 0.8 used in the first attempt.
                await bitmap.CompressAsync(
                Android.Graphics.Bitmap.CompressFormat.Jpeg,
                80, fileStream);

                await fileStream.FlushAsync();
            }
        }
        catch (Exception ex)
        {
            // Failures from the rotation, the decoding or both save paths end here and are logged,
            // not rethrown.
            MonitorHelper.TrackError(ex);
        }
    }

    #endregion
}
