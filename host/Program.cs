using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: plays the hospital scene in a terminal. The save and preferences go to the folder
/// given by --data DIR, else by HOSPITAL_DATA, else ~/.hospital-game; the game's log goes to log.txt there.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string dataPath = Environment.GetEnvironmentVariable("HOSPITAL_DATA");
        if (args.Length == 2 && args[0] == "--data")
            dataPath = args[1];
        if (string.IsNullOrEmpty(dataPath))
            dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".hospital-game");
        Directory.CreateDirectory(dataPath);
        using StreamWriter log = new StreamWriter(Path.Combine(dataPath, "log.txt"), true) { AutoFlush = true };
        Debug.output = log;

        Host host = new Host(dataPath);
        Console.WriteLine(host.Run("show"));
        Console.WriteLine("Commands: tap <target>, wait <seconds>, show, load <scene>, quit.");
        while (true)
        {
            if (!Console.IsInputRedirected)
                Console.Write("> ");
            string line = Console.ReadLine();
            if (line == null || line.Trim() == "quit")
                break;
            Console.WriteLine(host.Run(line));
        }
    }
}
