/*
 * Border-based editor for a ScribanScript, built on the Syncfusion EditControl defined in its
 * XAML. When that editor loads, it gets the Scriban markup language and the current IsMultiLine
 * value; later IsMultiLine changes are pushed to it by the property callback. Clicking the
 * fullscreen element opens ScribanEditTemplateWindow modally on the same script object. Clicking
 * the book element opens the documentation window of the script's scripting context.
 */
using System;
using System.Windows;
using System.Windows.Input;
using evdaro.Wpf.Controls;
using Syncfusion.Windows.Edit;

namespace PelvaNorExchange.Templates {
    /// <summary>
    /// Interaction logic for ScribanSyntaxEditorUserControl.xaml
    /// </summary>
    public partial class ScribanSyntaxEditorUserControl : System.Windows.Controls.Border {
        public ScribanSyntaxEditorUserControl() {
            InitializeComponent();
        }

        public static readonly DependencyProperty ScribanScriptProperty =
            DependencyProperty.Register("ScribanScript", typeof(ScribanScript), typeof(ScribanSyntaxEditorUserControl), new PropertyMetadata(null, ScriptChanged));

        public ScribanScript ScribanScript {
            get => (ScribanScript)GetValue(ScribanScriptProperty);
            set => SetValue(ScribanScriptProperty, value);
        }

        private static void ScriptChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs propertyChangedEventArgs) {
        }

        /// <summary>
        /// Defaults to false, and the callback only fires on a change, so the editor's Loaded
        /// handler also copies the current value to the editor.
        /// </summary>
        public static readonly DependencyProperty IsMultiLineProperty =
            DependencyProperty.Register("IsMultiLine", typeof(bool), typeof(ScribanSyntaxEditorUserControl), new PropertyMetadata(false, IsMultiLineChanged));

        public bool IsMultiLine {
            get => (bool)GetValue(IsMultiLineProperty);
            set => SetValue(IsMultiLineProperty, value);
        }

        private static void IsMultiLineChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs propertyChangedEventArgs) {
            var ctrl = dependencyObject as ScribanSyntaxEditorUserControl;
            ctrl.EditControl.IsMultiLine = (bool)propertyChangedEventArgs.NewValue;
        }

        public static readonly DependencyProperty ShowFullscreenProperty =
            DependencyProperty.Register("ShowFullscreen", typeof(bool), typeof(ScribanSyntaxEditorUserControl), new PropertyMetadata(true, ShowFullscreenChanged));

        public bool ShowFullscreen {
            get => (bool)GetValue(ShowFullscreenProperty);
            set => SetValue(ShowFullscreenProperty, value);
        }

        private static void ShowFullscreenChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs propertyChangedEventArgs) {
        }

        private void Control_Initialized(object sender, EventArgs e) {
        }

        private void Control_Loaded(object sender, RoutedEventArgs e) {
        }

        private void LayoutRoot_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) {
        }

        /// <summary>
        /// A new markup language is built for each editor instance, because
        /// SyntaxEditorScriptingLanguage takes the EditControl in its constructor. It enables
        /// coloring and intellisense and turns outlining off.
        /// </summary>
        private void SyntaxEditorScriptEditControl_Loaded(object sender, RoutedEventArgs e) {
            ((EditControl)sender).SetMarkupLanguage(new SyntaxEditorScriptingLanguage((EditControl)sender));
            ((EditControl)sender).IsMultiLine = this.IsMultiLine;
        }

        /// <summary>
        /// ShowDialog blocks until the window closes. Because that window's DataContext is this
        /// same ScribanScript, edits made there are already on the object, and the dialog result is
        /// not read.
        /// </summary>
        private void ShowFullscreenElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            var window = new ScribanEditTemplateWindow(ScribanScript);
            window.ShowDialog();
        }

        /// <summary>
        /// Needs a script whose ScriptingContainer was stored by CompileScript. The context then
        /// opens its non-modal list of functions and variables next to this control's window.
        /// </summary>
        private void BookElement_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            ScribanScript.ScriptingContainer.ScribanContext.ShowDocumentation(this);
        }
    }
}
