/*
 * Code-behind for a keypad that edits the PasswordBox set on its PasswordBox property. One command
 * handler appends the command's string parameter to the password, and the other removes the last
 * character. Both do nothing while no box is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Modules.PortosLogin.Controls;

public partial class NumericPasswordKeyboard
{
    public NumericPasswordKeyboard()
    {
        InitializeComponent();

        // Makes this control the binding source for its own markup.
        DataContext = this;
    }

    public static readonly DependencyProperty PasswordBoxProperty =
        DependencyProperty.RegisterAttached(nameof(PasswordBox), typeof(PasswordBox),
            typeof(NumericPasswordKeyboard), new PropertyMetadata(null));

    public PasswordBox PasswordBox
    {
        get => (PasswordBox)GetValue(PasswordBoxProperty);
        set => SetValue(PasswordBoxProperty, value);
    }

    protected void OnKeyDown(object sender, ExecutedRoutedEventArgs e)
    {
        if (PasswordBox is not null && e.Parameter is string parameter)
        {
            PasswordBox.Password += parameter;
        }
    }

    protected void OnKeyErase(object sender, ExecutedRoutedEventArgs e)
    {
        string? password = PasswordBox?.Password;

        if (string.IsNullOrEmpty(password))
        {
            return;
        }

        if (PasswordBox is not null)
        {
            // Drops the last character, so "1234" becomes "123". A null or empty password returned
            // earlier.
            PasswordBox.Password = password.Remove(startIndex: password.Length - 1);
        }
    }
}
