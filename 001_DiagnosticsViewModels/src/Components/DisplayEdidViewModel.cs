/*
 * Holds one display's identification data (name, serial, preferred mode and supported modes) for
 * binding and validation. It is filled either from a DisplayEdid at construction or later through
 * OnDiagnosticsUpdated. The scalar properties raise change notifications through ChangeAndNotify.
 * The mode list is a single collection instance that is refilled in place, so views bound to it
 * stay attached across updates.
 */
using System;
using System.Collections.ObjectModel;
using Diagnostics.Inspectors.Edid;
using Diagnostics.Inspectors.Shared;
using Diagnostics.Shared.Validation;

namespace Diagnostics.ViewModels.Components
{
    public sealed class DisplayEdidViewModel : ValidatableViewModel
    {
        private string _displayName;
        private string _displaySerial;
        private DisplayMode _preferredMode;

        /// <summary>
        /// Leaves name and serial null but creates a default DisplayMode and an empty mode
        /// collection, so bindings to those two start with non-null objects.
        /// </summary>
        public DisplayEdidViewModel()
        {
            _preferredMode = new DisplayMode();
            SupportedModes = new ObservableCollection<DisplayMode>();
        }

        /// <summary>
        /// Throws on a null edid. The ObservableCollection constructor copies the supported modes
        /// into a new list, so later changes to edid.SupportedModes do not show up here.
        /// </summary>
        public DisplayEdidViewModel(DisplayEdid edid)
        {
            if (edid == null)
                throw new ArgumentNullException(nameof(edid));

            _displayName = edid.DisplayName;
            _displaySerial = edid.DisplaySerial;
            _preferredMode = edid.RecommendedMode;

            SupportedModes = new ObservableCollection<DisplayMode>(edid.SupportedModes);
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { ChangeAndNotify(ref _displayName, value); }
        }

        public string DisplaySerial
        {
            get { return _displaySerial; }
            set { ChangeAndNotify(ref _displaySerial, value); }
        }

        public DisplayMode PreferredMode
        {
            get { return _preferredMode; }
            set { ChangeAndNotify(ref _preferredMode, value); }
        }

        public ObservableCollection<DisplayMode> SupportedModes { get; }

        /// <summary>
        /// Assigns through the setters so each changed value raises a notification. The mode list
        /// is cleared and refilled rather than replaced, because SupportedModes has no setter.
        /// Bound views therefore see a reset followed by one add per mode. A null edid throws
        /// before anything changes.
        /// </summary>
        public void OnDiagnosticsUpdated(DisplayEdid edid)
        {
            if (edid == null)
                throw new ArgumentNullException(nameof(edid));

            DisplayName = edid.DisplayName;
            DisplaySerial = edid.DisplaySerial;
            PreferredMode = edid.RecommendedMode;

            SupportedModes.Clear();
            foreach (var mode in edid.SupportedModes)
            {
                SupportedModes.Add(mode);
            }
        }

        protected override void SetupValidationRulesOverride()
        {
            AddValidatedField(nameof(DisplayName));
            AddValidatedField(nameof(DisplaySerial));
            AddValidatedField(nameof(PreferredMode));
            AddValidatedField(nameof(SupportedModes));
        }
    }
}
