/*
 * Each prompt shows a modal message box, owned by the main window, synchronously on the calling
 * thread, which must therefore be the UI thread. The returned task is already complete and true
 * only for Yes.
 */
using System.Threading.Tasks;
using System.Windows;
using Diagnostics.Shared.Services;

namespace Diagnostics.Services
{
    /// <summary>
    /// The viewer's prompts, each a yes-or-no message box.
    /// </summary>
    public sealed class DialogService : IDialogService
    {
        public Task<bool> PromptToDeleteSnapshot() => Ask("Delete the selected snapshot?");

        public Task<bool> PromptToCreateSnapshot() => Ask("Store a snapshot of the current diagnostics?");

        private static Task<bool> Ask(string question)
        {
            var answer = MessageBox.Show(Application.Current.MainWindow, question, "Snapshots", MessageBoxButton.YesNo, MessageBoxImage.Question);
            return Task.FromResult(answer == MessageBoxResult.Yes);
        }
    }
}
