// Stand-in for the asset, storage and tracking server that Common.Net.NetworkCommunicator talks to:
// an HttpListener on 127.0.0.1:<port> over a folder. Run: mono AssetServer.exe <folder> <port>
// (the client's BaseUri is then http://127.0.0.1:<port>/). Every request path is a path in the folder:
//   POST   login          {"UserName","Password"}, checked against the "user:password" lines of
//                         <folder>/users.txt (never served); answers a token as a JSON string, else 401
//   GET    <file>         the file's bytes
//   GET    <folder>/      a JSON array of its files: a .json file by its content, any other by its name;
//                         with "?latest" the bytes of its newest file instead
//   POST   <folder>/      stores the JSON body as the next free <id>.json with "Id" set; answers the id
//   POST   <file>         stores the body as the file
//   DELETE <file>         removes the file
// The client uses files/<storage>/<name>, objects/<storage>/<id>.json, reports/<type>/ (tracking,
// crash), system/<object>.json, products/<appId>/<object>.json and products/<appId>/<list>/[<preset>/].
// A product's folder: <object>.json for Support, VoicePrompt and FirmwareVersion, Preset/<preset>/ with one
// JSON PresetInfo file per preset, <preset> being Mode, Mic, Game, Chat, AUDIO or VOICES (always these names),
// and VoicePrompt/ with one JSON VoicePromptInfo file per voice prompt.
// POST and DELETE need "Authorization: Bearer <token>" except under reports/. Missing paths answer 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public class AssetServer : IDisposable
    {
        private readonly string root;
        private readonly HttpListener listener = new HttpListener();
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly object storeLock = new object();

        public AssetServer(string folder, int port)
        {
            root = Path.GetFullPath(folder);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            listener.BeginGetContext(OnContext, null);
        }

        public static void Main(string[] args)
        {
            using (new AssetServer(args[0], int.Parse(args[1])))
            {
                Console.WriteLine("Serving {0} on http://127.0.0.1:{1}/ (Ctrl+C stops)", args[0], args[1]);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void OnContext(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
            }
            catch (Exception)
            {
                return; // closed
            }
            listener.BeginGetContext(OnContext, null);

            try
            {
                Answer(context.Request, context.Response);
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = ex is UnauthorizedAccessException ? 401
                    : ex is FileNotFoundException || ex is DirectoryNotFoundException ? 404 : 500;
            }
            Console.WriteLine("{0} {1} {2}", context.Request.HttpMethod, context.Request.Url.PathAndQuery, context.Response.StatusCode);
            context.Response.Close();
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            var relative = string.Join("/", request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString));
            var path = Path.Combine(root, relative);
            var body = new MemoryStream();
            request.InputStream.CopyTo(body);

            if (relative == "users.txt") throw new FileNotFoundException();
            if (request.HttpMethod == "POST" && relative == "login")
            {
                var login = JObject.Parse(Encoding.UTF8.GetString(body.ToArray()));
                if (!File.ReadAllLines(Path.Combine(root, "users.txt")).Contains(login["UserName"] + ":" + login["Password"]))
                    throw new UnauthorizedAccessException();
                var token = Guid.NewGuid().ToString();
                lock (tokens) tokens.Add(token);
                Write(response, JsonConvert.SerializeObject(token));
                return;
            }
            if (request.HttpMethod != "GET" && !relative.StartsWith("reports/"))
            {
                var auth = (request.Headers["Authorization"] ?? "").Replace("Bearer ", "");
                lock (tokens) if (!tokens.Contains(auth)) throw new UnauthorizedAccessException();
            }

            switch (request.HttpMethod)
            {
                case "GET":
                    if (File.Exists(path)) Write(response, File.ReadAllBytes(path));
                    else
                    {
                        var files = new DirectoryInfo(path).GetFiles().OrderBy(f => f.Name).ToList();
                        if (request.Url.Query == "?latest") Write(response, File.ReadAllBytes(files.OrderBy(f => f.LastWriteTimeUtc).Last().FullName));
                        else Write(response, "[" + string.Join(",", files.Select(f => f.Extension == ".json" ? File.ReadAllText(f.FullName) : JsonConvert.SerializeObject(f.Name))) + "]");
                    }
                    break;
                case "POST":
                    if (request.Url.AbsolutePath.EndsWith("/"))
                    {
                        var stored = JObject.Parse(Encoding.UTF8.GetString(body.ToArray()));
                        int id;
                        lock (storeLock)
                        {
                            Directory.CreateDirectory(path);
                            id = 1 + Directory.GetFiles(path, "*.json").Select(f => { int n; return int.TryParse(Path.GetFileNameWithoutExtension(f), out n) ? n : 0; }).DefaultIfEmpty(0).Max();
                            stored["Id"] = id;
                            File.WriteAllText(Path.Combine(path, id + ".json"), stored.ToString());
                        }
                        Write(response, id.ToString());
                    }
                    else
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        File.WriteAllBytes(path, body.ToArray());
                    }
                    break;
                case "DELETE":
                    if (!File.Exists(path)) throw new FileNotFoundException();
                    File.Delete(path);
                    break;
            }
        }

        private static void Write(HttpListenerResponse response, string text)
        {
            Write(response, Encoding.UTF8.GetBytes(text));
        }

        private static void Write(HttpListenerResponse response, byte[] data)
        {
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
