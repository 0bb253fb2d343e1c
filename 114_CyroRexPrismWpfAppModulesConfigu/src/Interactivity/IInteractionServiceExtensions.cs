/*
 * Adds a helper that asks the user, through the interaction service, whether to save changes made
 * to the application settings. It offers Yes, No and Cancel buttons with custom captions and
 * returns the button the user chose.
 */
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System.Threading.Tasks;

using static CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions.ConfirmationButtons;

namespace CyroRex.PrismWpfApp.Modules.Configuration.Interactivity
{
    internal static class IInteractionServiceExtensions
    {
        public static Task<ConfirmationButtons> RaiseSaveChangesPromptAsync(this IInteractionService self)
        {
            var options = new ConfirmationOptions(
                "Neuložené zmeny",
                "Prajete si uložiť vykonané zmeny v nastaveniach aplikácie?",
                YesNoCancel,
                "Áno, Uložiť",
                "Zahodiť zmeny",
                null);

            return self.RaiseConfirmationAsync(options);
        }
    }
}
