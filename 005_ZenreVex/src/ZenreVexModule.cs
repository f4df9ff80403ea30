/*
 * Starts the application. It logs available memory, registers a memory logger and monitor, then
 * initialises the feature modules in a fixed order, registers the HUD controller and the marked
 * hands provider, and checks the user's packs. OverrideMetadata separately sets WPF-wide defaults:
 * tooltips that stay open and a Roboto font from resources for flow documents and text blocks.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Database.Services;
using ZenreVex.PopupHudEditor;
using ZenreVex.Telemetry;
using HudBase;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex
{
	public class ZenreVexModule
	{
		public void Initialize(IEventAggregator eventAggregator = null)
		{
			LogSessions.Main.EnterMethod("ZenreVexModule.Initialize");

			// Trace.Close flushes and closes the System.Diagnostics.Trace listeners before any
			// module starts.
			Trace.Close();

			LogSessions.Main.LogMessage("Creating memory provider...");
			Telemetric.Main.TrackMetric(TeleMetrics.AvailableMemoryMb,
				new MemoryProvider(LogSessions.Main).GetAvailableMemoryMb());
			LogSessions.Main.LogMessage("Memory counter created");

			Workflow.RegisterInstance(new MemoryLogger().Start());
			Workflow.RegisterInstance(new MemoryMonitor(new ImportMemoryLimitPolicy(8000), 10000, LogSessions.Main).Start());

			// The global:: prefix picks the top-level Common namespace. Without it, Common here
			// resolves to ZenreVex.Common, which is initialised on the next line.
			new global::Common.CommonModule().Initialize(eventAggregator);
			new Common.CommonModule().Initialize();
			new Model.ModelModule().Initialize();
			new Database.DatabaseModule().Initialize();

			new EditorModule().Initialize();

			new Replayer.ReplayerModule().Initialize();
			new Import.ImportModule().Initialize();
			new DataView.DataViewModule().Initialize();
			new LicenseModule().Initialize();

			// The controller is registered before HudModule initialises, so it is already in
			// Workflow when that module runs.
			Workflow.RegisterInstance(new HudBaseController());
			new Hud.HudModule().Initialize();

			PacksProvider.CheckUserPacksIds();

			new RangeResearch.RangeResearchModule().Init();

			// UsedPacksIds is read after CheckUserPacksIds; when it is null, the null-conditional
			// passes null to the log.
			LogSessions.Main.LogString("PacksProvider.UsedPacksIds", PacksProvider.UsedPacksIds?.AggregateToStr(", "));

			Workflow.RegisterInstance<Database.IMarkedHandsProvider>(new Database.MarkedHandsProvider().Load());

			LogSessions.Main.LeaveMethod("ZenreVexModule.Initialize");
		}

		/// <summary>
		/// WPF lets a type's metadata for a dependency property be overridden only once, so a
		/// second call to this method throws.
		/// </summary>
		public static void OverrideMetadata()
		{
			// Int32.MaxValue as the show duration keeps a tooltip open for as long as the pointer
			// stays over it.
			ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject),
				new FrameworkPropertyMetadata(Int32.MaxValue));

			var fontFamily = new FontFamily(new Uri("pack://application:,,,/obteTia;component/"),
				@"./Resources/Roboto/#Roboto");

			System.Windows.Documents.TextElement.FontFamilyProperty.OverrideMetadata(typeof(FlowDocument),
				new FrameworkPropertyMetadata(fontFamily));
			TextBlock.FontFamilyProperty.OverrideMetadata(typeof(TextBlock),
				new FrameworkPropertyMetadata(fontFamily));
		}
	}
}
