// Runs the stand-in server on its own: dotnet run --project stubs/Server -- PORT
using System;
using System.IO;

static class Program
{
    static void Main(string[] args)
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln")))
            root = Path.GetDirectoryName(root);
        using (var server = new StandInServer(int.Parse(args[0]), root))
        {
            Console.WriteLine("stand-in server on " + server.Url + "; Enter stops it");
            Console.ReadLine();
        }
    }
}
