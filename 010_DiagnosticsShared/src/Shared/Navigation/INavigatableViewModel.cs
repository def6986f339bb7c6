using System.Collections.Generic;

namespace Diagnostics.Shared.Navigation
{
    /// <summary>
    /// A page of the navigation tree.
    /// </summary>
    public interface INavigatableViewModel
    {
        bool IsCurrentView { get; set; }

        /// <summary>
        /// The page above this one; null at the root.
        /// </summary>
        INavigatableViewModel Parent { get; }

        IReadOnlyList<INavigatableViewModel> Children { get; }

        string NavigationName { get; }

        string NavigationSubheading { get; }

        bool HasValidInformation { get; }
    }
}
