namespace WellaLio.Core.Services
{
    /// <summary>
    /// The token the queue processor works on changed, raised by its CurrentItemChanged event.
    /// Either item is null when the processor starts from, or goes back to, no current item.
    /// </summary>
    public sealed class QueueProcessCurrentItemChange
    {
        private readonly IRegisterToken _newItem;
        private readonly IRegisterToken _oldItem;

        public QueueProcessCurrentItemChange(IRegisterToken newItem, IRegisterToken oldItem)
        {
            _newItem = newItem;
            _oldItem = oldItem;
        }

        public IRegisterToken NewItem => _newItem;

        public IRegisterToken OldItem => _oldItem;
    }
}
