// Stand-in for the game's online card server (http://cardserver.example/php/DG/). A small HTTP
// server on 127.0.0.1 that also answers proxied requests, so the game's URLs stay as written
// and the standard http_proxy setting points them here. It answers getDecks.php,
// GetCards.php?minID=&maxID= (the cards whose DatabaseID lies in that range) and
// CardPictures/<id>.png (a blank placeholder) from cards.txt.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BigGustave;

public static class CardServer
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8085;
        Start(port, Path.Combine(AppContext.BaseDirectory, "cards.txt"));
        Console.WriteLine($"card server on http://127.0.0.1:{port}/ (start the game with http_proxy=http://127.0.0.1:{port})");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Serves the data file on the given port of this machine until the listener stops.</summary>
    public static TcpListener Start(int port, string dataFile)
    {
        var lines = File.ReadAllLines(dataFile).Where(l => l.Trim() != "" && !l.StartsWith("#")).ToArray();
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(async () =>
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(client, lines));
            }
        });
        return listener;
    }

    static void Serve(TcpClient client, string[] lines)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            var target = reader.ReadLine()?.Split(' ')[1] ?? "/";
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            var uri = new Uri(new Uri("http://127.0.0.1/"), target);
            var query = System.Web.HttpUtility.ParseQueryString(uri.Query);
            var cards = lines.Where(l => l.StartsWith("DatabaseID:")).ToArray();
            byte[] body = null;
            string type = "text/plain";

            if (uri.AbsolutePath.EndsWith("/getDecks.php"))
                body = Encoding.UTF8.GetBytes(string.Concat(lines.Where(l => l.StartsWith("Deck_ID:")).Select(l => l + ";")));
            else if (uri.AbsolutePath.EndsWith("/GetCards.php"))
            {
                int min = int.Parse(query["minID"]), max = int.Parse(query["maxID"]);
                body = Encoding.UTF8.GetBytes(string.Concat(cards.Where(l => Id(l) >= min && Id(l) <= max).Select(l => l + ";")));
            }
            else if (uri.AbsolutePath.Contains("/CardPictures/") && cards.Any(l => Id(l).ToString() == Path.GetFileNameWithoutExtension(uri.AbsolutePath)))
            {
                body = BlankPicture();
                type = "image/png";
            }

            var status = body == null ? "404 Not Found" : "200 OK";
            body ??= new byte[0];
            var head = $"HTTP/1.1 {status}\r\nContent-Type: {type}\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(head));
            stream.Write(body);
        }
    }

    static int Id(string card) => int.Parse(card.Substring("DatabaseID:".Length).Split('|')[0]);

    static byte[] BlankPicture()
    {
        var png = PngBuilder.Create(8, 8, true);
        for (int y = 0; y < 8; y++)
            for (int x = 0; x < 8; x++) png.SetPixel(255, 255, 255, x, y);
        using var stream = new MemoryStream();
        png.Save(stream);
        return stream.ToArray();
    }
}
