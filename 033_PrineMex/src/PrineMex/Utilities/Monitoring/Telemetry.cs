using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;

namespace PrineMex.Utilities.Monitoring
{
    /// <summary>
    /// Where the service's traces would be sent (the settings Monitoring.CollectorHost, .CollectorPort and
    /// .CollectorSourceName); unset, monitoring cannot be set up.
    /// </summary>
    public static class MonitoringSettings
    {
        public static string CollectorHost => ConfigurationManager.AppSettings["Monitoring.CollectorHost"];

        public static int CollectorPort => int.TryParse(ConfigurationManager.AppSettings["Monitoring.CollectorPort"], out var port) ? port : 0;

        public static string CollectorSourceName => ConfigurationManager.AppSettings["Monitoring.CollectorSourceName"] ?? "PrineMex";
    }
}

namespace PrineMex.Utilities
{
    public interface ITelemetry
    {
        bool IsInitialized { get; }

        void Init(string serviceVersion, string collectorHost, int collectorPort, string sourceName);

        void Execute(Action<Activity> work);

        void AddDefaultTag(string key, object value);

        void Close();
    }

    /// <summary>
    /// The service's traces: once set up (the feature toggle Monitoring), each step run through Execute is a span
    /// (an Activity of the source, tagged with the default tags) for whoever listens to the source; the collector
    /// it would be exported to is outside this machine, so nothing is sent. Not set up, the steps run without a span.
    /// </summary>
    public sealed class Telemetry : ITelemetry
    {
        private readonly Dictionary<string, object> defaultTags = new Dictionary<string, object>();
        private ActivitySource source;

        public static Telemetry Instance { get; } = new Telemetry();

        public bool IsInitialized => source != null;

        public void Init(string serviceVersion, string collectorHost, int collectorPort, string sourceName)
        {
            if (string.IsNullOrWhiteSpace(collectorHost) || collectorPort <= 0)
            {
                throw new ArgumentException("No monitoring collector is set (Monitoring.CollectorHost, Monitoring.CollectorPort).");
            }

            source = new ActivitySource(sourceName, serviceVersion);
        }

        public void Execute(Action<Activity> work)
        {
            using (var activity = source?.StartActivity(work.Method.Name))
            {
                foreach (var tag in defaultTags)
                {
                    activity?.SetTag(tag.Key, tag.Value);
                }

                work(activity);
            }
        }

        public void AddDefaultTag(string key, object value) => defaultTags[key] = value;

        public void Close()
        {
            source?.Dispose();
            source = null;
        }
    }
}
