namespace Diagnostics.ViewModels.Components
{
    using System;
    using Pages;
    using Shared.Validation;
    using Shared.Validation.Rules;
    using Utilities;

    /// <summary>
    ///     Stores the output port diagnostics results for a DisplayPort output port.
    /// </summary>
    public sealed class DisplayPortPortDiagnosticsViewModel : PortDiagnosticsViewModel
    {
        /// <summary>
        ///     The parent page.
        /// </summary>
        private readonly GraphicsCardOutputInformationPageViewModel _parentPage;

        /// <summary>
        ///     The lane count.
        /// </summary>
        private int _laneCount;

        /// <summary>
        ///     The link rate.
        /// </summary>
        private string _linkRate;

        /// <summary>
        ///     The lane 1 status.
        /// </summary>
        private string _lane1Status;

        /// <summary>
        ///     The lane 2 status.
        /// </summary>
        private string _lane2Status;

        /// <summary>
        ///     The lane 3 status.
        /// </summary>
        private string _lane3Status;

        /// <summary>
        ///     The lane 4 status.
        /// </summary>
        private string _lane4Status;

        /// <summary>
        ///     The device count.
        /// </summary>
        private int _deviceCount;

        /// <summary>
        ///     The driver swing status.
        /// </summary>
        private string _driveSwing;

        /// <summary>
        ///     The pre-emphasis status.
        /// </summary>
        private string _preEmphasisLevel;

        /// <summary>
        ///     The training cycle count.
        /// </summary>
        private int _trainingCycleCount;

        /// <summary>
        ///     The write busy counter.
        /// </summary>
        private int _writeBusyCounter;

        /// <summary>
        ///     The write timeout counter.
        /// </summary>
        private int _writeTimeoutCounter;

        /// <summary>
        ///     The write NACK counter.
        /// </summary>
        private int _writeNackCounter;

        /// <summary>
        ///     The write comms error counter.
        /// </summary>
        private int _writeCommsErrorCounter;

        /// <summary>
        ///     The write ACK error counter.
        /// </summary>
        private int _writeAckErrorCounter;

        /// <summary>
        ///     The write defer counter.
        /// </summary>
        private int _writeDeferCounter;

        /// <summary>
        ///     The write max retries exceeded counter.
        /// </summary>
        private int _writeMaxRetriesExceededCounter;

        /// <summary>
        ///     The read busy counter.
        /// </summary>
        private int _readBusyCounter;

        /// <summary>
        ///     The read timeout counter.
        /// </summary>
        private int _readTimeoutCounter;

        /// <summary>
        ///     The read NACK counter.
        /// </summary>
        private int _readNackCounter;

        /// <summary>
        ///     The read comms error counter.
        /// </summary>
        private int _readCommsErrorCounter;

        /// <summary>
        ///     The read ACK error counter.
        /// </summary>
        private int _readAckErrorCounter;

        /// <summary>
        ///     The read defer counter.
        /// </summary>
        private int _readDeferCounter;

        /// <summary>
        ///     The read max retries exceeded counter.
        /// </summary>
        private int _readMaxRetriesExceededCounter;

        /// <summary>
        ///     The read short counter.
        /// </summary>
        private int _readShortCounter;

        /// <summary>
        ///     The previous link train count.
        /// </summary>
        private int _prevLinkTrainCount;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DisplayPortPortDiagnosticsViewModel" /> class.
        /// </summary>
        /// <param name="parentPage">
        ///     The parent page.
        /// </param>
        /// <param name="portDiagnostics">
        ///     The port diagnostics.
        /// </param>
        public DisplayPortPortDiagnosticsViewModel(GraphicsCardOutputInformationPageViewModel parentPage, Inspectors.GraphicsCards.DisplayPortOutputPortDiagnostics portDiagnostics)
        {
            // Only the parent page is null-checked; a null portDiagnostics fails below with a
            // NullReferenceException on its first member access.
            if (parentPage == null)
            {
                throw new ArgumentNullException("parentPage");
            }

            // The parent page is kept so every validation rule can read its IsConnected flag at
            // evaluation time; the rules then flag nothing while no monitor is connected.
            _parentPage = parentPage;
            // The constructor writes the backing fields directly, so no change notifications fire
            // and the dependent IsLaneNValid notifications are not raised during construction.
            _laneCount = portDiagnostics.LinkCount;
            // Every enum-like value is turned into its human-readable text here; the validation
            // rules later compare against the strings "Unknown" and "Okay", so they depend on
            // these texts.
            _linkRate = portDiagnostics.LinkRate.ToHumanString();
            _lane1Status = portDiagnostics.Lane1Status.ToHumanString();
            _lane2Status = portDiagnostics.Lane2Status.ToHumanString();
            _lane3Status = portDiagnostics.Lane3Status.ToHumanString();
            _lane4Status = portDiagnostics.Lane4Status.ToHumanString();
            _deviceCount = portDiagnostics.DeviceCount;
            _driveSwing = portDiagnostics.DriveSwing.ToHumanString();
            _preEmphasisLevel = portDiagnostics.PreEmphasisLevel.ToHumanString();
            // The first count is also the baseline of its rule, so a first validation reports no
            // increase.
            _trainingCycleCount = portDiagnostics.TrainingCycleCount;
            _prevLinkTrainCount = portDiagnostics.TrainingCycleCount;
            _writeBusyCounter = portDiagnostics.WriteBusyCounter;
            _writeTimeoutCounter = portDiagnostics.WriteTimeoutCounter;
            _writeNackCounter = portDiagnostics.WriteNACKCounter;
            _writeCommsErrorCounter = portDiagnostics.WriteCommsErrorCounter;
            _writeAckErrorCounter = portDiagnostics.WriteACKErrorCounter;
            _writeDeferCounter = portDiagnostics.WriteDeferCounter;
            _writeMaxRetriesExceededCounter = portDiagnostics.WriteMaxRetriesExceededCounter;
            _readBusyCounter = portDiagnostics.ReadBusyCounter;
            _readTimeoutCounter = portDiagnostics.ReadTimeoutCounter;
            _readNackCounter = portDiagnostics.ReadNACKCounter;
            _readCommsErrorCounter = portDiagnostics.ReadCommsErrorCounter;
            _readAckErrorCounter = portDiagnostics.ReadACKErrorCounter;
            _readDeferCounter = portDiagnostics.ReadDeferCounter;
            _readMaxRetriesExceededCounter = portDiagnostics.ReadMaxRetriesExceededCounter;
            _readShortCounter = portDiagnostics.ReadShortCounter;
        }

        /// <summary>
        ///     Gets the number of lanes used for video transmission as indexed by the link status register.
        ///     @sa{https://vesa.org/vesa-standards/display-port-standards/}
        /// </summary>
        /// <value>
        ///     The lane count.
        /// </value>
        public int LaneCount
        {
            get
            {
                return _laneCount;
            }

            private set
            {
                // ChangeAndNotify returns true only when the value really changed, so the four
                // lane validity notifications are raised only on a real lane count change.
                if (this.ChangeAndNotify(ref _laneCount, value, "LaneCount"))
                {
                    // IsLane1Valid to IsLane4Valid are computed from LaneCount and have no setters
                    // of their own, so bindings learn of their change only through these explicit
                    // notifications.
                    this.OnNamedPropertyChanged("IsLane1Valid");
                    this.OnNamedPropertyChanged("IsLane2Valid");
                    this.OnNamedPropertyChanged("IsLane3Valid");
                    this.OnNamedPropertyChanged("IsLane4Valid");
                }
            }
        }

        /// <summary>
        /// Gets the link rate, in Hz (i.e. multiples of 270 MHz) as indexed by the link status register.
        /// @sa{https://vesa.org/vesa-standards/display-port-standards/}
        /// </summary>
        /// <value>
        /// The link rate.
        /// </value>
        public string LinkRate
        {
            get
            {
                return _linkRate;
            }

            private set
            {
                this.ChangeAndNotify(ref _linkRate, value, "LinkRate");
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this <see cref="DisplayPortPortDiagnosticsViewModel" /> is lane 1 valid.
        /// </summary>
        /// <value>
        ///     <c>true</c> if lane 1 valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsLane1Valid
        {
            get
            {
                // A lane is valid when its number is within the lane count; for example a count of
                // 2 makes lanes 1 and 2 valid and lanes 3 and 4 invalid.
                return this.LaneCount >= 1;
            }
        }

        /// <summary>
        ///     Gets the lane 1 status, as indexed by the link status register.
        /// </summary>
        /// <value>
        ///     The lane 1 status.
        /// </value>
        public string Lane1Status
        {
            get
            {
                return _lane1Status;
            }

            private set
            {
                this.ChangeAndNotify(ref _lane1Status, value, "Lane1Status");
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this <see cref="DisplayPortPortDiagnosticsViewModel" /> is lane 2 valid.
        /// </summary>
        /// <value>
        ///     <c>true</c> if lane 2 valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsLane2Valid
        {
            get
            {
                return this.LaneCount >= 2;
            }
        }

        /// <summary>
        ///     Gets the lane 2 status, as indexed by the link status register.
        /// </summary>
        /// <value>
        ///     The lane 2 status.
        /// </value>
        public string Lane2Status
        {
            get
            {
                return _lane2Status;
            }

            private set
            {
                this.ChangeAndNotify(ref _lane2Status, value, "Lane2Status");
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this <see cref="DisplayPortPortDiagnosticsViewModel" /> is lane 3 valid.
        /// </summary>
        /// <value>
        ///     <c>true</c> if lane 3 valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsLane3Valid
        {
            get
            {
                return this.LaneCount >= 3;
            }
        }

        /// <summary>
        ///     Gets the lane 3 status, as indexed by the link status register.
        /// </summary>
        /// <value>
        ///     The lane 3 status.
        /// </value>
        public string Lane3Status
        {
            get
            {
                return _lane3Status;
            }

            private set
            {
                this.ChangeAndNotify(ref _lane3Status, value, "Lane3Status");
            }
        }

        /// <summary>
        ///     Gets a value indicating whether this <see cref="DisplayPortPortDiagnosticsViewModel" /> is lane 4 valid.
        /// </summary>
        /// <value>
        ///     <c>true</c> if lane 4 valid; otherwise, <c>false</c>.
        /// </value>
        public bool IsLane4Valid
        {
            get
            {
                return this.LaneCount >= 4;
            }
        }

        /// <summary>
        ///     Gets the lane 4 status, as indexed by the link status register.
        /// </summary>
        /// <value>
        ///     The lane 4 status.
        /// </value>
        public string Lane4Status
        {
            get
            {
                return _lane4Status;
            }

            private set
            {
                this.ChangeAndNotify(ref _lane4Status, value, "Lane4Status");
            }
        }

        /// <summary>
        ///     Gets the number of devices connected to the port, as indexed by the link status register.
        /// </summary>
        /// <value>
        ///     The device count.
        /// </value>
        public int DeviceCount
        {
            get
            {
                return _deviceCount;
            }

            private set
            {
                this.ChangeAndNotify(ref _deviceCount, value, "DeviceCount");
            }
        }

        /// <summary>
        ///     Gets the drive swing status.
        /// </summary>
        /// <value>
        ///     The drive swing.
        /// </value>
        public string DriveSwing
        {
            get
            {
                return _driveSwing;
            }

            private set
            {
                this.ChangeAndNotify(ref _driveSwing, value, "DriveSwing");
            }
        }

        /// <summary>
        ///     Gets the pre-emphasis level.
        /// </summary>
        /// <value>
        ///     The pre-emphasis level.
        /// </value>
        public string PreEmphasisLevel
        {
            get
            {
                return _preEmphasisLevel;
            }

            private set
            {
                this.ChangeAndNotify(ref _preEmphasisLevel, value, "PreEmphasisLevel");
            }
        }

        /// <summary>
        ///     Gets the link training cycle count.
        /// </summary>
        /// <value>
        ///     The training cycle count.
        /// </value>
        public int TrainingCycleCount
        {
            get
            {
                return _trainingCycleCount;
            }

            private set
            {
                this.ChangeAndNotify(ref _trainingCycleCount, value, "TrainingCycleCount");
            }
        }

        /// <summary>
        ///     Gets the write busy counter.
        /// </summary>
        /// <value>
        ///     The write busy counter.
        /// </value>
        public int WriteBusyCounter
        {
            get
            {
                return _writeBusyCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _writeBusyCounter, value, "WriteBusyCounter");
            }
        }

        /// <summary>
        ///     Gets the write timeout counter.
        /// </summary>
        /// <value>
        ///     The write timeout counter.
        /// </value>
        public int WriteTimeoutCounter
        {
            get
            {
                return _writeTimeoutCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _writeTimeoutCounter, value, "WriteTimeoutCounter");
            }
        }

        /// <summary>
        ///     Gets the write NACK counter.
        /// </summary>
        /// <value>
        ///     The write NACK counter.
        /// </value>
        public int WriteNACKCounter
        {
            get
            {
                return _writeNackCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _writeNackCounter, value, "WriteNACKCounter");
            }
        }

        /// <summary>
        ///     Gets the write comms error counter.
        /// </summary>
        /// <value>
        ///     The write comms error counter.
        /// </value>
        public int WriteCommsErrorCounter
        {
            get
            {
                return _writeCommsErrorCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _writeCommsErrorCounter, value, "WriteCommsErrorCounter");
            }
        }

        /// <summary>
        ///     Gets the write ACK error counter.
        /// </summary>
        /// <value>
        ///     The write ACK error counter.
        /// </value>
        public int WriteACKErrorCounter
        {
            get
            {
                return _writeAckErrorCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _writeAckErrorCounter, value, "WriteACKErrorCounter");
            }
        }

        /// <summary>
        ///     Gets the write defer counter.
        /// </summary>
        /// <value>
        ///     The write defer counter.
        /// </value>
        public int WriteDeferCounter
        {
            get
            {
                return _writeDeferCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _writeDeferCounter, value, "WriteDeferCounter");
            }
        }

        /// <summary>
        ///     Gets the write max retries exceeded counter.
        /// </summary>
        /// <value>
        ///     The write max retries exceeded counter.
        /// </value>
        public int WriteMaxRetriesExceededCounter
        {
            get
            {
                return _writeMaxRetriesExceededCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _writeMaxRetriesExceededCounter, value, "WriteMaxRetriesExceededCounter");
            }
        }

        /// <summary>
        ///     Gets the read busy counter.
        /// </summary>
        /// <value>
        ///     The read busy counter.
        /// </value>
        public int ReadBusyCounter
        {
            get
            {
                return _readBusyCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _readBusyCounter, value, "ReadBusyCounter");
            }
        }

        /// <summary>
        ///     Gets the read timeout counter.
        /// </summary>
        /// <value>
        ///     The read timeout counter.
        /// </value>
        public int ReadTimeoutCounter
        {
            get
            {
                return _readTimeoutCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _readTimeoutCounter, value, "ReadTimeoutCounter");
            }
        }

        /// <summary>
        ///     Gets the read NACK counter.
        /// </summary>
        /// <value>
        ///     The read NACK counter.
        /// </value>
        public int ReadNACKCounter
        {
            get
            {
                return _readNackCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _readNackCounter, value, "ReadNACKCounter");
            }
        }

        /// <summary>
        ///     Gets the read comms error counter.
        /// </summary>
        /// <value>
        ///     The read comms error counter.
        /// </value>
        public int ReadCommsErrorCounter
        {
            get
            {
                return _readCommsErrorCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _readCommsErrorCounter, value, "ReadCommsErrorCounter");
            }
        }

        /// <summary>
        ///     Gets the read ACK error counter.
        /// </summary>
        /// <value>
        ///     The read ACK error counter.
        /// </value>
        public int ReadACKErrorCounter
        {
            get
            {
                return _readAckErrorCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _readAckErrorCounter, value, "ReadACKErrorCounter");
            }
        }

        /// <summary>
        ///     Gets the read defer counter.
        /// </summary>
        /// <value>
        ///     The read defer counter.
        /// </value>
        public int ReadDeferCounter
        {
            get
            {
                return _readDeferCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _readDeferCounter, value, "ReadDeferCounter");
            }
        }

        /// <summary>
        ///     Gets the read max retries exceeded counter.
        /// </summary>
        /// <value>
        ///     The read max retries exceeded counter.
        /// </value>
        public int ReadMaxRetriesExceededCounter
        {
            get
            {
                return _readMaxRetriesExceededCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _readMaxRetriesExceededCounter, value, "ReadMaxRetriesExceededCounter");
            }
        }

        /// <summary>
        ///     Gets the read short counter.
        /// </summary>
        /// <value>
        ///     The read short counter.
        /// </value>
        public int ReadShortCounter
        {
            get
            {
                return _readShortCounter;
            }

            private set
            {
                this.ChangeAndNotify(ref _readShortCounter, value, "ReadShortCounter");
            }
        }

        /// <summary>
        ///     Called when diagnostics are updated.
        /// </summary>
        /// <param name="portDiagnostics">
        ///     The port diagnostics.
        /// </param>
        public void OnDiagnosticsUpdated(Inspectors.GraphicsCards.DisplayPortOutputPortDiagnostics portDiagnostics)
        {
            // LaneCount is assigned through its setter first so the lane validity notifications
            // are raised before the lane statuses change.
            this.LaneCount = portDiagnostics.LinkCount;
            this.LinkRate = portDiagnostics.LinkRate.ToHumanString();
            this.Lane1Status = portDiagnostics.Lane1Status.ToHumanString();
            this.Lane2Status = portDiagnostics.Lane2Status.ToHumanString();
            this.Lane3Status = portDiagnostics.Lane3Status.ToHumanString();
            this.Lane4Status = portDiagnostics.Lane4Status.ToHumanString();
            this.DeviceCount = portDiagnostics.DeviceCount;
            this.DriveSwing = portDiagnostics.DriveSwing.ToHumanString();
            this.PreEmphasisLevel = portDiagnostics.PreEmphasisLevel.ToHumanString();
            // Each assignment raises a change notification only when its value differs from the
            // stored one.
            this.TrainingCycleCount = portDiagnostics.TrainingCycleCount;
            this.WriteBusyCounter = portDiagnostics.WriteBusyCounter;
            this.WriteTimeoutCounter = portDiagnostics.WriteTimeoutCounter;
            this.WriteNACKCounter = portDiagnostics.WriteNACKCounter;
            this.WriteCommsErrorCounter = portDiagnostics.WriteCommsErrorCounter;
            this.WriteACKErrorCounter = portDiagnostics.WriteACKErrorCounter;
            this.WriteDeferCounter = portDiagnostics.WriteDeferCounter;
            this.WriteMaxRetriesExceededCounter = portDiagnostics.WriteMaxRetriesExceededCounter;
            this.ReadBusyCounter = portDiagnostics.ReadBusyCounter;
            this.ReadTimeoutCounter = portDiagnostics.ReadTimeoutCounter;
            this.ReadNACKCounter = portDiagnostics.ReadNACKCounter;
            this.ReadCommsErrorCounter = portDiagnostics.ReadCommsErrorCounter;
            this.ReadACKErrorCounter = portDiagnostics.ReadACKErrorCounter;
            this.ReadDeferCounter = portDiagnostics.ReadDeferCounter;
            this.ReadMaxRetriesExceededCounter = portDiagnostics.ReadMaxRetriesExceededCounter;
            this.ReadShortCounter = portDiagnostics.ReadShortCounter;
        }

        /// <summary>
        ///     Sets the validation rules specific to the inherited class.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            // Link Status
            this.AddValidatedField("LaneCount", () => (this._parentPage.IsConnected && LaneCount == 0) ? this.CreateResultForRule(ValidationRule.DisplayPortLineCountNotZero) : this.CreateResultForRule(ValidationRule.None));
            // The rule compares against the literal text "Unknown", so it fires only if
            // ToHumanString yields exactly that string.
            this.AddValidatedField("LinkRate", () => (this._parentPage.IsConnected && LinkRate == "Unknown") ? this.CreateResultForRule(ValidationRule.DisplayPortLinkRateOfUnknown) : this.CreateResultForRule(ValidationRule.None));
            // A lane status is checked only when the lane is within the lane count, so unused
            // lanes with a status other than "Okay" are not flagged.
            this.AddValidatedField("Lane1Status", () => (this._parentPage.IsConnected && IsLane1Valid && Lane1Status != "Okay") ? this.CreateResultForRule(ValidationRule.DisplayPortLaneStatusNotOkay) : this.CreateResultForRule(ValidationRule.None));
            this.AddValidatedField("Lane2Status", () => (this._parentPage.IsConnected && IsLane2Valid && Lane2Status != "Okay") ? this.CreateResultForRule(ValidationRule.DisplayPortLaneStatusNotOkay) : this.CreateResultForRule(ValidationRule.None));
            this.AddValidatedField("Lane3Status", () => (this._parentPage.IsConnected && IsLane3Valid && Lane3Status != "Okay") ? this.CreateResultForRule(ValidationRule.DisplayPortLaneStatusNotOkay) : this.CreateResultForRule(ValidationRule.None));
            this.AddValidatedField("Lane4Status", () => (this._parentPage.IsConnected && IsLane4Valid && Lane4Status != "Okay") ? this.CreateResultForRule(ValidationRule.DisplayPortLaneStatusNotOkay) : this.CreateResultForRule(ValidationRule.None));
            // A connected page that reports zero devices is flagged as an unreachable monitor.
            this.AddValidatedField("DeviceCount", () => (this._parentPage.IsConnected && DeviceCount == 0) ? this.CreateResultForRule(ValidationRule.MonitorUnreachableDisplayPort) : this.CreateResultForRule(ValidationRule.None));
            this.AddValidatedField("DriveSwing", () => (this._parentPage.IsConnected && DriveSwing == "Unknown") ? this.CreateResultForRule(ValidationRule.DisplayPortDriveSwingUnknown) : this.CreateResultForRule(ValidationRule.None));
            this.AddValidatedField("PreEmphasisLevel", () => (this._parentPage.IsConnected && PreEmphasisLevel == "Unknown") ? this.CreateResultForRule(ValidationRule.DisplayPortPreEmphasisLevelUnknown) : this.CreateResultForRule(ValidationRule.None));
            // This rule has side effects: every evaluation, on every branch, stores the current
            // count as the previous count, so the next evaluation compares against it.
            this.AddValidatedField(
                "TrainingCycleCount",
                () =>
                {
                    // A count of 50 or more takes priority over the other checks; for example 60
                    // is reported as too many cycles even if it rose since the last evaluation.
                    if (this._parentPage.IsConnected && TrainingCycleCount >= 50)
                    {
                        this._prevLinkTrainCount = TrainingCycleCount;
                        return this.CreateResultForRule(ValidationRule.DisplayPortGreaterThanOrEqual50TrainingCycles);
                    }

                    // Zero training cycles is flagged only when devices are present, since a port
                    // with no device is expected to have no training.
                    if (this._parentPage.IsConnected && DeviceCount != 0 && TrainingCycleCount == 0)
                    {
                        this._prevLinkTrainCount = TrainingCycleCount;
                        return this.CreateResultForRule(ValidationRule.DisplayPortZeroTrainingCycles);
                    }

                    // An increase is flagged once per rise; for example going 3 to 5 is flagged,
                    // and a following evaluation still at 5 is not. The comparison also runs when
                    // disconnected, but only counts as a result while connected.
                    if (this._parentPage.IsConnected && TrainingCycleCount > this._prevLinkTrainCount)
                    {
                        this._prevLinkTrainCount = TrainingCycleCount;
                        return this.CreateResultForRule(ValidationRule.DisplayPortTrainingCycleIncreased);
                    }

                    // A drop in the count, or any count while disconnected, reaches here and
                    // resets the baseline to the current value.
                    this._prevLinkTrainCount = TrainingCycleCount;
                    return this.CreateResultForRule(ValidationRule.None);
                });

            // The field names in this group must match the names registered above for the group to
            // pick up their results.
            this.AddToGroup(
                "LinkStatus",
                new string[]
                {
                    "LaneCount",
                    "LinkRate",
                    "Lane1Status",
                    "Lane2Status",
                    "Lane3Status",
                    "Lane4Status",
                    "DeviceCount",
                    "DriveSwing",
                    "PreEmphasisLevel",
                    "TrainingCycleCount"
                });

            // Link Diagnostics
            this.AddValidatedDisplayPortCounterField("WriteBusyCounter", ValidationRule.DisplayPortWriteCounterGreaterThanZero, () => WriteBusyCounter);
            // Every write counter shares one rule, and every read counter shares another, so
            // results show which direction failed but not which counter.
            this.AddValidatedDisplayPortCounterField("WriteTimeoutCounter", ValidationRule.DisplayPortWriteCounterGreaterThanZero, () => WriteTimeoutCounter);
            this.AddValidatedDisplayPortCounterField("WriteNACKCounter", ValidationRule.DisplayPortWriteCounterGreaterThanZero, () => WriteNACKCounter);
            this.AddValidatedDisplayPortCounterField("WriteCommsErrorCounter", ValidationRule.DisplayPortWriteCounterGreaterThanZero, () => WriteCommsErrorCounter);
            this.AddValidatedDisplayPortCounterField("WriteACKErrorCounter", ValidationRule.DisplayPortWriteCounterGreaterThanZero, () => WriteACKErrorCounter);
            this.AddValidatedDisplayPortCounterField("WriteDeferCounter", ValidationRule.DisplayPortWriteCounterGreaterThanZero, () => WriteDeferCounter);
            this.AddValidatedDisplayPortCounterField("WriteMaxRetriesExceededCounter", ValidationRule.DisplayPortWriteCounterGreaterThanZero, () => WriteMaxRetriesExceededCounter);
            this.AddValidatedDisplayPortCounterField("ReadBusyCounter", ValidationRule.DisplayPortReadCounterGreaterThanZero, () => ReadBusyCounter);
            this.AddValidatedDisplayPortCounterField("ReadTimeoutCounter", ValidationRule.DisplayPortReadCounterGreaterThanZero, () => ReadTimeoutCounter);
            this.AddValidatedDisplayPortCounterField("ReadNACKCounter", ValidationRule.DisplayPortReadCounterGreaterThanZero, () => ReadNACKCounter);
            this.AddValidatedDisplayPortCounterField("ReadCommsErrorCounter", ValidationRule.DisplayPortReadCounterGreaterThanZero, () => ReadCommsErrorCounter);
            this.AddValidatedDisplayPortCounterField("ReadACKErrorCounter", ValidationRule.DisplayPortReadCounterGreaterThanZero, () => ReadACKErrorCounter);
            this.AddValidatedDisplayPortCounterField("ReadDeferCounter", ValidationRule.DisplayPortReadCounterGreaterThanZero, () => ReadDeferCounter);
            this.AddValidatedDisplayPortCounterField("ReadMaxRetriesExceededCounter", ValidationRule.DisplayPortReadCounterGreaterThanZero, () => ReadMaxRetriesExceededCounter);
            this.AddValidatedDisplayPortCounterField("ReadShortCounter", ValidationRule.DisplayPortReadCounterGreaterThanZero, () => ReadShortCounter);

            // The field names in this group must match the counter field names registered above.
            this.AddToGroup(
                "LinkDiagnostics",
                new string[]
                {
                    "WriteBusyCounter",
                    "WriteTimeoutCounter",
                    "WriteNACKCounter",
                    "WriteCommsErrorCounter",
                    "WriteACKErrorCounter",
                    "WriteDeferCounter",
                    "WriteMaxRetriesExceededCounter",
                    "ReadBusyCounter",
                    "ReadTimeoutCounter",
                    "ReadNACKCounter",
                    "ReadCommsErrorCounter",
                    "ReadACKErrorCounter",
                    "ReadDeferCounter",
                    "ReadMaxRetriesExceededCounter",
                    "ReadShortCounter"
                });
        }
    }
}
