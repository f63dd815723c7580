using Syncfusion.Windows.Edit;
using System.Windows;

namespace PelvaNorExchange.Templates {
    /// <summary>
    /// A class that represents the Script language in the syntax editor.
    /// </summary>
    public class SyntaxEditorScriptingLanguage : MarkupLanguageBase {
        /// <summary>
        /// Uses the IdeLargeFont application resource; if it is missing or not a Brush,
        /// TextForeground becomes null.
        /// </summary>
        public SyntaxEditorScriptingLanguage(EditControl control) : base(control) {
            this.Name = "Scriban script";
            this.FileExtension = "scribantemplate";

            this.ApplyColoring = true;
            this.SupportsIntellisense = true;
            this.SupportsOutlining = false;
            this.TextForeground = Application.Current.Resources["IdeLargeFont"] as System.Windows.Media.Brush;
        }
    }
}
