using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The tests share the engine's static state: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh engine with the host's scenes and assets, a fresh save folder, English
/// texts and the console captured; a test fails if an exception was printed.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly TextWriter console = Console.Out;
    readonly StringWriter output = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
        Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
        Console.SetOut(output);
        EngineHost.Reset();
        Host.Player.Register();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Exception", Printed);
    }

    protected string Printed => output.ToString();

    /// <summary>Typed commands, as the host takes them.</summary>
    protected static void Run(params string[] commands)
    {
        foreach (string command in commands) Host.Player.Command(command);
    }

    protected static void Load(string scene) => EngineHost.LoadScene(scene);

    protected static GameObject Find(string name) => EngineHost.Find(name);

    protected static T Get<T>(string name) => Find(name).GetComponent<T>();

    protected static string Text(string name) => Get<UILabel>(name).text;

    /// <summary>Waits for the answer, then runs the frames in which the game reads it.</summary>
    protected static void Answered(WWW www)
    {
        SpinWait.SpinUntil(() => www.isDone, 10000);
        Run("frames 2");
    }

    /// <summary>A server on this machine: "1" on /on, no answer on /hang, else the method and the body it got.</summary>
    protected static HttpListener Serve(out string url)
    {
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        ThreadPool.QueueUserWorkItem(_ =>
        {
            try
            {
                for (;;)
                {
                    var c = server.GetContext();
                    string path = c.Request.Url.AbsolutePath;
                    if (path == "/hang") continue;
                    string body = path == "/on" ? "1" : c.Request.HttpMethod + " " + new StreamReader(c.Request.InputStream).ReadToEnd();
                    c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
                    c.Response.Close();
                }
            }
            catch { }
        });
        return server;
    }
}
