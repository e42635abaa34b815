/*
 * Answers for the web server, read from the shared status: the setup UI address and the trial
 * warning text.
 */
using Icon.Elements.Waves.RawWaveProcessingService.WebServer;

namespace Hosting
{
    public partial class ProcessingHost
    {
        public GetSetupResponse GetSetup()
        {
            return new GetSetupResponse()
            {
                SetupUiUrl = _systemStatus.SetupUiUrl
            };
        }

        /// <summary>
        /// Null when no trial warning getter is set, as for a licence without a trial limit.
        /// </summary>
        public string GetTrialWarning()
        {
            if (_systemStatus.TrialWarningGetter == null)
            {
                return null;
            }
            return _systemStatus.TrialWarningGetter();
        }
    }
}
