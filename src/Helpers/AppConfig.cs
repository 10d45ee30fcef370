/*
 * Provides the app's settings and its server endpoint addresses. BuildType and URIServer are
 * stored in MAUI Preferences, keyed by their own property names, so values that are set survive
 * restarts. Each endpoint property builds its string from URIAPI on every read, and URIAPI in turn
 * is built from URIServer. Changing URIServer therefore moves every endpoint at once, with no
 * cached address to clear.
 */
namespace MiriRo.Helpers;

public static class AppConfig
{
	public static String BuildType
	{
		// Returns an empty string while nothing has been stored.
		get => Preferences.Get(nameof(BuildType), "");
		set => Preferences.Set(nameof(BuildType), value);
	}

	public static String URIServer
	{
		// Returns a built-in default server until a value has been set.
		get => Preferences.Get(nameof(URIServer), "https://api1.timeclock.example");
		set => Preferences.Set(nameof(URIServer), value);
	}

	/// <summary>
	/// Computed once, when the type is initialised. iOS reports the build string and other
	/// platforms report the version number, so the value can look different across platforms.
	/// </summary>
	public static readonly String AppVersion = DeviceInfo.Platform == DevicePlatform.iOS ? AppInfo.BuildString : AppInfo.Version.ToString();

	/// <summary>
	/// Reads DeviceInfo.Current on each call and gives the form v{version} -
	/// platform/manufacturer/model/os version/idiom(device name).
	/// </summary>
	public static String AppVersionFull()
	{
		return $"v{AppVersion} - {DeviceInfo.Current.Platform}/{DeviceInfo.Current.Manufacturer}/{DeviceInfo.Current.Model}/{DeviceInfo.Current.Version}/{DeviceInfo.Current.Idiom}({DeviceInfo.Current.Name})";
	}

	public static readonly double CameraProportion = 2.5; // Aspect Ratio

	/// <summary>
	/// Each endpoint appends its path to URIAPI. For example, a URIServer of "X" gives
	/// "X/appv2/DiscardAttendance".
	/// </summary>
	public static String URIDiscardAttendance { get => $"{URIAPI}/DiscardAttendance"; }
	public static String URIUndoDiscardAttendance { get => $"{URIAPI}/UndoDiscardAttendance"; }
	public static String URIRegisterAttendanceV2 { get => $"{URIAPI}/RegisterAttendanceV2"; }

	public static String URIListEmployees { get => $"{URIAPI}/ListEmployees"; }
	public static String URIGetEmployeeByPersonalDocument { get => $"{URIAPI}/GetEmployeeByPersonalDocument"; }
	public static String URIUploadEmployee { get => $"{URIAPI}/UploadEmployee"; }

	public static String URIActivation { get => $"{URIAPI}/Activation"; }
	public static String URIActivationByPersonalDocument { get => $"{URIAPI}/ActivationByPersonalDocument"; }

	public static String URIGetEquipment { get => $"{URIAPI}/GetEquipment"; }
	public static String URILogin { get => $"{URIAPI}/Login"; }
	public static String URIServerTime { get => $"{URIAPI}/ServerTime"; }
	public static String URIFaceAuthentication { get => $"{URIAPI}/FaceAuthentication"; }
	public static String URIFaceAuthenticationV3 { get => $"{URIAPI}/FaceAuthenticationV3"; }
	public static String URIOverTimeGetLastOvertime { get => $"{URIAPI}/GetLastOvertime"; }
	public static String URIUploadAttendanceImage { get => $"{URIAPI}/UploadAttendanceImage"; }

	public static String URIAttendances { get => $"{URIAPI}/Attendances"; }
	public static String URIListAllAttendances { get => $"{URIAPI}/ListAllAttendances"; }


	public static String URIListActivities { get => $"{URIAPI}/ListActivities"; }
	public static String URIUploadActivityLog { get => $"{URIAPI}/UploadActivityLog"; }
	public static String URIAddAllowanceRequest { get => $"{URIAPI}/AddAllowanceRequest"; }
	public static String URIGetAllowances { get => $"{URIAPI}/GetAllowances"; }
	public static String URIGetAllowanceTypes { get => $"{URIAPI}/GetAllowanceTypes"; }
	public static String URIDeleteAllowanceRequest { get => $"{URIAPI}/DeleteAllowanceRequest"; }
	public static String URIGetRuleDays { get => $"{URIAPI}/GetRuleDays"; }
	public static String URIGetLogBook { get => $"{URIAPI}/GetLogBook"; }
	public static String URIPostLogBook { get => $"{URIAPI}/PostLogBook"; }
	public static String URITimeCards { get => $"{URIAPI}/TimeCards"; }
	public static String URICompTime { get => $"{URIAPI}/CompTime"; }
	public static String URICompTimeEvents { get => $"{URIAPI}/CompTimeEvents"; }
	public static String URILocales { get => $"{URIAPI}/Locales"; }
	public static String URITimeCardItems { get => $"{URIAPI}/TimeCardItems"; }
	public static String URIWageItens { get => $"{URIAPI}/WageItens"; }
	public static String URISignRepPonto { get => $"{URIAPI}/SignRepPonto"; }

	public static String URICreateOvertimeRequisition { get => $"{URIAPI}/CreateOvertimeRequisition"; }
	public static String URIGetOvertimeJustification { get => $"{URIAPI}/GetOvertimeJustification"; }
	public static String URISignTimeCard { get => $"{URIAPI}/SignTimeCard"; }

	/// <summary>
	/// URIServer is concatenated exactly as stored, so any trailing characters it has appear
	/// directly before /appv2.
	/// </summary>
	public static String URIAPI { get => URIServer + "/appv2"; }

}
