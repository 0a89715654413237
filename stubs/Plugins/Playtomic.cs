// Stand-in for the Playtomic analytics plug-in. Nothing is sent: each custom metric is recorded
// as "name/group", so that a run can read it back.
using System.Collections.Generic;

namespace Playtomic
{
	public static class Log
	{
		public static List<string> metrics = new List<string>();

		public static void CustomMetric(string name, string group)
		{
			metrics.Add(name + "/" + group);
		}
	}
}
