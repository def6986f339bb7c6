/*
 * Checks that settings changed through the settings view model are saved to an XML file and read
 * back on the next start, and that restoring defaults resets them. Settings builds a full main
 * window view model over no-op application and dialog services and a settings service on the given
 * file, then returns its settings. Option finds the option for one validation rule across all
 * categories.
 */
using System;
using System.IO;
using System.Linq;
using Diagnostics.Services;
using Diagnostics.Shared.Validation;
using Diagnostics.Shared.Validation.Rules;
using Diagnostics.ViewModels;
using Xunit;

namespace DiagnosticSuite.Tests.Diagnostics
{
    public class SettingsTests
    {
        private static SettingsViewModel Settings(string file)
        {
            return new MainWindowViewModel(new ViewModelTests.NoApplication(), new ViewModelTests.NoDialogs(), new SettingsService(file), new SnapshotsService()).Settings;
        }

        private static SettingsViewModel.ValidationOptionViewModel Option(SettingsViewModel settings, ValidationRule rule)
        {
            // Single throws if the rule appears in no category or in more than one, so each rule
            // must belong to exactly one category.
            return settings.ValidationOptions.SelectMany(category => category.Value).Single(option => option.Rule == rule);
        }

        [Fact]
        public void SavedSettingsAreReadBackByTheNextStartAndDefaultsRestored()
        {
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
            var settings = Settings(file);
            Assert.Equal(SettingsService.DefaultRefreshDelay, settings.RefreshDelay);
            Assert.Contains(Option(settings, ValidationRule.ChassisFanStatus), settings.ValidationOptions["Chassis"]);
            // The save command is disabled until something changes, and disabled again once the
            // change is saved.
            Assert.False(settings.SaveSettingsCommand.CanExecute(null));

            settings.RefreshDelaySeconds = 7;
            Option(settings, ValidationRule.ChassisFanStatus).IsEnabled = false;
            Option(settings, ValidationRule.ChassisTemperature).Status = ValidationStatus.Information;
            Assert.True(settings.SaveSettingsCommand.CanExecute(null));
            settings.SaveSettingsCommand.Execute(null);
            Assert.False(settings.SaveSettingsCommand.CanExecute(null));

            // A new service on the same file reads what was saved, the way the next start would;
            // the 7 seconds set above comes back as TimeSpan.FromSeconds(7).
            var service = new SettingsService(file);
            Assert.Equal(TimeSpan.FromSeconds(7), service.GetRefreshDelay());
            Assert.False(service.GetValidationRuleBase().ValidationResultsMap[ValidationRule.ChassisFanStatus].IsEnabled);
            var reread = Settings(file);
            Assert.Equal(7, reread.RefreshDelaySeconds);
            Assert.Equal(ValidationStatus.Information, Option(reread, ValidationRule.ChassisTemperature).Status);

            reread.RestoreDefaultsCommand.Execute(null);
            Assert.True(Option(reread, ValidationRule.ChassisFanStatus).IsEnabled);
            // Restoring defaults turns the fan rule back on and sets the temperature rule's status
            // back to Error.
            Assert.Equal(ValidationStatus.Error, Option(reread, ValidationRule.ChassisTemperature).Status);
            File.Delete(file);
        }
    }
}
