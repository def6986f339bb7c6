/*
 * Mirrors one genlock entry from the video-wall diagnostics for one graphics-card output, so that
 * a page can show and validate it. The constructor copies the entry's values, and each later
 * refresh passes a new entry to OnDiagnosticsUpdated, whose private setters raise change
 * notifications only through ChangeAndNotify. Index, ScreenIndex and IsConnected are not stored
 * here. They are read from the owning output each time.
 */
namespace Diagnostics.ViewModels.Pages
{
    using System;

    using Diagnostics.Inspectors.GraphicsCards;
    using Diagnostics.Shared.Validation;
    using Diagnostics.Shared.Validation.Rules;

    public sealed class GenlockChainViewModel : ValidatableViewModel
    {
        private bool _isMaster;

        private float _pixelClock;

        private float _refreshRate;

        private int _scanLine;

        private int _deviation;

        /// <summary>
        /// Both arguments are required. The values are assigned straight to the fields, so
        /// construction raises no property-change notifications and the view model starts in step
        /// with the entry.
        /// </summary>
        public GenlockChainViewModel(GenlockEntry genlockEntry, GraphicsCardOutputInformationPageViewModel output)
        {
            if (genlockEntry == null)
            {
                throw new ArgumentNullException("genlockEntry");
            }

            if (output == null)
            {
                throw new ArgumentNullException("output");
            }

            this.Output = output;
            _isMaster = genlockEntry.IsMaster;
            _pixelClock = genlockEntry.PixelClock;
            _refreshRate = genlockEntry.RefreshRate;
            _scanLine = genlockEntry.ScanLine;
            _deviation = genlockEntry.Deviation;
        }

        public GraphicsCardOutputInformationPageViewModel Output { get; }

        /// <summary>
        /// These three pass through to the output on every read, so they follow the output's
        /// current state rather than a snapshot taken at construction.
        /// </summary>
        public int Index => this.Output.Index;

        public int? ScreenIndex => this.Output.ScreenIndex;

        public bool IsConnected => this.Output.IsConnected;

        /// <summary>
        /// The setters are private, so the only public way to change these values is
        /// OnDiagnosticsUpdated.
        /// </summary>
        public bool IsMaster
        {
            get
            {
                return _isMaster;
            }
            private set
            {
                this.ChangeAndNotify(ref _isMaster, value, nameof(this.IsMaster));
            }
        }

        public float PixelClock
        {
            get
            {
                return _pixelClock;
            }
            private set
            {
                this.ChangeAndNotify(ref _pixelClock, value, nameof(this.PixelClock));
            }
        }

        public float RefreshRate
        {
            get
            {
                return _refreshRate;
            }
            private set
            {
                this.ChangeAndNotify(ref _refreshRate, value, nameof(this.RefreshRate));
            }
        }

        public int ScanLine
        {
            get
            {
                return _scanLine;
            }
            private set
            {
                this.ChangeAndNotify(ref _scanLine, value, nameof(this.ScanLine));
            }
        }

        public int Deviation
        {
            get
            {
                return _deviation;
            }
            private set
            {
                this.ChangeAndNotify(ref _deviation, value, nameof(this.Deviation));
            }
        }

        /// <summary>
        /// Copies all five genlock values through the notifying setters. Bindings see a change for
        /// each property that ChangeAndNotify decides has changed.
        /// </summary>
        public void OnDiagnosticsUpdated(GenlockEntry genlockEntry)
        {
            if (genlockEntry == null)
            {
                throw new ArgumentNullException("genlockEntry");
            }

            this.IsMaster = genlockEntry.IsMaster;
            this.PixelClock = genlockEntry.PixelClock;
            this.RefreshRate = genlockEntry.RefreshRate;
            this.ScanLine = genlockEntry.ScanLine;
            this.Deviation = genlockEntry.Deviation;
        }

        protected override void SetupValidationRulesOverride()
        {
            this.AddValidatedField(nameof(this.IsMaster));
            this.AddValidatedField(nameof(this.PixelClock));
            this.AddValidatedField(nameof(this.RefreshRate));
            this.AddValidatedField(nameof(this.ScanLine));
            // The rule is picked on each validation. A connected output with Deviation 3 gets the
            // IsNot0 result. A disconnected output, or a Deviation of 0, gets the HasValue result.
            // The four fields above are registered without a custom rule.
            this.AddValidatedField(nameof(this.Deviation), () => !this.Output.IsConnected || this.Deviation == 0 ? this.CreateResultForRule(ValidationRule.HasValue) : this.CreateResultForRule(ValidationRule.IsNot0));
        }
    }
}
