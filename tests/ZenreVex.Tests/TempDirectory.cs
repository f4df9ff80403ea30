using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZenreVex.Tests
{
	/// <summary>
	/// Runs a test in a fresh working directory (config files are saved under the working directory)
	/// and restores the previous one afterwards.
	/// </summary>
	public sealed class TempDirectory : IDisposable
	{
		private readonly string _previous = Environment.CurrentDirectory;

		public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "zv-tests-" + Guid.NewGuid().ToString("N"));

		public TempDirectory()
		{
			Directory.CreateDirectory(Path);
			Environment.CurrentDirectory = Path;
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = _previous;
			try { Directory.Delete(Path, true); } catch (IOException) { }
		}
	}
}
