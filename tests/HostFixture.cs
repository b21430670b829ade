using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using XTHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace XT.Tests
{
	/// <summary>Starts the example host on a fresh data folder and pumps its messages.</summary>
	public static class Host
	{
		public static MainForm Start()
		{
			string data = Path.Combine(Path.GetTempPath(), "xt-tests", Guid.NewGuid().ToString("N"));
			MainForm form = new MainForm(data);
			form.Show();
			Pump();
			return form;
		}
		public static void Pump()
		{
			for (int i = 0; i < 5; i++) Application.DoEvents();
		}
		/// <summary>Pumps messages until the form's worker threads (the named Thread fields) have
		/// ended: they go on drawing and listing after clearing the running flag.</summary>
		public static void WaitForThreads(object form, params string[] threadFields)
		{
			var sw = System.Diagnostics.Stopwatch.StartNew();
			foreach (string name in threadFields)
			{
				var t = Field<System.Threading.Thread>(form, name);
				while (t != null && t.IsAlive && sw.Elapsed.TotalSeconds < 120) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
			}
			Pump();
		}
		/// <summary>Runs act while closing every message box it shows with the given answer;
		/// returns the texts of those message boxes.</summary>
		public static List<string> AnswerMessageBoxes(Action act, DialogResult answer = DialogResult.OK)
		{
			var texts = new List<string>();
			var timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				foreach (Form f in new ArrayList(Application.OpenForms))
				{
					if (!f.GetType().FullName.Contains("MessageBox")) continue;
					texts.Add(Field<string>(f, "msgbox_text"));
					f.DialogResult = answer;
					f.Close();
				}
			};
			timer.Start();
			try { act(); Pump(); }
			finally { timer.Stop(); timer.Dispose(); }
			return texts;
		}
		/// <summary>A private field or property of a form, for what the screen shows.</summary>
		public static T Field<T>(object o, string name)
		{
			for (var t = o.GetType(); t != null; t = t.BaseType)
			{
				var f = t.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
				if (f != null) return (T)f.GetValue(o);
			}
			throw new ArgumentException(name);
		}
	}
}
