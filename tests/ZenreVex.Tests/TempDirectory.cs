using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Common;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Model;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
	[AttributeUsage(AttributeTargets.Method)]
	internal sealed class ModuleInitializerAttribute : Attribute { }
}

namespace ZenreVex.Tests
{
	/// <summary>
	/// Runs a test in a fresh working directory as the program's folder (Directories.Root, where the
	/// settings files are looked for anew), with no services registered, and restores the previous
	/// folder afterwards, dropping the services the test registered.
	/// </summary>
	public sealed class TempDirectory : IDisposable
	{
		private readonly string _previous = Environment.CurrentDirectory;
		private readonly string _root = Directories.Root;

		public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "zv-tests-" + Guid.NewGuid().ToString("N"));

		/// <summary>
		/// Once for the test assembly, as the program does at start: the protobuf subtypes are
		/// registered before anything is serialized, and telemetry stays on this machine.
		/// </summary>
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void InitializeOnce()
		{
			Microsoft.ApplicationInsights.Extensibility.TelemetryConfiguration.Active.DisableTelemetry = true;
			ModelModule.LoadProtoMetadata();
			// Telemetry reads the program's version from the exe in the folder of its first use.
			System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Telemetry.Telemetric).TypeHandle);
		}

		public TempDirectory()
		{
			Directory.CreateDirectory(Path);
			Environment.CurrentDirectory = Path;
			Directories.Root = Path;
			ForgetSettings();
			Workflow.Clear();
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = _previous;
			Directories.Root = _root;
			ForgetSettings();
			Workflow.Clear();
			try { Directory.Delete(Path, true); } catch (IOException) { }
		}

		/// <summary>
		/// Settings fix their file in the working directory of their first use and keep the loaded
		/// instance: both are dropped, so the next use reads the current folder.
		/// </summary>
		private static void ForgetSettings()
		{
			foreach (var type in LoadableTypes(typeof(ConfigNotes).Assembly).Concat(LoadableTypes(typeof(SingleFileObject<>).Assembly))
				.Where(x => x != null && x.BaseType != null && x.BaseType.IsGenericType && x.BaseType.GetGenericTypeDefinition() == typeof(SingleFileObject<>) && !x.ContainsGenericParameters))
			{
				typeof(SingleFileObject<>).MakeGenericType(type).GetField("_isRegistered", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
				foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Where(x => x.FieldType == type))
					field.SetValue(null, null);
			}
		}

		/// <summary>
		/// The types of an assembly, less those that name WPF types (Mono has no WPF).
		/// </summary>
		private static Type[] LoadableTypes(Assembly assembly)
		{
			try { return assembly.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types; }
		}
	}
}
