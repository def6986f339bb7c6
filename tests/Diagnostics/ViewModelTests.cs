/*
 * Exercises the viewer's view models without a window. The areas covered are validation rolling up
 * from fields, child rows and groups to the page, hardware limits and rule templates, event-log
 * merging, error headings, breadcrumb navigation, capture-input refresh, display timings and
 * display-mode comparison. Each test builds plain model objects and hands them to a view model
 * through its constructor or OnDiagnosticsUpdated, then asserts on the properties the views bind
 * to. Validated pages need SetRuleDatabase, then SetupValidationRules, then Revalidate before
 * their statuses mean anything. NoApplication and NoDialogs give MainWindowViewModel services that
 * do nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Threading;
using Diagnostics.Inspectors.CaptureCards;
using Diagnostics.Inspectors.Edid;
using Diagnostics.Inspectors.Shared;
using Diagnostics.Model;
using Diagnostics.Services;
using Diagnostics.Shared.Services;
using Diagnostics.Shared.Validation;
using Diagnostics.Shared.Validation.Rules;
using Diagnostics.ViewModels;
using Diagnostics.ViewModels.Components;
using Diagnostics.ViewModels.Pages;
using Xunit;
using static Diagnostics.Model.SystemDiagnostics;
using static Diagnostics.Model.SystemHardwareDiagnostics;

namespace DiagnosticSuite.Tests.Diagnostics
{
    /// <summary>
    /// The viewer's own view models that run under Mono (they touch no PresentationCore type).
    /// </summary>
    public class ViewModelTests
    {
        /// <summary>
        /// Builds a SystemDiagnostics whose Hardware.Machine holds the given SBC temperature, where
        /// null means not measured, and one processor core temperature per extra argument.
        /// </summary>
        private static SystemDiagnostics Machine(float? sbc, params float[] cores)
        {
            var diagnostics = new SystemDiagnostics();
            diagnostics.Hardware.Machine = new MachineDiagnostics { SbcTemperature = sbc, ProcessorCoreTemperatures = cores };
            return diagnostics;
        }

        [Fact]
        public void ValidationResultsReachTheRootFromAFieldAChildAndAGroup()
        {
            // The first argument is passed as null; the readings 45000, 50000 and 60000 all lie
            // inside the default limits, so the first revalidation finds nothing.
            var page = new HostMachinePageViewModel(null, Machine(45000, 50000, 60000).Hardware.Machine);
            page.SetRuleDatabase(ValidationRuleBase.CreateDefaults());
            page.SetupValidationRules(new HardwareInformationService());
            page.Revalidate();
            Assert.Equal(ValidationStatus.None, page.ValidationResult.Status);

            // A field: the SBC temperature above the data file's 85000.
            page.OnDiagnosticsUpdated(Machine(99000, 50000, 60000));
            // The root result must match the ChassisCpuTemperature template from a fresh default
            // rule base in both status and message, so an SBC temperature breach is reported under
            // that rule. No Revalidate follows this or the later updates, so the asserts rely on
            // OnDiagnosticsUpdated validating again by itself.
            var expected = ValidationRuleBase.CreateDefaults().ValidationResultsMap[ValidationRule.ChassisCpuTemperature];
            Assert.Equal(expected.Status, page.ValidationResult.Status);
            Assert.Equal(expected.Message, page.ValidationResult.Message);
            // The indexer gives per-group status: the breach marks only the Temperatures group,
            // while Voltages stays None.
            Assert.Equal(ValidationStatus.Error, page["Temperatures"].Status);
            Assert.Equal(ValidationStatus.None, page["Voltages"].Status);

            // A child: one core above 95000.
            page.OnDiagnosticsUpdated(Machine(45000, 50000, 99000));
            // Index 1 is the second core, the one given 99000; the SBC reading is back at 45000,
            // so the Error at the root and in Temperatures can only have come up from this child.
            Assert.Equal(ValidationStatus.Error, page.ProcessorTemperatures[1].ValidationResult.Status);
            Assert.Equal(ValidationStatus.Error, page.ValidationResult.Status);
            Assert.Equal(ValidationStatus.Error, page["Temperatures"].Status);

            // Not measured is no problem.
            page.OnDiagnosticsUpdated(Machine(null, 50000, 60000));
            // With the SBC reading null and both cores in range the root falls back to None, so an
            // earlier error does not stick once the readings recover.
            Assert.Equal(ValidationStatus.None, page.ValidationResult.Status);
        }

        [Fact]
        public void HardwareLimitsComeFromTheDataFileWithTheDefaultEntry()
        {
            var service = new HardwareInformationService();

            // A model with no entries of its own falls back to the default entry, here 5000 to
            // 85000 for TEMP_SBC, the same maximum the validation test above crosses.
            var limits = service.GetLimits("TEMP_SBC", "a board without entries");
            Assert.Equal(5000f, limits.Minimum);
            Assert.Equal(85000f, limits.Maximum);
            Assert.Equal(-12600f, service.GetLimits("VOLTAGE_MINUS12", HardwareInformationService.DefaultModel).Minimum);
            // The single-argument overload is asked for a parameter the data file does not list
            // and gets null rather than an empty limit.
            Assert.Null(service.GetLimits("NO_SUCH_PARAMETER"));
        }

        [Fact]
        public void TheDefaultRuleBaseGivesEveryRuleItsTemplate()
        {
            var defaults = ValidationRuleBase.CreateDefaults();

            // Every value of ValidationRule, None included, must have a template in the map, and
            // every template must start enabled.
            foreach (ValidationRule rule in Enum.GetValues(typeof(ValidationRule)))
            {
                var template = defaults.ValidationResultsMap[rule];
                Assert.True(template.IsEnabled);
                // None is the only rule whose template has status None and an empty message; every
                // other rule carries a status and some text.
                Assert.Equal(rule == ValidationRule.None, template.Status == ValidationStatus.None);
                Assert.Equal(rule == ValidationRule.None, template.Message.Length == 0);
            }
            // An enabled template passes its status on to the result; the last constructor
            // argument disables the second template, and then CreateValidationResult gives None
            // even though the template's status is Error.
            Assert.Equal(ValidationStatus.Error, defaults.ValidationResultsMap[ValidationRule.ChassisFanStatus].CreateValidationResult().Status);
            Assert.Equal(ValidationStatus.None, new ValidationResultTemplate(ValidationRule.ChassisFanStatus, ValidationStatus.Error, "x", false).CreateValidationResult().Status);
        }

        [Fact]
        public void EventLogsMergeNewerEntriesNewestFirstAndKeepAtMost500()
        {
            var start = new DateTime(2026, 1, 1);
            // The held log is 499 entries one minute apart, newest first, from old0 at start back
            // to old498 at 498 minutes before it.
            var held = Enumerable.Range(0, 499).Select(i => new EventLogEntry { DateTime = start.AddMinutes(-i), Message = "old" + i }).ToList();
            var page = new EventLogPageViewModel(new Dictionary<string, List<EventLogEntry>> { ["Application"] = held });

            var update = new SystemDiagnostics();
            // Only new2 and new1 are newer than the newest held entry, and the update's copy of
            // old0 must not appear twice. Merging gives 2 + 499 = 501 entries, which the cap cuts
            // to 500 by dropping old498, so old497 ends up last.
            update.EventLogs["Application"] = new List<EventLogEntry>
            {
                new EventLogEntry { DateTime = start.AddMinutes(2), Message = "new2" },
                new EventLogEntry { DateTime = start.AddMinutes(1), Message = "new1" },
                new EventLogEntry { DateTime = start, Message = "old0" },
            };
            // The System log is not among the logs the page was built with, and the assert below
            // shows that such a log is not added.
            update.EventLogs["System"] = new List<EventLogEntry> { new EventLogEntry { DateTime = start } };
            page.OnDiagnosticsUpdated(update);

            var log = page.EventLogs["Application"];
            Assert.Equal(500, log.Count);
            Assert.Equal(new[] { "new2", "new1", "old0" }, log.Take(3).Select(entry => entry.Message));
            Assert.Equal("old497", log.Last().Message);
            Assert.False(page.EventLogs.ContainsKey("System"));

            // More than 500 new entries at once: the newest 500 are kept.
            var empty = new EventLogPageViewModel(new Dictionary<string, List<EventLogEntry>> { ["Application"] = new List<EventLogEntry>() });
            // The 600 entries run newest first from e0 at start down to e599; starting from an
            // empty log, the cut keeps e0 through e499.
            update.EventLogs["Application"] = Enumerable.Range(0, 600).Select(i => new EventLogEntry { DateTime = start.AddMinutes(-i), Message = "e" + i }).ToList();
            empty.OnDiagnosticsUpdated(update);
            Assert.Equal(500, empty.EventLogs["Application"].Count);
            Assert.Equal(("e0", "e499"), (empty.EventLogs["Application"].First().Message, empty.EventLogs["Application"].Last().Message));
        }

        [Fact]
        public void ErrorsAreDescribedByKind()
        {
            // EndpointNotFoundException derives from CommunicationException, so the two different
            // headings show that the view model tells the narrower type apart from its base.
            // Neither connection error offers the error info buttons; any other exception does,
            // and shows its message as ErrorText.
            var notFound = new ErrorViewModel(new EndpointNotFoundException("no one there"));
            var lost = new ErrorViewModel(new CommunicationException("gone"));
            var other = new ErrorViewModel(new InvalidOperationException("broken"));

            Assert.Equal(("Failed to Connect", false), (notFound.ErrorHeading, notFound.ShowErrorInfoButtons));
            Assert.Equal(("Lost Connection", false), (lost.ErrorHeading, lost.ShowErrorInfoButtons));
            Assert.Equal(("An Error Occurred", "broken", true), (other.ErrorHeading, other.ErrorText, other.ShowErrorInfoButtons));
        }

        [Fact]
        public void TheBreadcrumbsFollowTheCurrentViewUpToTheRoot()
        {
            // The tree has a single chassis with Index 0 holding a card in SlotIndex 2 with one
            // input. The page, card and input view models are all taken from the
            // CaptureCardPageViewModel built on this tree.
            var tree = new SystemDeviceTreeDiagnostics();
            var chassis = new ChassisDiagnostics { Index = 0 };
            tree.Chassis.Add(chassis);
            tree.Cards.Add(new CaptureCardDiagnostics { Chassis = chassis, SlotIndex = 2, Inputs = { new InputDiagnostics { Index = 0 } } });
            var inputs = new CaptureCardPageViewModel(tree);
            var card = inputs.AllCaptureCards.Single();
            var input = card.AllInputs.Single();
            // The services given to the window do nothing, and the settings use a fresh temporary
            // file.
            var window = new MainWindowViewModel(new NoApplication(), new NoDialogs(), new SettingsService(System.IO.Path.GetTempFileName()), new SnapshotsService());

            window.CurrentView = input;
            // The breadcrumbs run from the root page down to the current view, so setting the
            // input gives three items and setting the card gives two.
            Assert.Equal(new object[] { inputs, card, input }, window.NavigationBreadcrumbs);
            // The zero-based Index 0 and SlotIndex 2 are shown as Chassis 1 and Slot 3, followed
            // by the input count.
            Assert.Equal("(Chassis 1, Slot 3, 1 Inputs)", card.NavigationSubheading);
            window.CurrentView = card;
            Assert.Equal(new object[] { inputs, card }, window.NavigationBreadcrumbs);
            // Only the view set as CurrentView reports IsCurrentView; its child does not.
            Assert.True(card.IsCurrentView);
            Assert.False(input.IsCurrentView);
        }

        /// <summary>
        /// Builds a device tree with one chassis and one card holding one input, and hasEdid
        /// decides whether that input carries a DisplayEdid. All of the requested channels are
        /// running, but the one at index 1 has timed out. Each call makes new model objects, so an
        /// update never shares instances with the one before.
        /// </summary>
        private static SystemDiagnostics CaptureInput(bool shouldHaveEdid, bool hasEdid, int channels)
        {
            var diagnostics = new SystemDiagnostics();
            var chassis = new ChassisDiagnostics { Index = 0 };
            var input = new InputDiagnostics { ShouldHaveEdid = shouldHaveEdid, Edid = hasEdid ? new DisplayEdid() : null };
            input.CaptureChannels.AddRange(Enumerable.Range(0, channels).Select(i => new CaptureChannelDiagnostics { Index = i, IsRunning = true, IsTimedOut = i == 1 }));
            diagnostics.DeviceTree.Chassis.Add(chassis);
            diagnostics.DeviceTree.Cards.Add(new CaptureCardDiagnostics { Chassis = chassis, Inputs = { input } });
            return diagnostics;
        }

        [Fact]
        public void ACaptureInputFollowsItsEdidAndItsChannelsOnRefresh()
        {
            var inputs = new CaptureCardPageViewModel(CaptureInput(true, true, 0).DeviceTree);
            inputs.SetRuleDatabase(ValidationRuleBase.CreateDefaults());
            inputs.SetupValidationRules(new HardwareInformationService());
            inputs.Revalidate();
            var input = inputs.AllInputs.Single();
            // With no channels at all the Channels group is a Warning.
            Assert.Equal(ValidationStatus.Warning, input["Channels"].Status);

            // The EDID is gone though expected, and a second channel, timed out, has come.
            inputs.OnDiagnosticsUpdated(CaptureInput(true, false, 2));
            // Here Revalidate follows each update. The input view model taken before the update is
            // still the one asserted on, so the page refreshes its existing view models in place
            // instead of replacing them.
            inputs.Revalidate();
            Assert.Equal(ValidationStatus.Warning, input["Edid"].Status);
            Assert.Equal(2, input.Channels.Count);
            // The timed-out channel at index 1 raises Channels from Warning to Error.
            Assert.Equal(ValidationStatus.Error, input["Channels"].Status);

            // The signal no longer calls for an EDID.
            inputs.OnDiagnosticsUpdated(CaptureInput(false, false, 2));
            inputs.Revalidate();
            // Once ShouldHaveEdid is false, a missing EDID is Okay rather than a Warning.
            Assert.Equal(ValidationStatus.Okay, input["Edid"].Status);
        }

        [Fact]
        public void UpdatedDisplayTimingsNotifyTheirViews()
        {
            // The view model starts from 1920 active pixels; the update hands it new timings, and
            // it must raise PropertyChanged for the values it derives from them.
            var timings = new DisplayTimingsViewModel(new DisplayTimings { HorizontalActive = 1920 });
            var changed = new List<string>();
            timings.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

            timings.OnDiagnosticsUpdated(new DisplayTimings { HorizontalActive = 1280, HorizontalSyncTime = 40 });

            // HorizontalTotal is 1280 active plus 40 sync time, giving 1320, with the other
            // horizontal fields left at their defaults.
            Assert.Equal(1320, timings.HorizontalTotal);
            // Either a null or empty property name, which refreshes every binding, or
            // HorizontalTotal itself satisfies the test.
            Assert.Contains(changed, name => string.IsNullOrEmpty(name) || name == nameof(DisplayTimingsViewModel.HorizontalTotal));
        }

        [Fact]
        public void DisplayModesAreEqualWithinTheTolerance()
        {
            var mode = new DisplayMode { HorizontalActive = 1920, VerticalActive = 1080, RefreshRate = 60f };

            // The tolerance applies to refresh rates: 60 against 59.94 differs by 0.06, inside
            // 0.5, while 59.4 differs by 0.6 and fails. A different resolution fails even with the
            // refresh rate equal.
            Assert.True(mode.Equals(new DisplayMode { HorizontalActive = 1920, VerticalActive = 1080, RefreshRate = 59.94f }, 0.5f));
            Assert.False(mode.Equals(new DisplayMode { HorizontalActive = 1920, VerticalActive = 1080, RefreshRate = 59.4f }, 0.5f));
            Assert.False(mode.Equals(new DisplayMode { HorizontalActive = 1920, VerticalActive = 1200, RefreshRate = 60f }, 0.5f));
        }

        /// <summary>
        /// Gives the window no dispatcher and keeps the system blueprint hidden.
        /// </summary>
        internal sealed class NoApplication : IApplicationService
        {
            public Dispatcher Dispatcher => null;

            public bool IsSystemBlueprintVisible => false;
        }

        /// <summary>
        /// Answers both snapshot prompts at once with false, as if the user declined.
        /// </summary>
        internal sealed class NoDialogs : IDialogService
        {
            public Task<bool> PromptToDeleteSnapshot() => Task.FromResult(false);

            public Task<bool> PromptToCreateSnapshot() => Task.FromResult(false);
        }
    }
}
