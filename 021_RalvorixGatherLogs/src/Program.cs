using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ralvorix.GatherLogs.BL;
using Ralvorix.GatherLogs.Domain;
using Ralvorix.GatherLogs.Enums;
using Ralvorix.GatherLogs.Util;

namespace Ralvorix.GatherLogs
{
    internal static class Program
    {
        private static readonly Print Printer = new Print();
        private static readonly ConfigFileMethods ConfigFile = new ConfigFileMethods();

        /// <summary>
        /// Reads the switches (each one "-key" or "-key:value"), then gathers and saves the scans.
        /// With no scan switch every scan runs, as each parameter starts set to scan; with one or
        /// more, only those run.
        /// </summary>
        internal static int Main(string[] args)
        {
            var parameters = InputParameters.GetAllInputParameters();
            var destination = @"C:\temp";
            var chosenScans = new List<ScanItem>();
            // A queue, so arguments read from a config file are handled after the command line's,
            // in the same loop.
            var arguments = new Queue<string>(args);

            while (arguments.Count > 0)
            {
                var argument = arguments.Dequeue();
                var separator = argument.IndexOf(':');
                var key = separator < 0 ? argument : argument.Substring(0, separator);
                // Only the first colon splits, so -d:C:\logs gives key -d and value C:\logs.
                // Surrounding quotes are trimmed, so -c:'x' and -c:"x" both give x.
                var value = separator < 0 ? string.Empty : argument.Substring(separator + 1).Trim('\'', '"');
                var parameter = parameters.FirstOrDefault(p => p.InputKey.Equals(key, StringComparison.OrdinalIgnoreCase));

                // Rejects an unknown key and help. A switch without a scan item must have a value,
                // and a scan switch must have none.
                if (parameter == null || parameter.Name == InputParameters.Help.Name
                    || (parameter.ScanItem == ScanItem.None) == (value.Length == 0))
                {
                    if (parameter?.Name != InputParameters.Help.Name)
                    {
                        Printer.Warning($"Invalid argument: {argument}");
                    }

                    PrintHelp(parameters);
                    // Asking for help exits with 0. Any invalid argument exits with 1, after the
                    // usage is printed.
                    return parameter?.Name == InputParameters.Help.Name ? 0 : 1;
                }

                if (parameter.Name == InputParameters.Destination.Name)
                {
                    destination = value;
                }
                else if (parameter.Name == InputParameters.ConfigFile.Name)
                {
                    foreach (var fileArgument in ConfigFile.ReadArguments(value))
                    {
                        arguments.Enqueue(fileArgument);
                    }
                }
                else
                {
                    chosenScans.Add(parameter.ScanItem);
                }
            }

            // Only when a scan switch was given. Otherwise every parameter keeps its default of
            // being scanned.
            if (chosenScans.Count > 0)
            {
                parameters.ForEach(p => p.IsSetToScan = chosenScans.Contains(p.ScanItem));
            }

            // Creates the folder when it is missing and leaves an existing one as it is.
            Directory.CreateDirectory(destination);
            var gatherer = new Gatherer(destination, parameters);
            gatherer.PerformScans();
            gatherer.SaveScans();
            return 0;
        }

        private static void PrintHelp(List<InputParameter> parameters)
        {
            Printer.ConsoleMessage("Usage: RalvorixGatherLogs.exe [-d:folder] [-c:'path'] [scan switches]");
            Printer.ConsoleMessage("With no scan switch, every scan is performed.");

            foreach (var parameter in parameters)
            {
                // The key is padded to five columns so the descriptions line up.
                Printer.ConsoleMessage($"  {parameter.InputKey,-5} {parameter.Description}");
            }
        }
    }
}
