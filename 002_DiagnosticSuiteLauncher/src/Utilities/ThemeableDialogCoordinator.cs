/*
 * Wraps another IDialogCoordinator so every dialog uses one given resource dictionary instead of
 * the library's default dialog resources. Each method forwards its arguments unchanged to the
 * wrapped coordinator, except that the settings first pass through ApplyTheme.
 * GetCurrentDialogAsync takes no settings and is forwarded as is. Because ApplyTheme changes the
 * settings object it receives, a caller's settings instance carries the theme after the call.
 */
using System.Threading.Tasks;
using System.Windows;
using MahApps.Metro.Controls.Dialogs;

namespace DiagnosticSuite.Launcher.Utilities
{
    public sealed class ThemeableDialogCoordinator : IDialogCoordinator
    {
        /// <summary>
        /// The dictionary set as CustomResourceDictionary on every settings object passed through.
        /// </summary>
        private readonly ResourceDictionary _themeDictionary;
        /// <summary>
        /// The coordinator that actually shows, hides and finds dialogs.
        /// </summary>
        private readonly IDialogCoordinator _baseCoordinator;

        public ThemeableDialogCoordinator(ResourceDictionary resourceDictionary, IDialogCoordinator baseCoordinator)
        {
            _themeDictionary = resourceDictionary;
            _baseCoordinator = baseCoordinator;
        }

        public Task<string> ShowInputAsync(object context, string title, string message, MetroDialogSettings settings = null)
        {
            return _baseCoordinator.ShowInputAsync(context, title, message, ApplyTheme(settings));
        }

        public string ShowModalInputExternal(object context, string title, string message, MetroDialogSettings settings = null)
        {
            return _baseCoordinator.ShowModalInputExternal(context, title, message, ApplyTheme(settings));
        }

        public Task<LoginDialogData> ShowLoginAsync(object context, string title, string message, LoginDialogSettings settings = null)
        {
            return _baseCoordinator.ShowLoginAsync(context, title, message, ApplyTheme(settings));
        }

        public LoginDialogData ShowModalLoginExternal(object context, string title, string message, LoginDialogSettings settings = null)
        {
            return _baseCoordinator.ShowModalLoginExternal(context, title, message, ApplyTheme(settings));
        }

        public Task<MessageDialogResult> ShowMessageAsync(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            return _baseCoordinator.ShowMessageAsync(context, title, message, style, ApplyTheme(settings));
        }

        public MessageDialogResult ShowModalMessageExternal(object context, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            return _baseCoordinator.ShowModalMessageExternal(context, title, message, style, ApplyTheme(settings));
        }

        public Task<ProgressDialogController> ShowProgressAsync(object context, string title, string message, bool isCancelable = false, MetroDialogSettings settings = null)
        {
            return _baseCoordinator.ShowProgressAsync(context, title, message, isCancelable, ApplyTheme(settings));
        }

        public Task ShowMetroDialogAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings = null)
        {
            return _baseCoordinator.ShowMetroDialogAsync(context, dialog, ApplyTheme(settings));
        }

        public Task HideMetroDialogAsync(object context, BaseMetroDialog dialog, MetroDialogSettings settings = null)
        {
            return _baseCoordinator.HideMetroDialogAsync(context, dialog, ApplyTheme(settings));
        }

        /// <summary>
        /// There are no settings here, so no theme is applied.
        /// </summary>
        public Task<TDialog> GetCurrentDialogAsync<TDialog>(object context) where TDialog : BaseMetroDialog
        {
            return _baseCoordinator.GetCurrentDialogAsync<TDialog>(context);
        }

        /// <summary>
        /// With null settings, a new object is built with "OK" and "CANCEL" as button texts.
        /// Otherwise the caller's object is changed in place and returned, not a copy.
        /// </summary>
        private MetroDialogSettings ApplyTheme(MetroDialogSettings settings)
        {
            if (settings == null)
            {
                settings = new MetroDialogSettings
                {
                    AffirmativeButtonText = "OK",
                    NegativeButtonText = "CANCEL",
                    SuppressDefaultResources = true
                };
            }

            // This is set even on settings the caller passed with it false, so the default
            // resources never mix with the custom dictionary.
            settings.SuppressDefaultResources = true;
            settings.CustomResourceDictionary = _themeDictionary;

            return settings;
        }

        /// <summary>
        /// Login calls need this overload because the wrapped login methods take
        /// LoginDialogSettings. A null here becomes a default LoginDialogSettings with no button
        /// texts set.
        /// </summary>
        private LoginDialogSettings ApplyTheme(LoginDialogSettings settings)
        {
            if (settings == null)
            {
                settings = new LoginDialogSettings();
            }

            settings.SuppressDefaultResources = true;
            settings.CustomResourceDictionary = _themeDictionary;

            return settings;
        }
    }
}
