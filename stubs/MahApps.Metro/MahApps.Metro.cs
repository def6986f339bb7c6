// Stand-in for MahApps.Metro (the Metro-style WPF window and dialogs), which the package registry
// does not serve: only the members the launcher uses. A MetroWindow is a plain Window, and the
// dialog coordinator shows messages as message boxes owned by the view model's window.
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }
}

namespace MahApps.Metro.Controls.Dialogs
{
    public interface IDialogCoordinator
    {
        Task<string> ShowInputAsync(object context, string title, string message, MetroDialogSettings settings = null);

        string ShowModalInputExternal(object context, string title, string message, MetroDialogSettings settings = null);

        Task<LoginDialogData> ShowLoginAsync(object context, string title, string message, LoginDialogSettings settings = null);

        LoginDialogData ShowModalLoginExternal(object context, string title, string message, LoginDialogSettings settings = null);

        Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null);

        MessageDialogResult ShowModalMessageExternal(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null);

        Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message, bool isCancelable = false, MetroDialogSettings settings = null);

        Task ShowMetroDialogAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings = null);

        Task HideMetroDialogAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings = null);

        Task<TDialog> GetCurrentDialogAsync<TDialog>(object context) where TDialog : BaseMetroDialog;
    }

    /// <summary>
    /// Shows a message in the window whose DataContext is the given view model; the other
    /// dialogs are not part of the stand-in.
    /// </summary>
    public class DialogCoordinator : IDialogCoordinator
    {
        public static readonly IDialogCoordinator Instance = new DialogCoordinator();

        public Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            // Unlike MahApps, which shows the dialog inside the window and completes the task when
            // a button is pressed, this stub blocks on a message box and then returns an already
            // completed task.
            return Task.FromResult(ShowModalMessageExternal(context, title, message, style, settings));
        }

        public MessageDialogResult ShowModalMessageExternal(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            var window = Application.Current.Windows.OfType<Window>().FirstOrDefault(candidate => candidate.DataContext == context);
            // The style and settings are ignored here. Only an OK button is shown and the result
            // is always Affirmative, so button texts from MetroDialogSettings never appear,
            // whereas MahApps honours them.
            MessageBox.Show(window, message, title, MessageBoxButton.OK);
            return MessageDialogResult.Affirmative;
        }

        /// <summary>
        /// Unlike MahApps, which shows these dialogs, every remaining member of this stub throws
        /// NotSupportedException.
        /// </summary>
        public Task<string> ShowInputAsync(object context, string title, string message, MetroDialogSettings settings = null) => throw new NotSupportedException();

        public string ShowModalInputExternal(object context, string title, string message, MetroDialogSettings settings = null) => throw new NotSupportedException();

        public Task<LoginDialogData> ShowLoginAsync(object context, string title, string message, LoginDialogSettings settings = null) => throw new NotSupportedException();

        public LoginDialogData ShowModalLoginExternal(object context, string title, string message, LoginDialogSettings settings = null) => throw new NotSupportedException();

        public Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message, bool isCancelable = false, MetroDialogSettings settings = null) => throw new NotSupportedException();

        public Task ShowMetroDialogAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings = null) => throw new NotSupportedException();

        public Task HideMetroDialogAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings = null) => throw new NotSupportedException();

        public Task<TDialog> GetCurrentDialogAsync<TDialog>(object context) where TDialog : BaseMetroDialog => throw new NotSupportedException();
    }

    public class MetroDialogSettings
    {
        public string AffirmativeButtonText { get; set; }

        public string NegativeButtonText { get; set; }

        public bool SuppressDefaultResources { get; set; }

        public ResourceDictionary CustomResourceDictionary { get; set; }
    }

    public class LoginDialogSettings : MetroDialogSettings
    {
    }

    public class LoginDialogData
    {
    }

    public class ProgressDialogController
    {
    }

    public class BaseMetroDialog
    {
    }

    public enum MessageDialogStyle
    {
        Affirmative,
    }

    public enum MessageDialogResult
    {
        Affirmative,
    }
}
