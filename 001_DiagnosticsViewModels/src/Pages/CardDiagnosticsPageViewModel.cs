using System;
using Diagnostics.Model;

namespace Diagnostics.ViewModels.Pages
{
    /// <summary>
    /// Represents the logic behind operations and controls of a view that
    /// displays information about a specific card on a <see cref="MotherboardPageViewModel"/>.
    /// </summary>
    public abstract class CardDiagnosticsPageViewModel : DiagnosticsPageViewModel
    {
        /// <summary>
        /// Indicates whether or not the card inside of the card slot is known to the system.
        /// </summary>
        public abstract bool IsKnownCard { get; }

        /// <summary>
        /// Creates a new viewmodel to display information about a specific card on the motherboard.
        /// </summary>
        /// <param name="diagnostics">The diagnostic object used to obtain information from.</param>
        protected CardDiagnosticsPageViewModel(CardDiagnostics diagnostics)
        {
            if (diagnostics == null) { throw new ArgumentNullException(nameof(diagnostics)); }

            CardName = diagnostics.CardName;
            // Chassis must be non-null here, or construction throws NullReferenceException.
            ChassisIndex = diagnostics.Chassis.Index;
            SlotIndex = diagnostics.SlotIndex;
        }
		
		/// <summary>
        /// Gets the name of the card inside of the slot.
        /// </summary>
        public string CardName { get; }

        /// <summary>
        /// Indicates the zero-based index identifying the chassis that the card is attached into.
        /// </summary>
        public int ChassisIndex { get; }

        /// <summary>
        /// The one-based index of the chassis that a user should seen in the user interface.
        /// </summary>
        public int ChassisDisplayIndex
        {
            get { return ChassisIndex + 1; }
        }

        /// <summary>
        /// Indicates the zero-based index of the slot that the card is attached into.
        /// </summary>
        public int SlotIndex { get; }

        /// <summary>
        /// The one-based index of the slot that a user should seen in the user interface.
        /// </summary>
        public int SlotDisplayIndex
        {
            get { return SlotIndex + 1; }
        }
    }
}
