// What the tests share: a host session on a fresh stand-in, commands run as the host runs them.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public sealed class Play : IDisposable
	{
		readonly HostSession session = new HostSession();

		public Play(string scene) { session.Start(scene); }

		public Play Do(params string[] commands)
		{
			foreach (string c in commands)
			{
				string reply = session.Run(c);
				Assert.False(reply != null && (reply.StartsWith("no ") || reply.StartsWith("unknown")), c + ": " + reply);
			}
			return this;
		}

		public bool Shows(string text) { return StandInGUI.Drawn.Any(c => c.Text == text); }
		public string Screen { get { return StandInGUI.Describe(); } }

		public void Dispose() { session.Dispose(); }
	}

	[CollectionDefinition("app", DisableParallelization = true)]
	public class AppCollection { }
}
