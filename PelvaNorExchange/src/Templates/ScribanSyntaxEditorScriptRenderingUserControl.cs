/*
 * User control that carries a ScribanTemplate as a dependency property, so XAML can bind it. Next
 * to it are two plain properties, RenderErrors and HasRenderErrors, which report changes through
 * the control's own PropertyChanged event. The two error properties are set independently:
 * assigning RenderErrors does not change HasRenderErrors, so whoever sets one must also set the
 * other to keep them consistent.
 */
using evdaro.Scriban;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace PelvaNorExchange.Templates {
    /// <summary>
    /// Interaction logic for ScribanSyntaxEditorScriptRenderingUserControl.xaml
    /// </summary>
    public partial class ScribanSyntaxEditorScriptRenderingUserControl : System.Windows.Controls.UserControl, INotifyPropertyChanged {
        public ScribanSyntaxEditorScriptRenderingUserControl() {
            InitializeComponent();
        }

        /// <summary>
        /// Reads and writes go through the dependency property store, so bindings and styles can
        /// supply the value.
        /// </summary>
        public ScribanTemplate ScribanTemplate {
            get => (ScribanTemplate)GetValue(ScribanTemplateProperty);
            set => SetValue(ScribanTemplateProperty, value);
        }

        public static readonly DependencyProperty ScribanTemplateProperty =
            DependencyProperty.Register("ScribanTemplate", typeof(ScribanTemplate), typeof(ScribanSyntaxEditorScriptRenderingUserControl), new PropertyMetadata(null, SyntaxDescriptorChanged));

        private static void SyntaxDescriptorChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs propertyChangedEventArgs) {
            var syntaxDescriptor = propertyChangedEventArgs.NewValue;
        }

        private bool _hasRenderErrors;
        private string _renderErrors;

        /// <summary>
        /// This setter raises PropertyChanged on every assignment, even when the value is
        /// unchanged, and so does HasRenderErrors.
        /// </summary>
        public string RenderErrors {
            get => _renderErrors;
            set {
                _renderErrors = value;
                OnPropertyChanged(nameof(RenderErrors));
            }
        }

        public bool HasRenderErrors {
            get => _hasRenderErrors;
            set {
                _hasRenderErrors = value;
                OnPropertyChanged(nameof(HasRenderErrors));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling member's name when none is passed; the setters
        /// above pass nameof explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void Control_Initialized(object sender, EventArgs e) {
        }

        private void Control_Loaded(object sender, RoutedEventArgs e) {
        }
    }
}
