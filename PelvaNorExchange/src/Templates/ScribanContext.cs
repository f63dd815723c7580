/*
 * Extends the evdaro Scriban context by registering this program's and Scriban's function classes
 * under script names, and it can open a window listing the context's functions and variables.
 * AddFunctions is an override, so the base class decides when it runs. ShowDocumentation hands
 * this same context to TemplateScriptObjectInfoWindow, which reads its function and variable
 * information from it.
 */
using System.Windows;
using evdaro.Scriban;
using evdaro.Scripting.Scriban.Functions;
using evdaro.Wpf.Extensions;
using Scriban.Functions;
using ArrayFunctions = evdaro.Scripting.Scriban.Functions.ArrayFunctions;
using DateTimeFunctions = Scriban.Functions.DateTimeFunctions;
using MathFunctions = evdaro.Scripting.Scriban.Functions.MathFunctions;
using StringFunctions = evdaro.Scripting.Scriban.Functions.StringFunctions;
using TimeSpanFunctions = evdaro.Scripting.Scriban.Functions.TimeSpanFunctions;
using HtmlFunctions = Scriban.Functions.HtmlFunctions;
using ObjectFunctions = Scriban.Functions.ObjectFunctions;
using RegexFunctions = Scriban.Functions.RegexFunctions;

namespace PelvaNorExchange.Templates {
    /// <summary>
    /// Scriban wrapper with additional script functions.
    /// </summary>
    public class ScribanContext : evdaro.Scriban.ScribanContext {
        /// <inheritdoc />
        public ScribanContext(object parent = null) : base(parent) {
        }

        /// <inheritdoc />
        protected override void AddFunctions() {
            // BaseFunctions is the only class here registered without a name.
            base.AddFunction(typeof(BaseFunctions));
            // Both gaz and dline expose the same class, as microtab and micrograph do below, so a
            // script can reach those functions under either name.
            base.AddFunction("gaz", typeof(AlgeGazDlineFunctions));
            base.AddFunction("dline", typeof(AlgeGazDlineFunctions));
            base.AddFunction("mled", typeof(FdsMledFunctions));
            base.AddFunction("hl980", typeof(Hl980Functions));
            base.AddFunction("microtab", typeof(MicrotabFunctions));
            base.AddFunction("micrograph", typeof(MicrotabFunctions));
            base.AddFunction("String", typeof(StringFunctions));
            base.AddFunction("TimeSpan", typeof(TimeSpanFunctions));
            // The full type name is needed because the DateTimeFunctions alias at the top points
            // at Scriban's class, which is registered separately as Date.
            base.AddFunction("DateTime", typeof(evdaro.Scripting.Scriban.Functions.DateTimeFunctions));
            base.AddFunction("Math", typeof(MathFunctions));
            base.AddFunction("Array", typeof(ArrayFunctions));
            base.AddFunction("Date", typeof(DateTimeFunctions));
            // Html, Object and regex come from Scriban's own function classes through the aliases
            // at the top, while String, TimeSpan, Math and Array come from the evdaro classes.
            base.AddFunction("Html", typeof(HtmlFunctions));
            base.AddFunction("Object", typeof(ObjectFunctions));
            base.AddFunction("regex", typeof(RegexFunctions));
        }

        /// <summary>
        /// The owner is the window that contains source, found by walking up the visual tree. When
        /// no window is found, Owner is null and the shift below is skipped.
        /// </summary>
        internal void ShowDocumentation(FrameworkElement source) {
            var sourceParent = source.FindVisualParent<Window>();
            var scriptObjectInfoWindow = new TemplateScriptObjectInfoWindow(this) {
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                Owner = sourceParent
            };
            scriptObjectInfoWindow.Show();
            // After Show, the window is centered on its owner. For owners other than a
            // ChromelessWindow, it is then moved to sit flush left of the owner; for example, an
            // owner at Left 500 and a window 300 wide give Left 200.
            if (scriptObjectInfoWindow.Owner != null && scriptObjectInfoWindow.Owner is not Syncfusion.Windows.Shared.ChromelessWindow) {
                scriptObjectInfoWindow.Left = scriptObjectInfoWindow.Owner.Left - (scriptObjectInfoWindow.Width);
            }

            // Activate brings the moved window to the front.
            scriptObjectInfoWindow.Activate();
        }
    }
}
