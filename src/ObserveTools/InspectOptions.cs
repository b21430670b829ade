using System;
using System.Windows.Forms;
using P3API;

namespace ObserveTools
{
	/// <summary>
	/// The Inspect Options dialog.
	/// </summary>
	public class InspectOptions : System.Windows.Forms.Form
	{
		public InspectOptions(P3api api, UserControlObserveTools1 owner, inspectOptionPages page)
		{
			throw new NotImplementedException();
		}
	}
}
