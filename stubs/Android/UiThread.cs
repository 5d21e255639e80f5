// Stand-in for Android's main looper: the one UI thread with its post queue.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Android.Host
{
	public static class UiThread
	{
		static readonly object gate = new object();
		static readonly Queue<Action> queue = new Queue<Action>();
		static Thread thread;
		static DateTime lastActive = DateTime.UtcNow;
		static int running, busy;
		internal static event Action<Exception> Error;
		internal static Action AfterEach;

		static bool IsCurrent { get { return Thread.CurrentThread == thread; } }

		public static void Post(Action a)
		{
			lock (gate)
			{
				if (thread == null)
				{
					thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
					thread.Start();
				}
				queue.Enqueue(a);
				lastActive = DateTime.UtcNow;
				Monitor.PulseAll(gate);
			}
		}

		public static void Run(Action a)
		{
			if (IsCurrent) a(); else Post(a);
		}

		// Runs a on the UI thread and waits for it; exceptions come back to the caller.
		public static T Invoke<T>(Func<T> f)
		{
			if (IsCurrent) return f();
			T r = default(T); Exception ex = null;
			var done = new ManualResetEventSlim();
			Post(() => { try { r = f(); } catch (Exception e) { ex = e; } finally { done.Set(); } });
			done.Wait();
			if (ex != null) throw ex;
			return r;
		}

		public static void Invoke(Action a) { Invoke<object>(() => { a(); return null; }); }

		// Waits until the queue is empty, no UI or tracked work runs, no pool work waits to start, and that has lasted quietMs.
		public static void WaitIdle(int quietMs = 150, int timeoutMs = 30000)
		{
			var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
			while (DateTime.UtcNow < end)
			{
				lock (gate)
				{
					if (queue.Count > 0 || running > 0 || busy > 0 || ThreadPool.PendingWorkItemCount > 0) lastActive = DateTime.UtcNow;
					else if ((DateTime.UtcNow - lastActive).TotalMilliseconds >= quietMs) return;
				}
				Thread.Sleep(20);
			}
		}

		// Work off the UI thread that the device waits for: tasks the app starts, and HTTP fetches.
		internal static void Busy(int delta)
		{
			lock (gate)
			{
				busy += delta;
				lastActive = DateTime.UtcNow;
			}
		}

		// Each message runs as a task on the Tracker, so tasks the app starts from it are tracked too.
		static void Guard(Action a)
		{
			if (a == null) return;
			var t = new Task(a);
			t.RunSynchronously(Tracker.Instance);
			if (t.Exception == null) return;
			if (Error != null) Error(t.Exception.InnerException); else Console.WriteLine(t.Exception.InnerException);
		}

		sealed class Tracker : TaskScheduler
		{
			internal static readonly Tracker Instance = new Tracker();

			protected override void QueueTask(Task task)
			{
				Busy(1);
				ThreadPool.UnsafeQueueUserWorkItem(_ => { try { TryExecuteTask(task); } finally { Busy(-1); } }, null);
			}

			protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return TryExecuteTask(task); }
			protected override IEnumerable<Task> GetScheduledTasks() { return new Task[0]; }
		}

		static void Loop()
		{
			while (true)
			{
				Action a;
				lock (gate)
				{
					while (queue.Count == 0) Monitor.Wait(gate);
					a = queue.Dequeue();
					running = 1;
				}
				Guard(a);
				Guard(AfterEach);
				lock (gate) { running = 0; lastActive = DateTime.UtcNow; }
			}
		}
	}
}
