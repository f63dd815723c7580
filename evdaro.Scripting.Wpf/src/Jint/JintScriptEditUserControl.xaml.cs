/*
 * Hosts a script editor for a bound JintScript, shows the caret's row and column beside it, and
 * lets buttons and keys start or stop the script. The Script dependency property holds the script.
 * All run and stop actions read it through null-conditional calls, so with no script bound they do
 * nothing.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using evdaro.Scripting.Jint;
using Syncfusion.Windows.Edit;

namespace evdaro.Scripting.Wpf.Jint;

/// <summary>
/// Interaction logic for JintScriptEditUserControl.xaml
/// </summary>
public partial class JintScriptEditUserControl : UserControl
{
    public JintScriptEditUserControl()
    {
        InitializeComponent();
    }

    private void EditControl_OnEditorCaretPositionChanged(object? sender, CaretPositionEventArgs e)
    {
        ShowCursorPosition(e.LineNumber, e.CursorIndex);
    }

    private void ShowCursorPosition(int row, int column)
    {
        RowTextBlock.Text    = row.ToString();
        // The caret index is zero-based but the column is shown one-based, so index 0 appears as
        // column 1.
        ColumnTextBlock.Text = (column + 1).ToString();
    }

    private void EditControl_OnLoaded(object sender, RoutedEventArgs e)
    {
        // Sets the display to row 1, column 1 before any caret event has arrived.
        ShowCursorPosition(1, 0);
    }

    private void EditControl_OnUnloaded(object sender, RoutedEventArgs e)
    {
    }

    public static readonly DependencyProperty ScriptProperty =
        DependencyProperty.Register(
            "Script",
            typeof(JintScript),
            typeof(JintScriptEditUserControl),
            new PropertyMetadata(default(JintScript), ScriptChanged));

    private void OnScriptPropertyChanged()
    {

    }

    /// <summary>
    /// PropertyMetadata needs a static callback, so this casts the owner and forwards to the
    /// instance method.
    /// </summary>
    private static void ScriptChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((JintScriptEditUserControl) d).OnScriptPropertyChanged();
    }

    public JintScript? Script
    {
        get
        {
            return (JintScript?) GetValue(ScriptProperty);

        }
        set
        {
            SetValue(ScriptProperty, value);
        }

    }

    private void RunButton_OnClick(object sender, RoutedEventArgs e)
    {
        Script?.StartScript();
    }

    private void StopButton_OnClick(object sender, RoutedEventArgs e)
    {
        Script?.StopScript(true);
    }

    private void EditControl_OnKeyDown(object sender, KeyEventArgs e)
    {
        // Ctrl+Enter toggles the script: it stops an active one and otherwise starts it. Only the
        // left Ctrl key is checked.
        if (e.Key == Key.Enter && Keyboard.IsKeyDown(Key.LeftCtrl))
        {
            // Marked handled so that later handlers of this key event skip it.
            e.Handled = true;
            if (Script?.IsActive == true)
            {
                Script?.StopScript(true);
            }
            else
            {
                Script?.StartScript();
            }
            return;
        }

        // F5 only starts the script; unlike Ctrl+Enter it never stops a running one.
        if (e.Key == Key.F5)
        {
            e.Handled = true;
            Script?.StartScript();            
        }
    }
}
