/*
 * Builds the outputs page from the device tree and video-wall diagnostics. It creates one child
 * view model per graphics card and flattens their outputs into one list ordered by output index.
 * It pairs each genlock entry with the output that has the same screen index and exposes those
 * chains through a grouped, sorted and filtered collection view. On each diagnostics update, the
 * wall descriptions are rebuilt and the existing chains and cards are updated in place. The view
 * is then refreshed. The card, output and chain collections are fixed at construction, and
 * validation registers one numbered child for each of their items.
 */
namespace Diagnostics.ViewModels.Pages
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Data;

    using Diagnostics.Inspectors.GraphicsCards;
    using Diagnostics.Model;
    using Diagnostics.Shared.Navigation;
    using Diagnostics.Shared.Services;
    using Diagnostics.Shared.Validation;
    using Diagnostics.Shared.Validation.Rules;

    public sealed class GraphicsCardPageViewModel : DiagnosticsPageViewModel
    {
        public GraphicsCardPageViewModel(IApplicationService applicationService, SystemDiagnosticsViewModel systemDiagnosticsViewModel, SystemVideoWallDiagnostics videoWallDiagnostics, SystemDeviceTreeDiagnostics deviceTreeDiagnostics)
        {
            if (applicationService == null)
            {
                throw new ArgumentNullException("applicationService");
            }

            if (systemDiagnosticsViewModel == null)
            {
                throw new ArgumentNullException("systemDiagnosticsViewModel");
            }

            if (videoWallDiagnostics == null)
            {
                throw new ArgumentNullException("videoWallDiagnostics");
            }

            if (deviceTreeDiagnostics == null)
            {
                throw new ArgumentNullException("deviceTreeDiagnostics");
            }

            // Cards are ordered by the index of their first output. A card with no outputs sorts
            // as index 0, so it comes before cards whose first output index is above 0.
            var allGraphicsCardDiagnostics = deviceTreeDiagnostics.FindAllCards<GraphicsCardDiagnostics>().OrderBy(gpu => gpu.Outputs.FirstOrDefault()?.Index ?? 0).ToList();

            AllGraphicsCards = new List<GraphicsCardInformationPageViewModel>();
            // The index given to each card is its position in this sorted list, not anything
            // reported by the device tree.
            for (var index = 0; index < allGraphicsCardDiagnostics.Count; index++)
            {
                AllGraphicsCards.Add(new GraphicsCardInformationPageViewModel(applicationService,
                                                                              systemDiagnosticsViewModel,
                                                                              index,
                                                                              this,
                                                                              allGraphicsCardDiagnostics[index]));
            }

            // Outputs from every card are merged and sorted again, so the order is global by
            // output index and not grouped by card.
            AllOutputs = AllGraphicsCards.SelectMany(gpu => gpu.AllOutputs).OrderBy(output => output.Index).ToList();
            HeadsPerGpu = videoWallDiagnostics.HeadsPerGpu;
            // One text per virtual view, for example "4 Screen(s)" for a view with four physical
            // views.
            WallDescriptions = new ObservableCollection<string>(videoWallDiagnostics.VirtualViews.Select(virtualView => $"{virtualView.PhysicalViewCount} Screen(s)"));

            // With no outputs, the chain list is empty. Otherwise, entries are sorted by
            // ScreenIndex and kept only if some output shares that screen index. Each one is then
            // paired with the first such output; the Where step means First always finds a match.
            // For example, entries for screens 0, 1 and 5, with outputs on screens 0 and 1, give
            // two chains.
            GenlockChains = AllOutputs.Count == 0 ? new ObservableCollection<GenlockChainViewModel>() : new ObservableCollection<GenlockChainViewModel>(videoWallDiagnostics.GenlockEntries.OrderBy(entry => entry.ScreenIndex).Where(genlockEntry => AllOutputs.Any(output => output.ScreenIndex == genlockEntry.ScreenIndex)).Select(genlockEntry => new GenlockChainViewModel(genlockEntry, AllOutputs.First(output => output.ScreenIndex == genlockEntry.ScreenIndex))));
            // This is the default view that WPF bindings to GenlockChains also use, so the
            // grouping, sorting and filtering set up here apply to them.
            GenlockChainsView = (ListCollectionView)CollectionViewSource.GetDefaultView(GenlockChains);
            // Chains that share a pixel clock value are shown together in one group. Within the
            // view, they are ordered by output index.
            GenlockChainsView.GroupDescriptions.Add(new PropertyGroupDescription("PixelClock"));
            GenlockChainsView.SortDescriptions.Add(new SortDescription("Index", ListSortDirection.Ascending));
            // Hides chains whose output is not connected. Items that are not chains are let
            // through.
            GenlockChainsView.Filter = o =>
                {
                    var chain = o as GenlockChainViewModel;
                    return chain?.IsConnected ?? true;
                };
        }

        public override bool HasValidInformation => AllGraphicsCards.Any();

        public override IReadOnlyList<INavigatableViewModel> Children => this.AllGraphicsCards;

        public List<GraphicsCardInformationPageViewModel> AllGraphicsCards { get; }

        public List<GraphicsCardOutputInformationPageViewModel> AllOutputs { get; }

        /// <summary>
        /// Built anew on each read, so it reflects each output's IsActive at the moment it is asked
        /// for.
        /// </summary>
        public List<GraphicsCardOutputInformationPageViewModel> ActiveOutputs => this.AllOutputs.Where(output => output.IsActive).ToList();

        public override string NavigationName => "Outputs";

        /// <summary>
        /// For example: "(2 Card(s), 8 Outputs, 5 Active)".
        /// </summary>
        public override string NavigationSubheading => $"({this.AllGraphicsCards.Count} Card(s), {this.AllOutputs.Count} Outputs, {this.AllOutputs.Count(o => o.IsActive)} Active)";

        public int HeadsPerGpu { get; }

        public ObservableCollection<string> WallDescriptions { get; }

        public ObservableCollection<GenlockChainViewModel> GenlockChains { get; }

        public ListCollectionView GenlockChainsView { get; }

        public override void OnDiagnosticsUpdated(SystemDiagnostics newDiagnostics)
        {
            // Descriptions are cleared and rebuilt in order, rather than matched, so their count
            // follows the new virtual view count.
            this.WallDescriptions.Clear();
            foreach (var virtualView in newDiagnostics.VideoWall.VirtualViews)
            {
                this.WallDescriptions.Add($"{virtualView.PhysicalViewCount} Screen(s)");
            }

            // Chains are matched to the new entries by screen index, as they were built; a chain
            // with no entry any more keeps its values.
            foreach (var chain in this.GenlockChains)
            {
                var genlockEntry = newDiagnostics.VideoWall.GenlockEntries.FirstOrDefault(entry => entry.ScreenIndex == chain.ScreenIndex);
                if (genlockEntry != null)
                {
                    chain.OnDiagnosticsUpdated(genlockEntry);
                }
            }

            foreach (var gpu in this.AllGraphicsCards)
            {
                gpu.OnDiagnosticsUpdated(newDiagnostics);
            }

            // The filter, grouping and sort are re-run only here, after every chain and card has
            // its new values. Without this step, a chain whose output disconnected or whose pixel
            // clock changed would keep its old place and visibility.
            this.GenlockChainsView.Refresh();
        }

        /// <summary>
        /// Each non-empty collection registers its items as children named after the collection and
        /// a position, such as "AllOutputs0", and gathers them into a group with the collection's
        /// name. An empty collection is validated as a field on its own instead.
        /// </summary>
        protected override void SetupValidationRulesOverride()
        {
            if (this.AllGraphicsCards.Count != 0)
            {
                for (var index = 0; index < this.AllGraphicsCards.Count; index++)
                {
                    this.AddValidatedChild($"{nameof(this.AllGraphicsCards)}{index}", this.AllGraphicsCards[index]);
                    this.AddToGroup(nameof(this.AllGraphicsCards), $"{nameof(this.AllGraphicsCards)}{index}");
                }
            }
            else
            {
                this.AddValidatedField(nameof(this.AllGraphicsCards));
            }

            if (this.AllOutputs.Count != 0)
            {
                for (var index = 0; index < this.AllOutputs.Count; index++)
                {
                    this.AddValidatedChild($"{nameof(this.AllOutputs)}{index}", this.AllOutputs[index]);
                    this.AddToGroup(nameof(this.AllOutputs), $"{nameof(this.AllOutputs)}{index}");
                }
            }
            else
            {
                this.AddValidatedField(nameof(this.AllOutputs));
            }

            this.AddValidatedField(nameof(this.HeadsPerGpu));
            // A non-empty list gets the HasValue result, and an empty one gets the IsNotNull
            // result.
            this.AddValidatedField(nameof(this.WallDescriptions), () => this.WallDescriptions.Any() ? this.CreateResultForRule(ValidationRule.HasValue) : this.CreateResultForRule(ValidationRule.IsNotNull));

            this.AddToGroup("Configuration", nameof(this.HeadsPerGpu), nameof(this.WallDescriptions));

            if (this.GenlockChains.Count != 0)
            {
                for (var index = 0; index < this.GenlockChains.Count; index++)
                {
                    this.AddValidatedChild($"{nameof(this.GenlockChains)}{index}", this.GenlockChains[index]);
                    this.AddToGroup(nameof(this.GenlockChains), $"{nameof(this.GenlockChains)}{index}");
                }
            }
            else
            {
                // With no chains, this field always yields the IsNotNull result.
                this.AddValidatedField(nameof(this.GenlockChains), () => this.CreateResultForRule(ValidationRule.IsNotNull));
            }
        }
    }
}
