/*
 * Runs Program.Main with name=value arguments as InstallUtil would, then checks what InstallAction
 * left in the metabase folder beside the test assembly. The constructor empties that folder, so
 * each test starts with no keys. Entries finds the committed keys, and AssertOneEntry requires
 * exactly one, with the expected name and Path ending. The last test listens on a free loopback
 * port to catch and refuse the install request.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

// Through the example start, as InstallUtil would run InstallAction; its metabase stand-in lies beside this assembly.
public class InstallerTests
{
    private const string NoServer = "baseurl=http://127.0.0.1:1/";
    private static readonly string Metabase = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "metabase");

    public InstallerTests()
    {
        if (Directory.Exists(Metabase))
        {
            Directory.Delete(Metabase, true);
        }
    }

    // The keys that the installer committed, each with its Path.
    private static string[] Entries()
    {
        // A committed key is a folder holding a file for each property it read or set, so a Path
        // file marks a key that was given a Path; with no metabase folder there are none.
        return Directory.Exists(Metabase)
            ? Directory.GetFiles(Metabase, "Path", SearchOption.AllDirectories).Select(Path.GetDirectoryName).ToArray()
            : new string[0];
    }

    private static void AssertOneEntry(string name, string folder)
    {
        string entry = Entries().Single();
        Assert.Equal(name, Path.GetFileName(entry));
        // Trim removes the line end that WriteAllLines adds, and only the ending of Path is
        // compared.
        Assert.EndsWith(folder, File.ReadAllText(Path.Combine(entry, "Path")).Trim());
    }

    [Fact]
    public void JapaneseInstallCreatesItsEntryAndUninstallRemovesIt()
    {
        Program.Main(new[] { "language=ja", NoServer });
        AssertOneEntry("ixvelorwebctrlsamplej", @"Visual Studio .NET Web コントロール for BI\sample");

        Program.Main(new[] { "u", "language=ja" });
        Assert.Empty(Entries());
    }

    [Fact]
    public void OtherLanguageGivesEnglishEntryReplacingOneThatDiffersInCase()
    {
        Program.Main(new[] { "language=en", NoServer });
        string entry = Entries().Single();
        // The key is renamed in mixed case, so the second install meets a key whose name differs
        // from its own only in case; exactly one lowercase key must remain.
        Directory.Move(entry, Path.Combine(Path.GetDirectoryName(entry), "IXVELORWebCtrlSample"));

        Program.Main(new[] { "language=en", NoServer });
        AssertOneEntry("ixvelorwebctrlsample", @"Visual Studio .NET Web Control for BI\sample");
    }

    [Fact]
    public void WithoutLanguageNothingIsCreated()
    {
        Program.Main(new[] { NoServer });
        Assert.Empty(Entries());
    }

    [Fact]
    public async Task InstallRequestGoesToBaseUrlAndIsRefusedThenEntryIsCreated()
    {
        // Port 0 lets the system choose a free port, which is released at once so HttpListener can
        // take it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string baseUrl = "http://127.0.0.1:" + port + "/install/";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(baseUrl);
        listener.Start();
        Task<string> request = Task.Run(() =>
        {
            HttpListenerContext context = listener.GetContext();
            context.Response.StatusCode = 403;
            context.Response.Close();
            return context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
        });

        Program.Main(new[] { "language=ja", "baseurl=" + baseUrl });
        listener.Close();

        // Being already complete shows that the request was received and answered before Main
        // returned.
        Assert.True(request.IsCompleted);
        Assert.StartsWith("GET /install/", await request);
        AssertOneEntry("ixvelorwebctrlsamplej", @"Visual Studio .NET Web コントロール for BI\sample");
    }
}
