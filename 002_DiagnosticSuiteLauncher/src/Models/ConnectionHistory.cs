/*
 * Keeps the remote hosts the user has connected to in one XML file. The file-name constructor
 * passes the path and itself to TryFromFile. It sorts the loaded entries newest first and writes
 * the list straight back, so the file exists after the first construction. AddToLog and Clear
 * change the in-memory list and then rewrite the whole file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Diagnostics.Shared.Utilities;

namespace DiagnosticSuite.Launcher.Models
{
    [Serializable]
    public class ConnectionHistory
    {
        #region Constructor

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor. An instance built this way has
        /// no file name.
        /// </summary>
        public ConnectionHistory()
        {
            HistoryEntries = new List<RemoteHostEntry>();
        }

        public ConnectionHistory(string fileName)
        {
            _fileName = fileName;
            HistoryEntries = new List<RemoteHostEntry>();

            var connections = XmlSerializationUtilities.TryFromFile<ConnectionHistory>(fileName, this);

            // Sorting happens only here on load. Entries appended later by AddToLog go to the end
            // until the file is next loaded.
            HistoryEntries = connections.HistoryEntries.OrderByDescending(server => server.Date).ToList();

            XmlSerializationUtilities.ToFile(this, _fileName);
        }

        #endregion

        #region Properties

        [XmlElement("Server")]
        public List<RemoteHostEntry> HistoryEntries { get; set; }

        #endregion

        #region Public Methods

        public void AddToLog(RemoteHostEntry entry)
        {
            // A host counts as already logged when its name matches case-insensitively and its
            // port matches. For example, "Server1" on 8000 is skipped after "server1" on 8000.
            // Nothing is written in that case, and the stored entry's Date is not updated.
            if (HistoryEntries.Any(server => string.Equals(server.HostName, entry.HostName, StringComparison.OrdinalIgnoreCase) && server.BasePort == entry.BasePort))
                return;

            HistoryEntries.Add(entry);
            XmlSerializationUtilities.ToFile(this, _fileName);
        }

        public void Clear()
        {
            HistoryEntries.Clear();
            XmlSerializationUtilities.ToFile(this, _fileName);
        }

        #endregion

        #region Private Members

        [XmlIgnore]
        private readonly string _fileName;

        #endregion
    }

    [Serializable]
    public class RemoteHostEntry
    {
        #region Public Properties

        /// <summary>
        /// Host, port and date are stored as attributes on each "Server" element.
        /// </summary>
        [XmlAttribute("Host")]
        public string HostName { get; set; }

        [XmlAttribute("Port")]
        public int BasePort { get; set; }

        [XmlAttribute("Date")]
        public DateTime Date { get; set; }

        #endregion
    }
}
