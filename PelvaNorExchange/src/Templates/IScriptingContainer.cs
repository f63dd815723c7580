namespace PelvaNorExchange.Templates {
    /// <summary>
    /// An object whose Scriban scripts are compiled and rendered in its own context: display
    /// boards and bulk-sending templates. UpdateScriptingContext puts its current values (and the
    /// global variables, lists and HTTP requests) into ScribanContext before a script is compiled.
    /// </summary>
    public interface IScriptingContainer {
        ScribanContext ScribanContext { get; }

        void UpdateScriptingContext();
    }
}
