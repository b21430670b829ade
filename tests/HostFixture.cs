using System;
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
		/// <summary>A private field or property of a form, for what the screen shows.</summary>
		public static T Field<T>(object o, string name)
		{
			var t = o.GetType();
			var f = t.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
			return (T)f.GetValue(o);
		}
	}
}
