/*
 * Runs a local HttpListener on a free loopback port, points the app's web module at it, and checks
 * request building, response parsing, error dispatch, image caching, file writes and certificate
 * key checks. xUnit builds a new instance for each test, so every test gets its own listener and a
 * zero image count. The constructor redirects the web URL, port and server mode to the listener,
 * and Dispose restores them and removes the X-Test header. A background Serve thread answers each
 * request from a fixed route table and records the request details in fields that tests read once
 * their callback has fired. Tests wait by spinning the engine loop through Run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Quarelio.Common.Configuration;
using Quarelio.Unity;
using Quarelio.Unity.CacheImage;
using Quarelio.Unity.Network;
using Quarelio.Unity.Network.Http;
using Quarelio.Unity.Utils;
using Quarelio.Utils;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class HttpTests : IDisposable
    {
        /// <summary>
        /// Target type for the JSON bodies, which use the keys name and count.
        /// </summary>
        public class Item : IDataModel { public string name; public int count; }

        /// <summary>
        /// Served for any path that is not in Routes, so /bytes and /img.png both receive these
        /// bytes.
        /// </summary>
        static readonly byte[] Png = { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 2, 0, 0, 0, 3 };
        /// <summary>
        /// Status and body for each path. There are error bodies with a string error key, a list
        /// error key and no error key, a plain-text 404, a non-200 success (201), and ordinary 200
        /// replies.
        /// </summary>
        static readonly Dictionary<string, (int, string)> Routes = new Dictionary<string, (int, string)>
        {
            { "/model", (200, "{\"name\":\"abc\",\"count\":3}") }, { "/list", (200, "[{\"name\":\"a\"},{\"name\":\"b\"}]") },
            { "/err", (404, "{\"error\":\"missing\"}") }, { "/errlist", (400, "{\"error\":[\"a\",\"b\"]}") },
            { "/nokey", (500, "{\"msg\":\"x\"}") }, { "/plain", (404, "nope") }, { "/created", (201, "made") }, { "/echo", (200, "hello") }, { "/form", (200, "{}") }
        };
        readonly HttpListener server = new HttpListener();
        readonly string baseUrl;
        readonly AppSetting.Distributor selection = AppSetting.Instance.Selection;
        /// <summary>
        /// Web URL and port as they were before the test, restored in Dispose.
        /// </summary>
        readonly (string, int) old;
        readonly IServerMode oldMode = QuarelioApplication.Setting.ServerModeHttp;
        /// <summary>
        /// Incremented with Interlocked because Serve runs on its own thread; the image tests read
        /// it to count real downloads.
        /// </summary>
        int imageHits;
        /// <summary>
        /// Overwritten by every request, so these fields hold only the details of the most recent
        /// one.
        /// </summary>
        string method, rawUrl, body, contentType, header;

        public HttpTests()
        {
            int port = FreePort();
            baseUrl = "http://127.0.0.1:" + port;
            server.Prefixes.Add(baseUrl + "/");
            server.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            // Saves the configured URL and port before pointing them at the listener.
            old = (selection.urlWeb, selection.portWeb);
            (selection.urlWeb, selection.portWeb) = ("127.0.0.1", port);
            // The server mode is rebuilt from the AppSetting values after the selection has
            // changed, then loaded into the web module so relative paths resolve against the
            // listener.
            QuarelioApplication.Setting.ServerModeHttp = new DefaultServerMode(AppSetting.HttpUrl, AppSetting.HttPort, AppSetting.WebProtocol);
            ModuleHandler.Web.LoadConfig(QuarelioApplication.Setting.ServerModeHttp);
        }

        public void Dispose()
        {
            (selection.urlWeb, selection.portWeb) = old;
            QuarelioApplication.Setting.ServerModeHttp = oldMode;
            ModuleHandler.Web.LoadConfig(oldMode);
            // Removes the header set in Send_BodyPerMethod_WithSharedHeader, which would otherwise
            // stay on the shared web module.
            ModuleHandler.Web.RemoveHeader("X-Test");
            server.Close();
        }

        static int FreePort()
        {
            // Port 0 lets the OS choose a free port, which is read back and released for the
            // HttpListener to use.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>
        /// GetContext blocks until a request arrives. Closing the listener in Dispose makes it
        /// throw, and the empty catch ends the thread quietly.
        /// </summary>
        void Serve()
        {
            try
            {
                while (server.IsListening)
                {
                    var ctx = server.GetContext();
                    var req = ctx.Request;
                    (method, rawUrl, contentType, header) = (req.HttpMethod, req.RawUrl, req.ContentType, req.Headers["X-Test"]);
                    // The body is read in full before replying so that tests can assert on it.
                    body = new StreamReader(req.InputStream).ReadToEnd();
                    (int, string) route;
                    byte[] reply = Png;
                    // Matching uses AbsolutePath, so a query string, such as the GUID on image
                    // URLs, does not change the route.
                    if (Routes.TryGetValue(req.Url.AbsolutePath, out route))
                        (ctx.Response.StatusCode, reply) = (route.Item1, Encoding.UTF8.GetBytes(route.Item2));
                    else if (req.Url.AbsolutePath == "/img.png")
                        Interlocked.Increment(ref imageHits);
                    // An unrouted path keeps the default 200 status and receives the Png bytes.
                    ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                    ctx.Response.Close();
                }
            }
            catch (Exception) { }
        }

        static void Run(Func<bool> done)
        {
            // Fails the test if the condition is not met within the 5000 bound.
            Assert.True(EngineLoop.RunUntil(done, 5000));
        }

        /// <summary>
        /// Points the transport at the current server mode and sends a request, with the path
        /// resolved against that mode. It then waits until OnResponse has supplied the response.
        /// </summary>
        static IHttpResponse Call(IHttp http, string path, HttpMethod verb = HttpMethod.GET, IDictionary data = null, IDictionary headers = null)
        {
            IHttpResponse resp = null;
            http.Init(QuarelioApplication.Setting.ServerModeHttp);
            http.Request(new HttpRequest(path, data, null, headers, verb, HttpEncoding.Unicode) { OnResponse = r => resp = r });
            Run(() => resp != null);
            return resp;
        }

        [Fact]
        public void Send_SendUrl_GetByte_GiveModelListTextBytes()
        {
            Item model = null, urlModel = null;
            List<Item> list = null, urlList = null;
            string text = null;
            byte[] bytes = null;
            var web = ModuleHandler.Web;
            // Send takes a path relative to the server, while SendUrl takes a full URL. The List
            // callbacks show that a JSON array body is parsed into a list of Item.
            web.Send<Item>("model", (HttpResult r, Item d) => model = d, null);
            web.Send<Item>("list", (HttpResult r, List<Item> d) => list = d, null);
            web.SendUrl<Item>(baseUrl + "/model", (HttpResult r, Item d) => urlModel = d, null);
            web.SendUrl<Item>(baseUrl + "/list", (HttpResult r, List<Item> d) => urlList = d, null);
            web.SendUrl(baseUrl + "/echo", (r, c) => text = c, p => { });
            // /bytes is not in Routes, so the reply is the Png array, which must come back
            // unchanged.
            web.GetByte(baseUrl + "/bytes", (r, b) => bytes = b, null);
            Run(() => model != null && list != null && urlModel != null && urlList != null && text != null && bytes != null);
            Assert.Equal("abc", model.name);
            Assert.Equal(3, urlModel.count);
            Assert.Equal(new[] { "a", "b" }, list.ConvertAll(i => i.name));
            Assert.Equal("b", urlList[1].name);
            Assert.Equal("hello", text);
            Assert.Equal(Png, bytes);
        }

        [Theory]
        [InlineData(HttpMethod.POST, true, "POST", "a=1", "application/x-www-form-urlencoded")]
        [InlineData(HttpMethod.POST, false, "POST", "es_post_id=", "application/x-www-form-urlencoded")]
        [InlineData(HttpMethod.PUT, true, "PUT", "{\"a\":\"1\"}", "application/json")]
        [InlineData(HttpMethod.POST_RAW, true, "POST", "{\"a\":\"1\"}", "application/json")]
        [InlineData(HttpMethod.POST_RAW, false, "POST", "{\"es_post_id\":\"", "application/json")]
        public void Send_BodyPerMethod_WithSharedHeader(HttpMethod verb, bool withData, string expectedMethod, string bodyStart, string type)
        {
            bool done = false;
            var data = withData ? new Dictionary<string, object> { { "a", "1" } } : null;
            // A header set once on the web module must appear on the request, which Serve records
            // in header.
            ModuleHandler.Web.SetHeader("X-Test", "v1");
            ModuleHandler.Web.Send<Item>("form", (HttpResult r, Item d) => done = true, null, data, verb);
            Run(() => done);
            Assert.Equal(expectedMethod, method);
            Assert.StartsWith(bodyStart, body);
            Assert.Equal(type, contentType);
            Assert.Equal("/form", rawUrl);
            Assert.Equal("v1", header);
        }

        [Fact]
        public void Send_JsonError_ReachesDispatcher()
        {
            HttpResult result = null, dispatched = null;
            // data starts as a non-null value, so the Null assert proves that the callback
            // received null.
            Item data = new Item();
            Action<HttpResult> onError = r => dispatched = r;
            QuarelioApplication.Dispatcher.OnHttpError += onError;
            ModuleHandler.Web.Send<Item>("err", (HttpResult r, Item d) => { result = r; data = d; }, null);
            // The handler is unsubscribed even if Run fails, so it cannot leak into other tests
            // through the shared dispatcher.
            try { Run(() => result != null); }
            finally { QuarelioApplication.Dispatcher.OnHttpError -= onError; }
            Assert.Equal("missing", result.error);
            Assert.Equal(404, result.statusCode);
            Assert.Null(data);
            Assert.Equal(404, dispatched.statusCode);
        }

        [Theory]
        [InlineData(true, HttpMethod.GET, "/echo?a=1&b=x+y%26%C3%A9", "")]
        [InlineData(false, HttpMethod.GET, "/echo?a=1&b=x+y%26%C3%A9", "")]
        [InlineData(true, HttpMethod.POST, "/echo", "a=1&b=x+y%26%C3%A9")]
        public void Transports_GetQueryAndPostForm(bool legacy, HttpMethod verb, string expectedUrl, string expectedBody)
        {
            IHttp http = legacy ? (IHttp)new HttpUnity() : new HttpUnityWebRequest();
            var resp = Call(http, "echo", verb, new Dictionary<string, object> { { "a", 1 }, { "b", "x y&\u00e9" } }, new Dictionary<string, string> { { "X-Test", "v2" } });
            Assert.Equal("hello", resp.Content);
            Assert.Equal(200, resp.Status);
            Assert.Equal(verb.ToString(), method);
            Assert.Equal(expectedUrl, rawUrl);
            Assert.Equal(expectedBody, body);
            Assert.Equal("v2", header);
        }

        // Per row: the UnityWebRequest transport's error and status, then HttpUnity's; "*" is any connection error.
        [Theory]
        [InlineData("err", "missing", 404, "missing", 404)]
        [InlineData("errlist", "a\nb\n", 400, "a\nb\n", 400)]
        [InlineData("nokey", "HTTP/1.1 500 Internal Server Error", 500, "500 Internal Server Error", 500)]
        [InlineData("plain", "HTTP/1.1 404 Not Found", 404, "404 Not Found", 404)]
        [InlineData("created", null, 201, null, 200)]
        [InlineData(null, "*", 0, "*", 0)]
        public void Transports_StatusAndErrorParsing(string path, string error, int status, string legacyError, int legacyStatus)
        {
            // A null path becomes a full URL on a port that was just freed, where nothing listens,
            // so the request fails to connect. Both transports are expected to report status 0.
            path = path ?? "http://127.0.0.1:" + FreePort() + "/x";
            foreach (var (resp, e, s) in new[] { (Call(new HttpUnityWebRequest(), path), error, status), (Call(new HttpUnity(), path), legacyError, legacyStatus) })
            {
                // "*" matches any non-empty error; every other row compares the error text
                // exactly.
                Assert.Equal(e, e == "*" && !string.IsNullOrEmpty(resp.Error) ? "*" : resp.Error);
                Assert.Equal(s, resp.Status);
            }
        }

        [Fact]
        public void Image_MemoryThenDiskThenDownload()
        {
            // The GUID makes the URL unique, so no earlier run can have left it in the memory or
            // disk cache.
            string url = baseUrl + "/img.png?" + Guid.NewGuid().ToString("N");
            // The disk cache file is named after the MD5 of the full URL with an .esc extension,
            // inside an esimage folder.
            string file = Path.Combine(QuarelioInjection.Configuration.CachePath, "esimage", StringUtil.CreateMD5(url) + ".esc");
            try
            {
                Texture2D first = null, second = null, third = null;
                ModuleHandler.Image.Load(url, (t, e) => first = t);
                Run(() => first != null);
                Assert.Equal(3, first.height);
                Assert.True(File.Exists(file));
                ModuleHandler.Image.Load(url, (t, e) => second = t);
                // This is checked right after Load without running the loop, so a memory hit must
                // reach the callback synchronously.
                Assert.Same(first, second);
                ModuleHandler.Image.OnChangedScene();
                ModuleHandler.Image.Load(url, (t, e) => third = t);
                // After OnChangedScene the callback has not fired yet, so a load from disk is
                // asynchronous.
                Assert.Null(third);
                Run(() => third != null);
                Assert.NotSame(first, third);
                Assert.Equal(2, third.width);
                // The second texture is a new object, but imageHits stays at 1, so it was read
                // from the disk file rather than downloaded again.
                Assert.Equal(1, imageHits);
            }
            finally
            {
                ModuleHandler.Image.OnChangedScene();
                File.Delete(file);
            }
        }

        /// <summary>
        /// On WebGL neither the cache handler nor the device loader reuses the image. Two cached
        /// loads and one direct load make three hits, and the URL is not recorded as cached.
        /// </summary>
        [Fact]
        public void Image_WebGL_DownloadsEachTime()
        {
            var old = Application.platform;
            Application.platform = RuntimePlatform.WebGLPlayer;
            try
            {
                string url = baseUrl + "/img.png";
                var cache = new CacheImageHandler();
                for (int i = 1; i <= 2; i++)
                {
                    Texture2D tex = null;
                    cache.Load(url, (t, e) => tex = t);
                    Run(() => tex != null);
                }
                Texture2D direct = null;
                new CacheImageDevice().Load(url, (t, e) => direct = t);
                Run(() => direct != null);
                Assert.Equal(3, imageHits);
                Assert.False(cache.IsCacheURL(url));
            }
            finally
            {
                Application.platform = old;
            }
        }

        [Fact]
        public void WriteFiles_OffMainThread()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            try
            {
                bool? bytesOk = null, textOk = null, missingOk = null;
                int main = Environment.CurrentManagedThreadId;
                Utilities.WriteByteToFileAync(dir + "/a.bin", Png, ok => bytesOk = ok);
                // The text callback also checks that it runs on the thread that started the write.
                Utilities.WriteTextToFileAsync(dir + "/a.txt", "hi", ok => textOk = ok && Environment.CurrentManagedThreadId == main);
                // A path inside a directory that does not exist must report false rather than
                // throw.
                Utilities.WriteByteToFileAync(dir + "/no/b.bin", Png, ok => missingOk = ok);
                Run(() => bytesOk != null && textOk != null && missingOk != null);
                Assert.Equal(new bool?[] { true, true, false }, new[] { bytesOk, textOk, missingOk });
                Assert.Equal(Png, File.ReadAllBytes(dir + "/a.bin"));
                Assert.Equal("hi", File.ReadAllText(dir + "/a.txt"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// A null key accepts any certificate. The test certificate's own public key, given as
        /// lowercase hex, is accepted, and an unrelated key string is rejected.
        /// </summary>
        [Fact]
        public void CertificateHandler_PassesOnlyTheRegisteredKey()
        {
            using (var rsa = System.Security.Cryptography.RSA.Create(2048))
            {
                var request = new System.Security.Cryptography.X509Certificates.CertificateRequest("CN=localhost", rsa,
                    System.Security.Cryptography.HashAlgorithmName.SHA256, System.Security.Cryptography.RSASignaturePadding.Pkcs1);
                var cert = request.CreateSelfSigned(DateTimeOffset.Now, DateTimeOffset.Now.AddDays(1));
                // ValidateCertificate is a non-public instance method, so it is reached by
                // reflection and given the certificate's raw bytes.
                var validate = typeof(CustomCertificateHandler).GetMethod("ValidateCertificate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                Func<string, bool> check = key => (bool)validate.Invoke(new CustomCertificateHandler(key), new object[] { cert.RawData });
                Assert.True(check(null));
                Assert.True(check(cert.GetPublicKeyString().ToLowerInvariant()));
                Assert.False(check("3082010A0282010100"));
            }
        }
    }
}
