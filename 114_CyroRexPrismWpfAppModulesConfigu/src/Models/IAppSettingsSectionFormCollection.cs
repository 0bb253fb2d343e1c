/*
 * Describes an ordered list of settings section forms that tracks dirty state, reports whether any
 * editable form is invalid or any form is disabled, and saves either all forms or only the
 * editable ones.
 */
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Abstractions.Models;
using System.Collections.Generic;

namespace CyroRex.PrismWpfApp.Modules.Configuration.Models
{
    internal interface IAppSettingsSectionFormCollection : IDirtyAware
    {
        IReadOnlyList<IAppSettingsSectionForm> Items { get; }

        bool HasInvalidEditableItem { get; }

        bool HasDisabledItems { get; }

        void SaveAll();

        void SaveEditableForms();
    }
}
