/*
 * Fetches the update package from the file server over a raw TCP connection and hands control to
 * the installer. DownloadUpdateAsync sends a length-prefixed request, reads the package length,
 * then writes exactly that many bytes to update.zip while reporting progress to the observer.
 * DownloadAndUpdate then creates a marker file, starts installupdate.exe and shuts the application
 * down, or shows any error in a dialog.
 */
using Common;

using ZenreVex.Common;

using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace ZenreVex
{
	public class UpdateHelper
	{
		public async static Task DownloadUpdateAsync(IDownloadProgressObserver observer)
		{
			observer.OnDownloadStarted();

			using (var client = new TcpClient(ServersProvider.ServerInfo.ServerIp, ServersProvider.ServerInfo.FileRequestPort))
			{
				using (var stream = client.GetStream())
				{
					byte[] bytes = ProtoHelper.SerializeWithLengthPrefix(new ClientServerCommon.LastUpdateFileRequest
					{ Header = Workflow.Get<ClientServerCommon.EncryptedMessageSender>().Header }, ClientServerCommon.TypeIdHelper
						.GetTypeId(new ClientServerCommon.LastUpdateFileRequest()));

					await Task.Factory.StartNew(() => stream.WriteWithLengthPrefix(bytes));

					int packageSize = await Task<int>.Factory.StartNew(() => stream.ReadLengthPrefix());

					observer.OnDownloadSizeKnown(packageSize);

					var buffer = new byte[1024];
					int read;
					int downloaded = 0;

					using (var stream1 = File.Create("update.zip"))
						while (downloaded < packageSize)
						{
							// Asks only for what is still missing, so bytes after the package are
							// never consumed. For example, a 2500-byte package is read in chunks
							// of at most 1024, 1024 and 452.
							read = await stream.ReadAsync(buffer, 0, Math.Min(packageSize - downloaded, buffer.Length));

							if (read > 0)
							{
								stream1.Write(buffer, 0, read);
								downloaded += read;
								observer.OnBytesReceived(read);
							}
							else
								throw new IOException("Connection closed before the update package was fully received.");
						}

					observer.OnDownloadCompleted();
				}
			}
		}

		public async static Task DownloadAndUpdate(IDownloadProgressObserver observer)
		{
			try
			{
				await DownloadUpdateAsync(observer);

				// This step, the installer start and the shutdown run only after a complete
				// download, because any exception jumps to a catch.
				FileHelper.CreateIfNotExists("updaterequested");

				Process.Start("installupdate.exe");
                
				ApplicationHelper.ShutDown();
			}
			catch (AggregateException ex)
			{
				if (ex.InnerExceptions.Count > 0)
					Workflow.Get<IMessageDialogService>().ShowOkDialog(ex.InnerExceptions[0].ToString());
			}
			catch (Exception ex)
			{
				Workflow.Get<IMessageDialogService>().ShowOkDialog(ex.ToString());
			}
		}
	}
}
