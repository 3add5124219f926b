/*
 * Declares an analytics service that is initialized with a debug flag and reports named events
 * with dictionary payloads.
 */
using System.Collections.Generic;

namespace RALRENOR.Framework {
    public interface IAnalyticReportingService {
        void InitService(bool debugMode);

        void ReportEvent(string eventName, Dictionary<string,object> eventJson);
    }
}
