// Stand-in support: what the stand-ins of the engine and its services were asked to do
// (ads shown, notifications scheduled, analytics events, links opened, scores reported).
// The example prints it with the screen; nothing of the real services is here.
using System.Collections.Generic;

namespace StandIns
{
	public static class Record
	{
		public static readonly List<string> Entries = new List<string>();

		public static void Add(string entry)
		{
			Entries.Add(entry);
		}

		public static void Clear()
		{
			Entries.Clear();
		}
	}
}
