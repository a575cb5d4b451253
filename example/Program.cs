using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start, the Unity player's part: registers the scenes, loads scene 0 and steps frames of
/// 1/60 s paced to the wall clock (HOST_FAST=1: as fast as possible, and only while a command
/// needs them), playing the commands typed on standard input one a line (see Commands.Run;
/// "quit" or the end of input ends the run).
/// </summary>
static class Program
{
	static void Main()
	{
		bool fast = Environment.GetEnvironmentVariable("HOST_FAST") == "1";
		BlockingCollection<string> lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		Stopwatch clock = Stopwatch.StartNew();
		long frames = 0;
		Action<int> step = n =>
		{
			for (int i = 0; i < n && !Host.quitRequested; i++)
			{
				Host.Step();
				long ahead = ++frames * 1000 / 60 - clock.ElapsedMilliseconds;
				if (!fast && ahead > 0) Thread.Sleep((int)ahead);
			}
		};

		SceneBuilders.RegisterAll();
		Host.Start(0);
		while (!Host.quitRequested)
		{
			string command;
			if (!(fast ? lines.TryTake(out command, -1) : lines.TryTake(out command)))
			{
				if (lines.IsCompleted) break;
				step(1);
				continue;
			}
			if (command.Trim() == "quit") break;
			Console.WriteLine(Commands.Run(command, step));
			Console.WriteLine();
			Console.Out.Flush();
		}
		// Quitting destroys the kept objects too (PlayGameManager saves the cloud state on its way out).
		if (!Host.quitRequested) Application.Quit();
		Host.Reset();
	}
}
