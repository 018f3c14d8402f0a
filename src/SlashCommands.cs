/*
 * Turns a chat line into a command word and runs its handler, whose text becomes the chat reply.
 * The line is trimmed, a leading prefix is dropped if present, and the first word is lowercased
 * before lookup. The table is sorted, so help lists the commands alphabetically.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Chat lines starting with the prefix are commands (single player). ProcessCommand returns the
/// line to print in the chat.
/// </summary>
public static class SlashCommands
{
	public const string prefix = "/";

	class Command
	{
		public string help;
		public Func<PlayerEntity, string> run;
	}

	/// <summary>
	/// Keys must be lowercase because ProcessCommand lowercases the typed word before it looks it
	/// up.
	/// </summary>
	static readonly SortedDictionary<string, Command> commands = new SortedDictionary<string, Command> {
		{ "help", new Command { help = "lists the commands", run = Help } },
		{ "pos", new Command { help = "tells your position", run = Position } },
	};

	public static string ProcessCommand(string msg, PlayerEntity player)
	{
		string line = (msg ?? "").Trim();
		if (line.StartsWith(prefix))
			line = line.Substring(prefix.Length);
		// A null separator array splits on any whitespace, and any words after the first are
		// ignored: "/Pos  extra" runs "pos". An empty line gets the unknown-command reply.
		string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string name = words.Length > 0 ? words[0].ToLowerInvariant() : "";
		Command command;
		if (!commands.TryGetValue(name, out command))
			return "Unknown command: " + prefix + name + " (" + prefix + "help lists the commands)";
		return command.run(player);
	}

	static string Help(PlayerEntity player)
	{
		var lines = new List<string>();
		foreach (var pair in commands)
			lines.Add(prefix + pair.Key + " - " + pair.Value.help);
		return "Commands: " + string.Join(", ", lines);
	}

	static string Position(PlayerEntity player)
	{
		if (player == null)
			return "No player";
		return "Position: " + player.pos.x.ToString("0.0", CultureInfo.InvariantCulture) + ", "
			+ player.pos.y.ToString("0.0", CultureInfo.InvariantCulture);
	}
}
