/*
 * Parses separator-joined name/value tokens into a dictionary, accepting only names supplied by
 * the overridable Names property. ToString rebuilds a command line from the stored pairs.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace PrivaLio.CommandLine
{
	public class CommandLineArguments
	{
		protected Dictionary<string, string> arguments = new Dictionary<string, string>();
		
		public CommandLineArguments()
		{}

		public CommandLineArguments(string[] args)
		{
			ParseCommandLineArguments(args);
		}

		protected virtual void ParseCommandLineArguments(string[] args)
		{
			List<string> names = new List<string>(Names);
			arguments = new Dictionary<string, string>();

			for (int i = 0; i < args.Length; i++)
			{
				string[] parts = Regex.Split(args[i].Trim(), Separator);
			
				if (!names.Contains(parts[0].Trim()))
					throw new ArgumentException("Invalid command-line argument.");

				// Separator is a regex pattern. A token that splits into anything but two parts
				// keeps an empty value: "a=b=c" stores a with "", and "quiet" stores quiet with
				// "". A repeated name throws from Add.
				arguments.Add(parts[0].Trim(), parts.Length == 2 ? parts[1].Trim() : string.Empty);
			}
		}

		public Dictionary<string, string> Arguments
		{
			get { return arguments; }
		}

		/// <summary>
		/// Empty by default, so the base class rejects every argument; a subclass lists the names
		/// it accepts.
		/// </summary>
		protected virtual string[] Names
		{
			get { return new string[0]; }
		}

		protected virtual string Separator
		{
			get { return "="; }
		}

		public override string ToString()
		{
			string commandLine = string.Empty;
			foreach (KeyValuePair<string, string> argument in arguments)
				commandLine += argument.Key + (string.IsNullOrEmpty(argument.Value) ? string.Empty : Separator + argument.Value) + " ";

			return commandLine;
		}
	}
}
