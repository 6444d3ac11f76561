using System;
using System.IO;

/// <summary>
/// Console host of the game: dotnet run --project example [-- --save FOLDER], then commands on
/// standard input, one a line.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int at = Array.IndexOf(args, "--save");
        string saveFolder = at >= 0 && at + 1 < args.Length ? args[at + 1] : Path.Combine(Directory.GetCurrentDirectory(), "save");
        Console.WriteLine("save folder: " + Path.GetFullPath(saveFolder));
        Host.Start(saveFolder);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            try
            {
                if (!Host.Execute(line)) return 0;
            }
            catch (FormatException)
            {
                Console.WriteLine("not a number in: " + line);
            }
        }
        Host.Quit();
        return 0;
    }
}
