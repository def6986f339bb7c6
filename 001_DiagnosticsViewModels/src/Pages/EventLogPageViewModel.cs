/*
 * Keeps a per-source history of event log entries for a diagnostics page, capped at 500 entries
 * per source. The constructor copies each incoming list into its own ObservableCollection. Each
 * refresh adds only entries newer than the newest held one to the front of the matching collection
 * and trims the oldest from the end. It then raises a change for HasValidInformation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Diagnostics.Model;
using static Diagnostics.Model.SystemDiagnostics;
namespace Diagnostics.ViewModels.Pages
{
    public sealed class EventLogPageViewModel : DiagnosticsPageViewModel
    {
        /// <summary>
        /// Upper bound on entries kept per source, and on how many new entries one refresh may
        /// insert.
        /// </summary>
        private const int MAX_EVENT_LOG_ENTRIES = 500;

        public EventLogPageViewModel(Dictionary<string, List<EventLogEntry>> eventLogs)
        {
            if (eventLogs == null) throw new ArgumentNullException(nameof(eventLogs));

            // We perform an implicit deep-copy so the view model can maintain its complete history of logs between
            // diagnostics refresh calls.
            EventLogs = new Dictionary<string, ObservableCollection<EventLogEntry>>();
            foreach (var kv in eventLogs)
            {
                EventLogs.Add(kv.Key, new ObservableCollection<EventLogEntry>(kv.Value));
            }            
        }

        #region Public Properties

        /// <summary>
        /// True once any source holds at least one entry; false when the dictionary is empty or
        /// every collection is empty.
        /// </summary>
        public override bool HasValidInformation => EventLogs.Any(kv => kv.Value.Any());

        public override string NavigationName => "Event Logs";

        public Dictionary<string, ObservableCollection<EventLogEntry>> EventLogs { get; }

        private EventLogEntry _selectedLogEntry;
        public EventLogEntry SelectedLogEntry
        {
            get { return _selectedLogEntry; }
            set { ChangeAndNotify(ref _selectedLogEntry, value); }
        }

        #endregion Public Properties

        #region Public Methods

        public override void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
        {
            var newLogs = newDiagnostics.EventLogs;

            // Only sources present at construction are merged; a source that appears only in the
            // new diagnostics is ignored.
            foreach (var kv in EventLogs)
            {
                if (newLogs.ContainsKey(kv.Key))
                {
                    var oldEntriesForKey = EventLogs[kv.Key];
                    var mostRecentTimestamp = oldEntriesForKey.Any() ? oldEntriesForKey.Max(log => log.DateTime) : DateTime.MinValue;
                    var insertIndex = 0;

                    // New entries go in at index 0, 1, 2 and so on, which keeps their incoming
                    // order above the held ones. The scan stops at the first entry that is not
                    // newer, so the incoming list is expected newest first. Example: held newest
                    // 10:00, incoming 10:05, 10:03, 10:00 puts 10:05 at index 0 and 10:03 at index
                    // 1, then stops.
                    foreach (var log in newLogs[kv.Key])
                    {
                        // Entries with a timestamp equal to the newest held one are treated as
                        // already seen and end the scan, as does a batch that already fills the log.
                        if (log.DateTime <= mostRecentTimestamp || insertIndex >= MAX_EVENT_LOG_ENTRIES) break;

                        oldEntriesForKey.Insert(insertIndex++, log);

                        if (oldEntriesForKey.Count > MAX_EVENT_LOG_ENTRIES)
                        {
                            oldEntriesForKey.RemoveAt(oldEntriesForKey.Count - 1);
                        }
                    }
                }
            }

            OnNamedPropertyChanged(nameof(HasValidInformation));
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void SetupValidationRulesOverride()
        {
            AddValidatedField(nameof(EventLogs));
            AddValidatedField(nameof(SelectedLogEntry));
        }

        #endregion Protected Methods
    }
}
