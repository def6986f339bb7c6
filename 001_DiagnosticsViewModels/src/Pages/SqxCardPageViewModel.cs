/*
 * Builds one SqxCardInformationPageViewModel for each SQX card in the device tree, numbered in
 * FindAllCards order. It serves those pages as navigation children and fans each update out to all
 * of them. Each card is also registered as a validated child. The card list is fixed at
 * construction, so later updates never add or remove cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Diagnostics.Model;
using Diagnostics.Shared.Navigation;
using Diagnostics.Resources;

namespace Diagnostics.ViewModels.Pages
{
    public sealed class SqxCardPageViewModel : DiagnosticsPageViewModel
    {
        public SqxCardPageViewModel(SystemDeviceTreeDiagnostics deviceTreeDiagnostics)
        {
            if (deviceTreeDiagnostics == null)
                throw new ArgumentNullException(nameof(deviceTreeDiagnostics));

            var allSqxCardDiagnostics = deviceTreeDiagnostics.FindAllCards<SqxCardDiagnostics>().ToList();

            AllSqxCards = new List<SqxCardInformationPageViewModel>();
            for (var i = 0; i < allSqxCardDiagnostics.Count; i++)
            {
                AllSqxCards.Add(new SqxCardInformationPageViewModel(i, this, allSqxCardDiagnostics[i]));
            }
        }

        /// <summary>
        /// With no cards found, this page reports no valid information.
        /// </summary>
        public override bool HasValidInformation => AllSqxCards.Any();

        public override IReadOnlyList<INavigatableViewModel> Children => AllSqxCards;

        public override string NavigationName => Strings.SQXHeading;

        /// <summary>
        /// For example, three cards display as "(3 Card(s))".
        /// </summary>
        public override string NavigationSubheading => $"({AllSqxCards.Count} Card(s))";

        public List<SqxCardInformationPageViewModel> AllSqxCards { get; }

        /// <summary>
        /// Each card page locates its own entry in the new snapshot, so cards missing from it keep
        /// their previous values.
        /// </summary>
        public override void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
        {
            foreach (var cardPage in AllSqxCards)
                cardPage.OnDiagnosticsUpdated(newDiagnostics);
        }

        protected override void SetupValidationRulesOverride()
        {
            for (var i = 0; i < AllSqxCards.Count; i++)
            {
                AddValidatedChild($"{nameof(AllSqxCards)}{i}", AllSqxCards[i]);
                AddToGroup(nameof(AllSqxCards), $"{nameof(AllSqxCards)}{i}");
            }
        }
    }
}
