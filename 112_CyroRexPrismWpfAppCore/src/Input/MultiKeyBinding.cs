/*
 * A key binding whose gesture runs one of two bindable commands, picked when the key is pressed by
 * the UseSecondaryCommand flag. The constructor fixes the inherited Command to an internal
 * handler. PrimaryCommand, SecondaryCommand and their parameters are dependency properties, so
 * they can be data-bound, and they decide what actually runs.
 */
using System.Windows;
using System.Windows.Input;

using Prism.Commands;

namespace CyroRex.PrismWpfApp.Core.Input;

public class MultiKeyBinding : KeyBinding
{
    /// <summary>
    /// Defaults to false, so the primary command and its parameter are used until the flag is set.
    /// </summary>
    public static readonly DependencyProperty UseSecondaryCommandProperty =
      DependencyProperty.Register("UseSecondaryCommand", typeof(bool), typeof(MultiKeyBinding),
        new PropertyMetadata(false));

    public bool UseSecondaryCommand
    {
        get { return (bool)GetValue(UseSecondaryCommandProperty); }
        set { SetValue(UseSecondaryCommandProperty, value); }
    }

    public static readonly DependencyProperty PrimaryCommandProperty =
   DependencyProperty.Register("PrimaryCommand", typeof(ICommand), typeof(MultiKeyBinding), new PropertyMetadata(null));

    public ICommand PrimaryCommand
    {
        get { return (ICommand)GetValue(PrimaryCommandProperty); }
        set { SetValue(PrimaryCommandProperty, value); }
    }

    public static readonly DependencyProperty PrimaryCommandParameterProperty =
       DependencyProperty.Register("PrimaryCommandParameter", typeof(object), typeof(MultiKeyBinding), new PropertyMetadata(null));

    public object? PrimaryCommandParameter
    {
        get { return GetValue(PrimaryCommandParameterProperty); }
        set { SetValue(PrimaryCommandParameterProperty, value); }
    }

    public static readonly DependencyProperty SecondaryCommandProperty =
     DependencyProperty.Register("SecondaryCommand", typeof(ICommand), typeof(MultiKeyBinding), new PropertyMetadata(null));

    public ICommand SecondaryCommand
    {
        get { return (ICommand)GetValue(SecondaryCommandProperty); }
        set { SetValue(SecondaryCommandProperty, value); }
    }

    public static readonly DependencyProperty SecondaryCommandParameterProperty =
       DependencyProperty.Register("SecondaryCommandParameter", typeof(object), typeof(MultiKeyBinding), new PropertyMetadata(null));

    public object? SecondaryCommandParameter
    {
        get { return GetValue(SecondaryCommandParameterProperty); }
        set { SetValue(SecondaryCommandParameterProperty, value); }
    }

    public MultiKeyBinding()
        : base()
    {
        // Command is replaced by the routing handler, and the parameter that handler receives is
        // ignored; only the Primary/Secondary parameters reach the chosen command.
        Command = new DelegateCommand<object>(OnExecuteCommand);
    }

    private void OnExecuteCommand(object? parameter)
    {
        // Command and parameter follow the same flag, e.g. with the flag true, SecondaryCommand
        // gets SecondaryCommandParameter.
        var command = UseSecondaryCommand ? SecondaryCommand : PrimaryCommand;
        var cmdParam = UseSecondaryCommand ? SecondaryCommandParameter : PrimaryCommandParameter;
        // The routing handler itself can always execute, so the chosen command's own CanExecute is
        // checked here and may decline.
        if (command.CanExecute(cmdParam))
        {
            command.Execute(cmdParam);
        }
    }
}
