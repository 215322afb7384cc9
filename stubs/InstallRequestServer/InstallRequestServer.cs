// A small stand-in for the server that receives InstallAction's install request, not that server: it listens on the
// loopback prefix given on its command line (e.g. http://127.0.0.1:8080/install/), prints each request's path and
// query, and refuses it (HTTP 403), as a stand-in for a licensing server must.
using System;
using System.Net;

public static class InstallRequestServer
{
    public static void Main(string[] args)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(args[0]);
        listener.Start();
        Console.WriteLine("Listening on " + args[0]);
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery);
            context.Response.StatusCode = 403;
            context.Response.Close();
        }
    }
}
