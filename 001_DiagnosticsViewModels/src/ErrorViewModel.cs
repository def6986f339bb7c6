using System;
using System.Diagnostics;
using System.ServiceModel;
using Diagnostics.Shared.ViewModel;

namespace Diagnostics.ViewModels
{
    /// <summary>
    /// Represents a view model that can display an exception.
    /// </summary>
    public sealed class ErrorViewModel : ViewModel
    {
        /// <summary>
        /// Gets the exception this <see cref="ErrorViewModel"/> represents.
        /// </summary>
        public Exception Exception { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorViewModel"/> class.
        /// </summary>
        /// <param name="ex">The exception this <see cref="ErrorViewModel"/> represents. 
        /// This cannot be null.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="ex"/> is null.</exception>
        public ErrorViewModel(Exception ex)
        {
            // The check runs before tracing, so a null never reaches ex.ToString().
            if (ex == null)
            {
                throw new ArgumentNullException("ex");
            }

            // The full exception, stack trace included, goes to the trace log, because the page
            // itself shows at most the message.
            Trace.WriteLine("Launching error page for exception:");
            Trace.WriteLine(ex.ToString());

            Exception = ex;
            // The description is built once, here. Exception has no setter, so the headings never
            // need rebuilding.
            BuildErrorDescription();
        }

        #region Backing Fields
        private string _errorHeading;
        private string _errorSubheading;
        private string _errorText;
        private bool _showErrorInfoButtons;
        #endregion

        /// <summary>
        /// A heading to explain to the end-user, in general terms, what error has occurred.
        /// </summary>
        public string ErrorHeading
        {
            get { return _errorHeading; }
            set { ChangeAndNotify(ref _errorHeading, value); }
        }

        /// <summary>
        /// A more specific subheading, which gives a more detailed stage that the error occurred in.
        /// </summary>
        public string ErrorSubheading
        {
            get { return _errorSubheading; }
            set { ChangeAndNotify(ref _errorSubheading, value); }
        }

        /// <summary>
        /// The text describing the error in specific terms.
        /// </summary>
        public string ErrorText
        {
            get { return _errorText; }
            set { ChangeAndNotify(ref _errorText, value); }
        }

        /// <summary>
        /// Whether to show the Show Log and View Raw Data buttons,
        /// which allow for further inspection into an error.
        /// </summary>
        public bool ShowErrorInfoButtons
        {
            get { return _showErrorInfoButtons; }
            set { ChangeAndNotify(ref _showErrorInfoButtons, value); }
        }

        /// <summary>
        /// The order of the branches matters. EndpointNotFoundException derives from
        /// CommunicationException, so it must be tested first or it would show as "Lost
        /// Connection".
        /// </summary>
        private void BuildErrorDescription()
        {
            if (Exception is EndpointNotFoundException)
            {
                ErrorHeading = "Failed to Connect";
                ErrorSubheading = "A problem occurred while trying to connect to the remote machine. No connection could be made.";
                ErrorText = "See the log for more information.";
                // Connection failures point the user to the log instead of showing raw details, so
                // the inspection buttons stay hidden.
                ShowErrorInfoButtons = false;
            }
            else if (Exception is CommunicationException || Exception is TimeoutException)
            {
                ErrorHeading = "Lost Connection";
                ErrorSubheading = "A problem occurred while communicating with the server, and so the connection has been lost.";
                ErrorText = "See the log for more information.";
                ShowErrorInfoButtons = false;
            }
            else
            {
                // Any other exception is treated as unrecoverable. Its own message is shown, and
                // the log and raw-data buttons are offered.
                ErrorHeading = "An Error Occurred";
                ErrorSubheading = "An error has occurred which could not be recovered from.";
                ErrorText = Exception.Message;
                ShowErrorInfoButtons = true;
            }
        }
    }
}
