/*
 * Base for navigation pages, with defaults of no parent, a new empty Children list on each read
 * and an empty subheading; subclasses supply HasValidInformation and NavigationName, and
 * IsCurrentView notifies through ChangeAndNotify.
 */
using Diagnostics.Shared.Navigation;
using System.Collections.Generic;

namespace Diagnostics.ViewModels.Pages
{
    public abstract class DiagnosticsPageViewModel : DiagnosticsViewModel, INavigatableViewModel
    {
        private bool _isCurrentView;

        public abstract bool HasValidInformation { get; }
        public abstract string NavigationName { get; }
        public virtual INavigatableViewModel Parent { get { return null; } }
        public virtual IReadOnlyList<INavigatableViewModel> Children { get { return new List<INavigatableViewModel>(); } }
        public virtual string NavigationSubheading { get { return string.Empty; } }
        public bool IsCurrentView { get { return _isCurrentView; } set { ChangeAndNotify(ref _isCurrentView, value); } }
        
    }
}
