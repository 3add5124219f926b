/*
 * Passes analytic events to the AppsFlyer service. Each value in the event dictionary is converted
 * with ToString and sent under the event name.
 */
namespace RALRENOR.Framework
{
    using System.Collections.Generic;

    public class AppsFlyerAnalyticReportingService : IAnalyticReportingService
    {
        public void InitService(bool debugMode)
        {

        }

        public void ReportEvent(string eventName, Dictionary<string, object> eventJson)
        {
            var data = new Dictionary<string, string>();
            foreach (var key in eventJson.Keys)
            {
                data.Add(key, eventJson[key].ToString());
            }

            AppsFlyerService.Instance.TrackEvent(eventName, data);
        }
    }
}
