using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace ObserveTools
{
	/// <summary>
	/// Summary description for RulerControl.
	/// </summary>
	public class RulerControl : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		protected int _PixelsPerMicron = 5;


		public RulerControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackColor = System.Drawing.SystemColors.Info;
            this.Name = "RulerControl";
            this.Size = new System.Drawing.Size(216, 40);
            this.Load += new System.EventHandler(this.RulerControl_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.RulerControl_Paint);

        }
        #endregion

		public int PixelsPerMicron
		{
			get
			{
				return _PixelsPerMicron;
			}
			set
			{
				_PixelsPerMicron = value;
			}
		}
		private void RulerControl_Load(object sender, System.EventArgs e)
		{
		
		}

		private void RulerControl_Paint(object sender, PaintEventArgs e)
		{
			// Without a positive scale no tick can be placed, and the loops below would not end.
			if (PixelsPerMicron <= 0)
				return;
			Graphics g = e.Graphics;
            Pen p = new Pen(Color.Black);
            p.Color = Color.Black;
			p.Width =3;
			g.DrawRectangle ( p, 0, 0, Width, Height);
			int i;
			for (i = 0; i< Width; i+=PixelsPerMicron)
			{
				g.DrawLine( p, i, 0, i, 10);
			}
			int microns = 1;
			// Labels step by 10 microns only when a 10-micron span fits inside the control. For
			// example, at 5 px per micron and a width of 216, the labels are 0, 10, 20, 30, 40 at
			// x = 0, 50, 100, 150, 200.
			if (PixelsPerMicron*10 < Width )
				microns =10;


			for (i = 0; i< Width; i+=PixelsPerMicron*10)
			{
				g.DrawLine( p, i, 0, i, 20);
			}

            Pen ph = new Pen(Color.Red);
			Font f = new Font("Arial",8);

			SolidBrush b = new SolidBrush(Color.Red);
			int count = 0;
			// The -5 offset roughly centres each label under its tick, so the first label sits
			// partly outside the left edge.
			for (i = 0; i< Width; i+=(PixelsPerMicron*microns))
			{
				g.DrawString( (count*microns).ToString(), f, b, i-5, 25);
				count ++;
			}
			p.Dispose();
			ph.Dispose();
			f.Dispose();
			b.Dispose();

		}
	}
}
