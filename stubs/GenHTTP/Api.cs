// Stand-in for the GenHTTP web server library: the API types evdaro's Webserver uses.
using GenHTTP.Api.Content;
using Microsoft.AspNetCore.Http;

namespace GenHTTP.Api.Protocol
{
	public enum RequestMethod
	{
		GET,
		POST
	}

	/// <summary>
	/// A request as a resource method receives it; Content holds the whole body.
	/// </summary>
	public interface IRequest
	{
		Stream Content { get; }
	}

	internal sealed class Request : IRequest
	{
		public Request(Stream content)
		{
			this.Content = content;
		}

		public Stream Content { get; }
	}
}

namespace GenHTTP.Api.Content
{
	/// <summary>
	/// Something that answers requests below the path it is added at (a layout, a service).
	/// </summary>
	public interface IHandlerBuilder
	{
	}

	internal interface IHandler
	{
		/// <summary>
		/// Answers the request for the path segments left below this handler; false if none fits.
		/// </summary>
		Task<bool> HandleAsync(HttpContext context, ArraySegment<string> path);
	}
}

namespace GenHTTP.Api.Infrastructure
{
	public interface IServerHost
	{
		IServerHost Handler(IHandlerBuilder handler);

		/// <summary>
		/// The port to listen on, on every interface.
		/// </summary>
		IServerHost Port(ushort port);

		/// <summary>
		/// Starts listening and returns; the requests are served in the background.
		/// </summary>
		IServerHost Start();

		IServerHost Stop();
	}
}
