// Starts the map screen and runs a session: the lines of the file named, or of standard input.
using System;
using System.IO;

var host = new Host(Console.Out, realTime: true);
TextReader session = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
string line;
while (!host.quit && (line = session.ReadLine()) != null)
	host.Run(line);
