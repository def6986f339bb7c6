namespace Diagnostics.ViewModels.Components
{
    using System;
    using Inspectors.Shared;
    using Shared.Validation;

    /// <summary>
    ///     Stores the display timings.
    /// </summary>
    public sealed class DisplayTimingsViewModel : ValidatableViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayTimingsViewModel"/> class.
        /// </summary>
        public DisplayTimingsViewModel()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DisplayTimingsViewModel"/> class.
        /// </summary>
        /// <param name="timings">The timings.</param>
        public DisplayTimingsViewModel(DisplayTimings timings)
        {
            // A null timings object is rejected here so every timing property can be read without
            // further checks.
            if (timings == null)
            {
                throw new ArgumentNullException("timings");
            }

            this.PixelClock = timings.PixelClock;
            this.HorizontalFrequency = timings.HorizontalFrequency;
            this.HorizontalActive = timings.HorizontalActive;
            this.HorizontalRightBorder = timings.HorizontalRightBorder;
            this.HorizontalFrontPorch = timings.HorizontalFrontPorch;
            this.HorizontalSyncTime = timings.HorizontalSyncTime;
            this.HorizontalBackPorch = timings.HorizontalBackPorch;
            this.HorizontalLeftBorder = timings.HorizontalLeftBorder;
            this.VerticalFrequency = timings.VerticalFrequency;
            this.VerticalActive = timings.VerticalActive;
            this.VerticalBottomBorder = timings.VerticalBottomBorder;
            this.VerticalFrontPorch = timings.VerticalFrontPorch;
            this.VerticalSyncTime = timings.VerticalSyncTime;
            this.VerticalBackPorch = timings.VerticalBackPorch;
            this.VerticalTopBorder = timings.VerticalTopBorder;
        }

        /// <summary>
        ///     Gets or sets the pixel clock.
        /// </summary>
        /// <value>
        ///     The pixel clock.
        /// </value>
        public float PixelClock
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the horizontal frequency.
        /// </summary>
        /// <value>
        ///     The horizontal frequency.
        /// </value>
        public float HorizontalFrequency
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the horizontal active.
        /// </summary>
        /// <value>
        ///     The horizontal active.
        /// </value>
        public int HorizontalActive
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the horizontal right border.
        /// </summary>
        /// <value>
        ///     The horizontal right border.
        /// </value>
        public int HorizontalRightBorder
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the horizontal front porch.
        /// </summary>
        /// <value>
        ///     The horizontal front porch.
        /// </value>
        public int HorizontalFrontPorch
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the horizontal sync time.
        /// </summary>
        /// <value>
        ///     The horizontal sync time.
        /// </value>
        public int HorizontalSyncTime
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the horizontal back porch.
        /// </summary>
        /// <value>
        ///     The horizontal back porch.
        /// </value>
        public int HorizontalBackPorch
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the horizontal left border.
        /// </summary>
        /// <value>
        ///     The horizontal left border.
        /// </value>
        public int HorizontalLeftBorder
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets the horizontal blanking.
        /// </summary>
        /// <value>
        ///     The horizontal blanking.
        /// </value>
        public int HorizontalBlanking
        {
            get
            {
                // Blanking includes both borders as well as the porches and sync time; for example
                // borders 0, front porch 88, sync 44 and back porch 148 give 280.
                return this.HorizontalRightBorder +
                       this.HorizontalFrontPorch +
                       this.HorizontalSyncTime +
                       this.HorizontalBackPorch +
                       this.HorizontalLeftBorder;
            }
        }

        /// <summary>
        ///     Gets the horizontal total.
        /// </summary>
        /// <value>
        ///     The horizontal total.
        /// </value>
        public int HorizontalTotal
        {
            get
            {
                // The total is active plus blanking; for example 1920 active with 280 blanking
                // gives 2200.
                return this.HorizontalActive + this.HorizontalBlanking;
            }
        }

        /// <summary>
        ///     Gets or sets the vertical frequency.
        /// </summary>
        /// <value>
        ///     The vertical frequency.
        /// </value>
        public float VerticalFrequency
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the vertical active.
        /// </summary>
        /// <value>
        ///     The vertical active.
        /// </value>
        public int VerticalActive
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the vertical bottom border.
        /// </summary>
        /// <value>
        ///     The vertical bottom border.
        /// </value>
        public int VerticalBottomBorder
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the vertical front porch.
        /// </summary>
        /// <value>
        ///     The vertical front porch.
        /// </value>
        public int VerticalFrontPorch
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the vertical sync time.
        /// </summary>
        /// <value>
        ///     The vertical sync time.
        /// </value>
        public int VerticalSyncTime
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the vertical back porch.
        /// </summary>
        /// <value>
        ///     The vertical back porch.
        /// </value>
        public int VerticalBackPorch
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets or sets the vertical top border.
        /// </summary>
        /// <value>
        ///     The vertical top border.
        /// </value>
        public int VerticalTopBorder
        {
            get;
            set;
        }

        /// <summary>
        ///     Gets the vertical blanking.
        /// </summary>
        /// <value>
        ///     The vertical blanking.
        /// </value>
        public int VerticalBlanking
        {
            get
            {
                // Blanking includes both borders as well as the porches and sync time; for example
                // borders 0, front porch 4, sync 5 and back porch 36 give 45.
                return this.VerticalTopBorder +
                    this.VerticalFrontPorch +
                    this.VerticalSyncTime +
                    this.VerticalBackPorch +
                    this.VerticalBottomBorder;
            }
        }

        /// <summary>
        ///     Gets the vertical total.
        /// </summary>
        /// <value>
        ///     The vertical total.
        /// </value>
        public int VerticalTotal
        {
            get
            {
                // The total is active plus blanking; for example 1080 active with 45 blanking
                // gives 1125.
                return this.VerticalActive + this.VerticalBlanking;
            }
        }

        /// <summary>
        /// Called when diagnostics are updated.
        /// </summary>
        /// <param name="timings">The display timings.</param>
        public void OnDiagnosticsUpdated(DisplayTimings timings)
        {
            if (timings == null)
            {
                throw new ArgumentNullException("timings");
            }

            // The properties are auto-properties, so one notification with no name tells bound
            // views that all of them, the blanking and totals too, may have changed.
            this.PixelClock = timings.PixelClock;
            this.HorizontalFrequency = timings.HorizontalFrequency;
            this.HorizontalActive = timings.HorizontalActive;
            this.HorizontalRightBorder = timings.HorizontalRightBorder;
            this.HorizontalFrontPorch = timings.HorizontalFrontPorch;
            this.HorizontalSyncTime = timings.HorizontalSyncTime;
            this.HorizontalBackPorch = timings.HorizontalBackPorch;
            this.HorizontalLeftBorder = timings.HorizontalLeftBorder;
            this.VerticalFrequency = timings.VerticalFrequency;
            this.VerticalActive = timings.VerticalActive;
            this.VerticalBottomBorder = timings.VerticalBottomBorder;
            this.VerticalFrontPorch = timings.VerticalFrontPorch;
            this.VerticalSyncTime = timings.VerticalSyncTime;
            this.VerticalBackPorch = timings.VerticalBackPorch;
            this.VerticalTopBorder = timings.VerticalTopBorder;
            this.OnNamedPropertyChanged(string.Empty);
        }

        /// <summary>
        ///     Sets the validation rules specific to the inherited class.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            // These fields are registered without a rule, and the computed blanking and total
            // values are registered by name like the stored ones.
            this.AddValidatedField("PixelClock");
            this.AddValidatedField("HorizontalFrequency");
            this.AddValidatedField("HorizontalActive");
            this.AddValidatedField("HorizontalRightBorder");
            this.AddValidatedField("HorizontalFrontPorch");
            this.AddValidatedField("HorizontalSyncTime");
            this.AddValidatedField("HorizontalBackPorch");
            this.AddValidatedField("HorizontalLeftBorder");
            this.AddValidatedField("HorizontalBlanking");
            this.AddValidatedField("HorizontalTotal");
            this.AddValidatedField("VerticalFrequency");
            this.AddValidatedField("VerticalActive");
            this.AddValidatedField("VerticalBottomBorder");
            this.AddValidatedField("VerticalFrontPorch");
            this.AddValidatedField("VerticalSyncTime");
            this.AddValidatedField("VerticalBackPorch");
            this.AddValidatedField("VerticalTopBorder");
            this.AddValidatedField("VerticalBlanking");
            this.AddValidatedField("VerticalTotal");
        }
    }
}
