using global::Scriban;

namespace evdaro.Scriban;

/// <summary>
/// A parsed template, rendered with its context's current values.
/// </summary>
public class ScribanTemplate
{
	private readonly Template _template;

	public ScribanContext ScribanContext { get; }

	public bool HasErrors => this._template.HasErrors;

	internal ScribanTemplate(ScribanContext scribanContext, Template template)
	{
		this.ScribanContext = scribanContext;
		this._template = template;
	}

	/// <summary>
	/// A template with errors, or one that fails while rendering, throws.
	/// </summary>
	public string Render()
	{
		lock (this.ScribanContext.RenderLock)
			return this._template.Render(this.ScribanContext.TemplateContext);
	}
}
