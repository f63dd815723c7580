/*
 * Hosts an editor for a bound ScribanRenderScript and shows the caret's row and column beside it.
 * Both text changes and changes in the line count call the script's OnScriptChanged, so the script
 * hears about edits. The Script dependency property holds the script, and every call through it is
 * null-conditional.
 */
using System.Windows;
using System.Windows.Controls;
using Syncfusion.Windows.Edit;
using evdaro.Scripting.Scriban;

namespace evdaro.Scripting.Wpf.Scriban;

/// <summary>
/// Interaction logic for ScribanRenderScriptEditUserControl.xaml
/// </summary>
public partial class ScribanRenderScriptEditUserControl : UserControl
{
    public ScribanRenderScriptEditUserControl()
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
            typeof(ScribanRenderScript), 
            typeof(ScribanRenderScriptEditUserControl),
            new PropertyMetadata(default(ScribanRenderScript), ScriptChanged));

    private void OnScriptPropertyChanged()
    {

    }

    /// <summary>
    /// PropertyMetadata needs a static callback, so this casts the owner and forwards to the
    /// instance method.
    /// </summary>
    private static void ScriptChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((ScribanRenderScriptEditUserControl) d).OnScriptPropertyChanged();
    }

    public ScribanRenderScript? Script
    {
        get
        {
            return
                (ScribanRenderScript?) GetValue(ScriptProperty);

        }
        set
        {
            SetValue(ScriptProperty, value);
        }

    }

    private void EditControl_OnTotalLinesChanged(object sender, RoutedEventArgs e)
    {
        // Edits raised before a script is bound (or with none bound) tell no script.
        Script?.OnScriptChanged();
    }

    private void EditControl_OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // Text edits tell the bound script the same way line-count changes do. With no script
        // bound, nothing is called.
        Script?.OnScriptChanged();
    }
}
