namespace MiriRo.Services;

/// <summary>
/// Outcome of a call without data; carries what a popup needs to show the user.
/// </summary>
public class ResultService
{
    /// <summary>
    /// Status if the api call was successfull or not!
    /// </summary>
    public bool IsSuccess { get; set; }

    //
    // Summary:
    //     Gets or sets the error title which should be presented in popup message.
    public string ErrorTitle { get; set; }

    /// <summary>
    /// Gets or sets the error message which should be presented in popup message.
    /// </summary>
    public string? ErrorMessage { get; set; }

    /// <summary>
    /// Gets or sets the accept button name which should be presented in popup message.
    /// </summary>
    public string? AcceptButton { get; set; }

    /// <summary>
    /// Gets or sets the decline button name which should be presented in popup message.
    /// </summary>
    public string? DeclineButton { get; set; }

    //
    // Summary:
    //     Returns a result on success without any data.
    //
    // Returns:
    //     The created successful object result.
    public static ResultService Success()
    {
        // Success leaves every message field null.
        return new ResultService
        {
            IsSuccess = true
        };
    }

    //
    // Summary:
    //     Returns a result on failure, but without any data.
    //
    // Returns:
    //     The created failed object result.
    public static ResultService Failure(string errorMessage)
    {
        // Failure sets only the message; the title and button names stay empty.
        return new ResultService
        {
            IsSuccess = false,
            ErrorMessage = errorMessage
        };
    }

    //
    // Summary:
    //     Returns a result to present in popup.
    //
    // Returns:
    //     The created failed object result.
    public static ResultService ShowPopUp(string errorTitle = "", string errorMessage = "", string acceptButton = "", string DeclineButton = "")
    {
        // Popups are always marked as failed, so callers checking IsSuccess route them to the
        // error path.
        return new ResultService
        {
            IsSuccess = false,
            ErrorTitle = errorTitle,
            ErrorMessage = errorMessage,
            AcceptButton = acceptButton,
            DeclineButton = DeclineButton,
        };
    }

}

/// <summary>
/// Generic version of the Result class, which includes an extra T value in the return of this class!
/// </summary>
/// <typeparam name="T"></typeparam>
public class ResultService<T>
{
    /// <summary>
    /// Status if the api call was successfull or not!
    /// </summary>
    public bool IsSuccess { get; set; }

    //
    // Summary:
    //     Gets or sets the error title which should be presented in popup message.
    public string? ErrorTitle { get; set; }

    /// <summary>
    /// Gets or sets the error message which should be presented in popup message.
    /// </summary>
    public string? ErrorMessage { get; set; }

    /// <summary>
    /// Gets or sets the accept button name which should be presented in popup message.
    /// </summary>
    public string? AcceptButton { get; set; }

    /// <summary>
    /// Gets or sets the decline button name which should be presented in popup message.
    /// </summary>
    public string? DeclineButton { get; set; }

    /// <summary>
    /// Value to contain the data returned from the i(Result(T)) class!
    /// </summary>
    public T? Value {  get; set; }

    /// <summary>
    /// Returns a successful result holding the given value!
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    public static ResultService<T> Success(T? value)
    {
        // Success may carry a null value, which PostFileAsync uses when no body is expected.
        return new ResultService<T>
        {
            IsSuccess = true,
            Value = value,
        };
    }

    /// <summary>
    /// Returns a failed result with the given error message!
    /// </summary>
    /// <param name="errorMessage"></param>
    /// <returns></returns>
    public static ResultService<T> Failure(string errorMessage)
    {
        // On failure Value stays default, so callers must check IsSuccess before reading it.
        return new ResultService<T>
        {
            IsSuccess = false,
            ErrorMessage = errorMessage
        };
    }


    /// <summary>
    /// Create default popup to present variables!
    /// </summary>
    /// <param name="errorTitle">Error Title</param>
    /// <param name="errorMessage">Error Message</param>
    /// <param name="acceptButton">Accept Button</param>
    /// <returns></returns>
    public static ResultService<T> ShowPopUp(string errorTitle = "", string errorMessage = "", string acceptButton = "", string DeclineButton = "")
    {
        // Same popup shape as the non-generic version; IsSuccess is false and Value left default.
        return new ResultService<T>
        {
            IsSuccess = false,
            ErrorTitle = errorTitle,
            ErrorMessage = errorMessage,
            AcceptButton = acceptButton,
            DeclineButton = DeclineButton,
        };
    }
}
