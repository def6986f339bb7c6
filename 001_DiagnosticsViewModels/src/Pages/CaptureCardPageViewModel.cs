using System;
using System.Collections.Generic;
using System.Linq;
using Diagnostics.Model;
using Diagnostics.Shared.Validation;
using Diagnostics.Shared.Navigation;

namespace Diagnostics.ViewModels.Pages
{
    /// <summary>
    /// Represents the logic behind operations and controls of a view to display
    /// the information and status of all capture cards in a system.
    /// </summary>
    public sealed class CaptureCardPageViewModel : DiagnosticsPageViewModel
	{
		/// <summary>
        /// Creates a new viewmodel to display information about all capture cards
        /// in the system.
        /// </summary>
        /// <param name="deviceTreeDiagnostics">The device tree diagnostics that this viewmodel can be informed about.</param>
        public CaptureCardPageViewModel(SystemDeviceTreeDiagnostics deviceTreeDiagnostics)
        {
            if (deviceTreeDiagnostics == null) { throw new ArgumentNullException(nameof(deviceTreeDiagnostics)); }

            // Cards are ordered by the index of their first input, and a card with no inputs sorts
            // as if its first input were 0.
            List<CaptureCardDiagnostics> orderedCaptureCards = deviceTreeDiagnostics.FindAllCards<CaptureCardDiagnostics>()
                .OrderBy((captureCard) => { return (captureCard.Inputs.FirstOrDefault()?.Index ?? 0); }).ToList();
            AllCaptureCards = new List<CaptureCardInformationPageViewModel>();
            for (int i = 0; i < orderedCaptureCards.Count; i++)
            {
                // The position after sorting is passed in, so card numbering follows input order
                // rather than slot order.
                AllCaptureCards.Add(new CaptureCardInformationPageViewModel(i, this, orderedCaptureCards[i]));
            }

            // Inputs from all cards are flattened and ordered by their own Index, so inputs
            // sharing an index across cards keep card order because the sort is stable.
            AllInputs = AllCaptureCards.SelectMany((capture) => { return (capture.AllInputs); })
                .OrderBy((input) => { return (input.Index); }).ToList();
        }

        /// <summary>
        /// Indicates whether or not the view model has valid information being represented.
        /// </summary>
		public override bool HasValidInformation
		{
			// The page only counts as having valid information when at least one capture card was
			// found.
			get { return (AllCaptureCards.Any()); }
        }

        /// <summary>
        /// Gets the page that should be displayed for the capture card inputs in the system.
        /// </summary>
        public override IReadOnlyList<INavigatableViewModel> Children
        {
            get { return (AllCaptureCards); }
        }

        /// <summary>
        /// Defines how the page should be titled within the naviation list.
        /// </summary>
        public override string NavigationName
        {
            get { return "Inputs"; }
        }

        /// <summary>
        /// Defines a smaller subheading to be seen with the main heading on navigation list.
        /// </summary>
        public override string NavigationSubheading
        {
            get { return String.Format("({0} Card(s), {1} Inputs)", AllCaptureCards.Count, AllInputs.Count); }
        }

        /// <summary>
        /// Gets all capture card pages that have been detected in the system.
        /// </summary>
        public List<CaptureCardInformationPageViewModel> AllCaptureCards { get; }

        /// <summary>
        /// Gets a collection of all inputs on all capture cards in the system.
        /// </summary>
        public List<CaptureCardInputInformationPageViewModel> AllInputs { get; }

        /// <summary>
        /// Updates the viewmodel and all its children with new diagnostic information.
        /// </summary>
        /// <param name="newDiagnostics">The latest diagnostic information.</param>
        public override void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
        {
            foreach (CaptureCardInformationPageViewModel viewModel in AllCaptureCards)
            {
                viewModel.OnDiagnosticsUpdated(newDiagnostics);
            }
        }

        /// <summary>
        /// Assigns validation rules to each card in the system.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            for (int i = 0; i < AllCaptureCards.Count; i++)
            {
                // Each card and each input is registered as its own child under keys like
                // "AllCaptureCards0" and "AllInputs0".
                AddValidatedChild(String.Format("{0}{1}", nameof(AllCaptureCards), i), AllCaptureCards[i]);
                AddToGroup(nameof(AllCaptureCards), String.Format("{0}{1}", nameof(AllCaptureCards), i));
            }

            // Inputs are registered here as well as under their card pages, so each input is
            // validated in both places.
            for (int i = 0; i < AllInputs.Count; i++)
            {
                AddValidatedChild(String.Format("{0}{1}", nameof(AllInputs), i), AllInputs[i]);
                AddToGroup(nameof(AllInputs), String.Format("{0}{1}", nameof(AllInputs), i));
            }
        }
    }
}
