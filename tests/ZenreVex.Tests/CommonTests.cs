using System;
using System.Net;
using System.Net.Sockets;
using ClientServerCommon;
using Common;
using Common.CompositeEvents;
using Gurock.SmartInspect;
using Microsoft.Practices.Prism.Events;
using Xunit;

namespace ZenreVex.Tests
{
	public class CommonTests
	{
		[Fact]
		public void SingleFileObject_SavedThenLoadedBack()
		{
			using (new TempDirectory())
			{
				// CommonModule also registers WPF dialogs, which don't load under Mono: register its bus alone.
				Workflow.RegisterInstance<IEventAggregator>(Workflow.EventAggregator);
				var changed = 0;
				Action<ConfigDatabaseConnection> onChanged = c => changed++;
				Workflow.GetEvent<SingletonChanged<ConfigDatabaseConnection>>().Subscribe(onChanged);

				ConfigDatabaseConnection.I = null;
				var config = ConfigDatabaseConnection.I;
				config.DatabaseName = "tracker_test";
				config.ServerConnection = new ServerConnection { Host = "127.0.0.1", Port = 5432, User = "postgres", Password = "postgres" };
				config.Save();

				// A save whose serialization fails leaves the saved file as it was, with either saver.
				var path = System.IO.Path.Combine("Config", "ConfigDatabaseConnection.cg");
				var saved = System.IO.File.ReadAllBytes(path);
				Assert.ThrowsAny<Exception>(() => new SaveLoadObjectProto().SaveObject(path, new System.Collections.Hashtable { { 1, 2 } }));
				Assert.Equal(saved, System.IO.File.ReadAllBytes(path));
				Assert.ThrowsAny<Exception>(() => new SaveLoadObjectXML().SaveObject(path, new System.Collections.Hashtable { { 1, 2 } }));
				Assert.Equal(saved, System.IO.File.ReadAllBytes(path));

				ConfigDatabaseConnection.I = null;
				var loaded = ConfigDatabaseConnection.I;

				Assert.NotSame(config, loaded);
				Assert.Equal("tracker_test", loaded.DatabaseName);
				Assert.Equal(5432, loaded.ServerConnection.Port);
				Assert.Equal(1, changed);
			}
		}

		public class TestEvent : CompositePresentationEvent<string> { }

		[Fact]
		public void Workflow_EventBus_DeliversUntilUnsubscribed()
		{
			Workflow.RegisterInstance<IEventAggregator>(new EventAggregator());
			var received = "";
			Action<string> handler = s => received += s;

			Workflow.GetEvent<TestEvent>().Subscribe(handler);
			Workflow.GetEvent<TestEvent>().Publish("a");
			Workflow.GetEvent<TestEvent>().Unsubscribe(handler);
			Workflow.GetEvent<TestEvent>().Publish("b");

			Assert.Equal("a", received);
		}

		[Fact]
		public void EncryptedMessageSender_RequestKey_FalseWhenServerRefuses()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();

			var sender = new EncryptedMessageSender(new MessageSenderClient("127.0.0.1", port, 2000), new Session(SiAuto.Si, "Test"),
				new ClientPacketHeader("fp", null, null, "machine", new string[0], "1.0.0.0"), null);

			Assert.False(sender.RequestKey());
		}

		[Fact]
		public void ExpirableHashSet_DropsExpiredItems()
		{
			var set = new ExpirableHashSet<int>(t => t.AddMilliseconds(100));
			set.AddExpirable(1);
			Assert.True(set.Contains(1));
			System.Threading.Thread.Sleep(200);
			Assert.False(set.Contains(1));
		}

		// Numbers read out of a text keep repeats and digits that an earlier number shares; a packed date (year since
		// 2010 above nine bits of day) moved on past the year's end gives the next year's day.
		[Fact]
		public void NumbersInText_AndPackedDates_KeepEveryValue()
		{
			Assert.Equal(new[] { 1, 12, 1 }, "1 of 12, 1".GetOnlyNumeric());
			Assert.Equal(new DateTime(2022, 1, 6), ZenreVex.Common.DateExtensions.ToDateTime(ZenreVex.Common.DateExtensions.IncrementDays((11 << 9) | 360, 10)));
		}
	}
}
