// Stand-in for the game's account web server: http on 127.0.0.1, answering accountData.php,
// findUser.php and findPass.php from the accounts on its command line: PORT name:password ...
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

/// <summary>
/// Reads each request body as a form in a background loop; findUser.php returns the matching name
/// or notfound, findPass.php returns correct or incorrect, and accountData.php lists every name.
/// </summary>
public static class AccountServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1..]);
        Task.Delay(-1).Wait();
    }

    public static HttpListener Start(int port, string[] accounts)
    {
        string[][] pairs = accounts.Select(a => a.Split(':', 2)).ToArray();
        HttpListener listener = new();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening) Answer(await listener.GetContextAsync(), pairs);
        });
        return listener;
    }

    static void Answer(HttpListenerContext context, string[][] accounts)
    {
        var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
        string[] account = accounts.FirstOrDefault(a => a[0] == form["usernamePost"]);
        context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath switch
        {
            "/accountData.php" => string.Join(";", accounts.Select(a => "Name:" + a[0] + "|")),
            "/findUser.php" => account?[0] ?? "notfound",
            "/findPass.php" => account != null && account[1] == form["passwordPost"] ? "correct" : "incorrect",
            _ => ""
        }));
        context.Response.Close();
    }
}
