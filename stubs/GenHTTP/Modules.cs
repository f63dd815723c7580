// Stand-in for the GenHTTP web server library: layouts and web services.
using System.Reflection;
using System.Text.Json;
using GenHTTP.Api.Content;
using GenHTTP.Api.Protocol;
using GenHTTP.Modules.Layouting.Provider;
using Microsoft.AspNetCore.Http;

namespace GenHTTP.Modules.Layouting
{
	public static class Layout
	{
		public static LayoutBuilder Create()
		{
			return new LayoutBuilder();
		}
	}
}

namespace GenHTTP.Modules.Layouting.Provider
{
	/// <summary>
	/// Hands a request to the handler added at its first path segment.
	/// </summary>
	public sealed class LayoutBuilder : IHandlerBuilder, IHandler
	{
		private readonly Dictionary<string, IHandler> _routes = new Dictionary<string, IHandler>(StringComparer.OrdinalIgnoreCase);

		public LayoutBuilder Add(string segment, IHandlerBuilder handler)
		{
			_routes[segment] = (IHandler)handler;
			return this;
		}

		Task<bool> IHandler.HandleAsync(HttpContext context, ArraySegment<string> path)
		{
			if (path.Count > 0 && _routes.TryGetValue(path[0], out var handler))
			{
				return handler.HandleAsync(context, path[1..]);
			}
			return Task.FromResult(false);
		}
	}
}

namespace GenHTTP.Modules.Webservices
{
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class ResourceMethodAttribute : Attribute
	{
		public ResourceMethodAttribute(RequestMethod method, string path)
		{
			this.Method = method;
			this.Path = path;
		}

		public RequestMethod Method { get; }

		public string Path { get; }
	}

	public static class Extensions
	{
		/// <summary>
		/// Serves the [ResourceMethod] methods of one T below the segment.
		/// </summary>
		public static LayoutBuilder AddService<T>(this LayoutBuilder layout, string segment) where T : new()
		{
			return layout.Add(segment, new ServiceResource<T>());
		}
	}

	/// <summary>
	/// Calls the method whose HTTP method and path fit: an IRequest parameter gets the request,
	/// any other parameter the body read as JSON (400 if it can't be). A string result is sent as
	/// text, a void method answers 204, an exception 500.
	/// </summary>
	internal sealed class ServiceResource<T> : IHandlerBuilder, IHandler where T : new()
	{
		private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions(JsonSerializerDefaults.Web);

		private readonly T _instance = new T();

		public async Task<bool> HandleAsync(HttpContext context, ArraySegment<string> path)
		{
			var route = string.Join("/", path.AsEnumerable());
			var method = typeof(T).GetMethods().FirstOrDefault(m =>
				m.GetCustomAttribute<ResourceMethodAttribute>() is { } resource
				&& resource.Method.ToString() == context.Request.Method
				&& string.Equals(resource.Path.Trim('/'), route, StringComparison.OrdinalIgnoreCase));
			if (method == null)
			{
				return false;
			}

			var body = new MemoryStream();
			await context.Request.Body.CopyToAsync(body);
			body.Position = 0;

			object[] arguments;
			try
			{
				arguments = method.GetParameters()
					.Select(p => p.ParameterType == typeof(IRequest) ? new Request(body) : JsonSerializer.Deserialize(body, p.ParameterType, JsonOptions))
					.ToArray();
			}
			catch (JsonException)
			{
				context.Response.StatusCode = StatusCodes.Status400BadRequest;
				return true;
			}

			object result;
			try
			{
				result = method.Invoke(_instance, arguments);
			}
			catch (TargetInvocationException)
			{
				context.Response.StatusCode = StatusCodes.Status500InternalServerError;
				return true;
			}

			if (result is string text)
			{
				context.Response.ContentType = "text/plain; charset=utf-8";
				await context.Response.WriteAsync(text);
			}
			else
			{
				context.Response.StatusCode = StatusCodes.Status204NoContent;
			}
			return true;
		}
	}
}
