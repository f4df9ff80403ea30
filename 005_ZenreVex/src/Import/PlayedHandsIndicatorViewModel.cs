/*
 * Counts hero hands during auto-import and shows hands per hour. The rate is measured against a
 * stopwatch that runs only while the indicator is active. The first counted hand starts a
 * dispatcher timer, and each tick clears IsActive once no hand has arrived for InactiveIntervalMs.
 * Both handlers take the same lock.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;
using Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using Timer = System.Timers.Timer;

namespace ZenreVex.Import
{
	public class PlayedHandsIndicatorViewModel : ObservableObject
	{
		private readonly DispatcherTimer m_updateActiveTimer;
		public static int InactiveIntervalMs;
		public static int UpdateTimerIntervalMs;

		public bool IsVisible
		{
			get => isVisible;
			set
			{
				isVisible = value;
				RaisePropertyChanged("IsVisible");
			}
		}

		private bool isVisible;

		public bool IsActive
		{
			get => isActive;
			set
			{
				// Activity changes only start or stop the stopwatch and never reset it, so Speed
				// measures hands against total active time.
				if (!isActive && value)
					m_stopWatch.Start();

				if (isActive && !value)
					m_stopWatch.Stop();

				this.isActive = value;
				RaisePropertyChanged("IsActive");
			}
		}

		private bool isActive;

		public string ToolTip
		{
			get => this.ToolTipProperty;
			set
			{
				ToolTipProperty = value;
				RaisePropertyChanged("ToolTip");
			}
		}

		private string ToolTipProperty;

		public int HandsPlayed
		{
			get => handsPlayed;
			set
			{
				handsPlayed = value;
				RaisePropertyChanged("HandsPlayed");
			}
		}

		private int handsPlayed;

		public double Speed
		{
			get => speed;
			set
			{
				speed = value;
				RaisePropertyChanged("Speed");
			}
		}

		private double speed;

		private DateTime m_firstHandDateTime;
		private DateTime m_lastHandImportedDateTime;
		private Stopwatch m_stopWatch;
		public bool FirstHandPlayed;
		private object lockObject = new object();

		private AutoImportWorker autoImportWorker;

		/// <summary>
		/// Hands without a hero, and hands that arrive while the worker is not started, change
		/// nothing.
		/// </summary>
		public void OnHandAutoImported(Hand hand)
		{
			try
			{
				Monitor.Enter(lockObject);

				if (!hand.HasHero)
					return;

				if (AutoImportWorker.IsStarted)
				{
					// FirstHandPlayed ensures the Tick handler is attached and the timer started
					// only once.
					if (!FirstHandPlayed)
					{
						m_firstHandDateTime = DateTime.Now;

						FirstHandPlayed = true;

						m_updateActiveTimer.Interval = TimeSpan.FromMilliseconds(UpdateTimerIntervalMs);
						m_updateActiveTimer.Tick += (s, e) => { OnUpdateTimerTIck(); };

						m_updateActiveTimer.Start();
					}

					m_lastHandImportedDateTime = DateTime.Now;

					HandsPlayed++;

					// 30 hands with 0.5 active hours gives 60. For the first hand the stopwatch
					// has not started yet, because IsActive becomes true below, so Speed is 0.
					Speed = m_stopWatch.Elapsed.TotalSeconds > 0.5 ? Math.Round((double) HandsPlayed / m_stopWatch.Elapsed.TotalHours) : 0;

					IsActive = true;

					IsVisible = true;
				}
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
		}

		public void OnUpdateTimerTIck()
		{
			try
			{
				Monitor.Enter(lockObject);

				var inactiveTime = DateTime.Now - m_lastHandImportedDateTime;

				// With the defaults, the timer ticks every 30 s against a 150 s limit, so
				// inactivity shows between 150 s and 180 s after the last hand.
				if (inactiveTime.TotalMilliseconds >= InactiveIntervalMs)
				{
					IsActive = false;
				}
			}
			finally
			{
				Monitor.Exit(lockObject);
			}
		}

		public PlayedHandsIndicatorViewModel()
		{
			m_updateActiveTimer = new DispatcherTimer();
			m_stopWatch = new Stopwatch();
		}

		static PlayedHandsIndicatorViewModel()
		{
			InactiveIntervalMs = 150000;

			UpdateTimerIntervalMs = 30000;
		}
	}
}
