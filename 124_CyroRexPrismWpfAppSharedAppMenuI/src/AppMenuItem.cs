/*
 * Abstract base for app menu entries. Subclasses supply Command and Title, and set the other
 * display properties through protected setters, each routed through SetProperty; badge and
 * visibility changes also hand their own events to SetProperty.
 */
using CyroRex.PrismWpfApp.Abstractions.Services.AppMenu;
using CyroRex.PrismWpfApp.Core.Mvvm;
using System;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Shared.AppMenuItems
{
    public abstract class AppMenuItem : BindableBaseEx, IAppMenuItem
    {
        /// <summary>
        /// Items start visible, so a subclass must set IsVisible to false to hide one.
        /// </summary>
        private bool isVisible = true;

        /// <summary>
        /// Stays null until a subclass assigns a number.
        /// </summary>
        private uint? badgeNumber;
        public event EventHandler? BadgeNumberChanged;

        public event EventHandler<bool>? IsVisibleChanged;

        public abstract ICommand Command { get; }

        private string? tooltip;
        public string? Tooltip
        {
            get => tooltip;
            protected set => SetProperty(ref tooltip, value);
        }

        private string? packIconKind;
        public string? PackIconKind
        {
            get => packIconKind;
            protected set => SetProperty(ref packIconKind, value);
        }

        public uint? BadgeNumber
        {
            get => badgeNumber;
            protected set => SetProperty(ref badgeNumber, value, BadgeNumberChanged);
        }

        public abstract string Title { get; }

        /// <summary>
        /// Defaults to zero until a subclass sets it.
        /// </summary>
        private int sortHint = 0;
        public int SortHint
        {
            get => sortHint;
            protected set => SetProperty(ref sortHint, value);
        }

        public bool IsVisible
        {
            get => isVisible;
            protected set => SetProperty(ref isVisible, value, IsVisibleChanged);
        }

        /// <summary>
        /// The constructor never sets this, so it stays null until a subclass assigns it.
        /// </summary>
        private Uri uri;
        /// <summary>
        /// Virtual, so a subclass may compute the Uri instead of storing it.
        /// </summary>
        public virtual Uri Uri
        {
            get => uri;
            protected set => SetProperty(ref uri, value);
        }

        protected AppMenuItem()
        {
        }
    }
}
