// Stand-in for the debug comment service that CommentSettings talks to (its server can't be had): a small HTTP server
// on 127.0.0.1 that keeps, in memory, the comments POSTed to /api/Comments and serves a project's comments back on
// GET /api/Comments/<project> as a JSON array. Start: dotnet run --project stubs/CommentService [port] (5080 by
// default); it prints "listening on <url>" once it takes requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace CommentService
{
	static class Program
	{
		static readonly List<JsonObject> comments = new List<JsonObject>();

		static void Main(string[] args)
		{
			string url = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "5080") + "/";
			using (var listener = new HttpListener())
			{
				listener.Prefixes.Add(url);
				listener.Start();
				Console.WriteLine("listening on " + url);
				while (true)
				{
					HttpListenerContext context = listener.GetContext();
					try
					{
						Answer(context.Request, context.Response);
					}
					catch (Exception e)
					{
						context.Response.StatusCode = 400;
						Console.Error.WriteLine(e.Message);
					}
					context.Response.Close();
				}
			}
		}

		static void Answer(HttpListenerRequest request, HttpListenerResponse response)
		{
			string[] path = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries);
			if (path.Length < 2 || path[0] != "api" || path[1] != "Comments")
			{
				response.StatusCode = 404;
			}
			else if (request.HttpMethod == "POST" && path.Length == 2)
			{
				using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
				{
					comments.Add(JsonNode.Parse(reader.ReadToEnd()).AsObject());
				}
				response.StatusCode = 201;
			}
			else if (request.HttpMethod == "GET" && path.Length == 3)
			{
				string project = Uri.UnescapeDataString(path[2]);
				var found = new JsonArray(comments.Where(c => (string)c["Project"] == project).Select(c => c.DeepClone()).ToArray());
				byte[] body = Encoding.UTF8.GetBytes(found.ToJsonString());
				response.ContentType = "application/json";
				response.OutputStream.Write(body, 0, body.Length);
			}
			else
			{
				response.StatusCode = 405;
			}
		}
	}
}
