/*
 * Freezable that carries one bindable Data value; because it is a Freezable, it can sit in
 * resources and take part in bindings, letting elements outside the visual tree reach that value.
 */
using System.Windows;

namespace CyroRex.PrismWpfApp.Core.Mvvm
{
    public sealed class BindingProxy : Freezable
    {
        #region overrides

        protected override Freezable CreateInstanceCore()
        {
            return new BindingProxy();
        }

        #endregion


        public object Data 
        {
            get { return GetValue(DataProperty); }
            set { SetValue(DataProperty, value); }
        }
        public static readonly DependencyProperty DataProperty =
             DependencyProperty.Register("Data", typeof(object), typeof(BindingProxy), new UIPropertyMetadata(null));
    }
}
