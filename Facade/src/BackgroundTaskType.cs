/*
 * Lists kinds of background work, each with an explicit integer value from 0 to 14, grouped by
 * blank lines into related sets.
 */
namespace Facade
{
	public enum BackgroundTaskType
	{
		TCSMainWindowInit = 0,
		TCSMainWindowAfterLoad = 1,
		InitApplication = 2,
		DrawXceedChart = 3,
        SetupOrderList = 4,
        SetupPatientList = 5,
        SetupUserList = 6,

        CheckArchitect = 7,
        RefreshArchitect = 8,

        EnumerateSQLServers = 9,

        UploadTCSData = 10,
        UpdateProducts = 11,
        UpdateDatabase = 12,
        UpdateResources = 13,

        UpdateStock = 14
    }
}
