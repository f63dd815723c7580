// Stand-in for the GenHTTP web server library: the server host, handing the HTTP work to Kestrel.
using GenHTTP.Api.Content;
using GenHTTP.Api.Infrastructure;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;

namespace GenHTTP.Engine
{
	public static class Host
	{
		public static IServerHost Create()
		{
			return new ServerHost();
		}
	}

	internal sealed class ServerHost : IServerHost
	{
		private IHandler _handler;
		private ushort _port = 8080;
		private WebApplication _application;

		public IServerHost Handler(IHandlerBuilder handler)
		{
			// The builder is cast, not built, so it must itself be the IHandler; GenHTTP builds
			// the handler from the builder instead.
			_handler = (IHandler)handler;
			return this;
		}

		public IServerHost Port(ushort port)
		{
			_port = port;
			return this;
		}

		public IServerHost Start()
		{
			var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions());
			builder.WebHost.UseKestrelCore().ConfigureKestrel(options => options.ListenAnyIP(_port));

			_application = builder.Build();
			_application.Run(async context =>
			{
				var path = context.Request.Path.Value.Split('/', StringSplitOptions.RemoveEmptyEntries);
				if (!await _handler.HandleAsync(context, path))
				{
					context.Response.StatusCode = 404;
				}
			});
			_application.StartAsync().GetAwaiter().GetResult();
			return this;
		}

		public IServerHost Stop()
		{
			_application?.StopAsync().GetAwaiter().GetResult();
			_application?.DisposeAsync().AsTask().GetAwaiter().GetResult();
			_application = null;
			return this;
		}
	}
}
