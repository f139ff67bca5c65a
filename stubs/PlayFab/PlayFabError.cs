// Stand-in for the PlayFab SDK (PlayFab: settings, error and error codes): there is no game server here.
namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        InvalidParams,
        AccountNotFound,
        NotAuthenticated,
        ServiceUnavailable,
        RateLimitExceeded,
        MarkPlayerForReportDisabled
    }

    public class PlayFabError
    {
        public int HttpCode;
        public string HttpStatus;
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport() => $"{HttpStatus} ({HttpCode}) {Error}: {ErrorMessage}";

        public override string ToString() => GenerateErrorReport();
    }

    public class PlayFabApiSettings
    {
        public string TitleId;
    }

    public static class PlayFabSettings
    {
        public static readonly PlayFabApiSettings staticSettings = new PlayFabApiSettings();
    }
}
