// Stand-in for the camera's share page server, on 127.0.0.1: GET answers the share password form; a POST
// with the right password answers the camera page, a wrong one the form again. Prints each request.
// Usage: mono PageServer.exe PORT PASSWORD
using System;
using System.IO;
using System.Net;
using System.Text;

static class PageServer
{
    const String LoginPage = "<html><body><form id=\"secure-password-form\" method=\"post\">"
        + "<input type=\"password\" name=\"password\"><button type=\"submit\">Log in</button></form></body></html>";
    const String CameraPage = "<html><body><div id=\"camera\">camera</div></body></html>";

    static void Main(String[] args)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
        listener.Start();
        Console.WriteLine("listening on http://127.0.0.1:" + args[0] + "/");

        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            String page = LoginPage;

            if (context.Request.HttpMethod == "POST")
            {
                String password = "";
                foreach (String field in new StreamReader(context.Request.InputStream).ReadToEnd().Split('&'))
                {
                    if (field.StartsWith("password="))
                        { password = Uri.UnescapeDataString(field.Substring(9).Replace('+', ' ')); }
                }
                Boolean accepted = password == args[1];
                Console.WriteLine("login attempt with password " + password + (accepted ? ": accepted" : ": refused"));
                if (accepted) { page = CameraPage; }
            }
            else
                { Console.WriteLine("GET " + context.Request.Url.AbsolutePath); }

            byte[] bytes = Encoding.UTF8.GetBytes(page);
            context.Response.ContentType = "text/html";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
