using System.Threading.Tasks;

namespace Diagnostics.Shared.Services
{
    /// <summary>
    /// The prompts that the viewer shows; each answers true for yes.
    /// </summary>
    public interface IDialogService
    {
        Task<bool> PromptToDeleteSnapshot();

        Task<bool> PromptToCreateSnapshot();
    }
}
