// The example's entry point: `dotnet run --project example [files...]` runs the commands in the
// files, else those typed on standard input, until `quit`, the end of input or Application.Quit.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Host.Start();
        IEnumerable<string> lines = args.Length > 0 ? ReadFiles(args) : ReadInput();
        foreach (string line in lines)
        {
            if (!Host.Execute(line))
            {
                break;
            }
        }
        Debug.FlushRepeats();
        return 0;
    }

    private static IEnumerable<string> ReadFiles(string[] files)
    {
        foreach (string file in files)
        {
            foreach (string line in File.ReadLines(file))
            {
                yield return line;
            }
        }
    }

    private static IEnumerable<string> ReadInput()
    {
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            yield return line;
        }
    }
}
