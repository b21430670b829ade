// The main program's movie recorder, as the example host plays it: while running it takes a
// camera frame every Interval ms and on Stop writes the frames to the file as an uncompressed
// AVI (RIFF, one 24-bit DIB video stream with an index).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace XTHost
{
	public class MovieRecorder
	{
		private readonly Func<Bitmap> grab;
		private readonly Timer timer = new Timer { Interval = 200 };
		private readonly List<byte[]> frames = new List<byte[]>();
		private FileStream file;
		private int width, height;
		public bool Running { get { return file != null; } }
		public int FrameCount { get { return frames.Count; } }

		public MovieRecorder(Func<Bitmap> grab)
		{
			this.grab = grab;
			timer.Tick += (s, e) => TakeFrame();
		}

		/// <summary>Opens the file and takes the first frame; false (with the reason) when the file cannot be created.</summary>
		public bool Start(string path, out string error)
		{
			error = null;
			try { file = new FileStream(path, FileMode.Create, FileAccess.Write); }
			catch (Exception ex) { error = ex.Message; return false; }
			frames.Clear();
			TakeFrame();
			timer.Start();
			return true;
		}

		private void TakeFrame()
		{
			using (Bitmap f = grab())
			{
				width = f.Width; height = f.Height;
				int stride = (width * 3 + 3) & ~3;
				byte[] dib = new byte[stride * height];
				BitmapData d = f.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
				for (int y = 0; y < height; y++)	// DIB rows run bottom-up
					System.Runtime.InteropServices.Marshal.Copy(d.Scan0 + y * d.Stride, dib, (height - 1 - y) * stride, width * 3);
				f.UnlockBits(d);
				frames.Add(dib);
			}
		}

		public void Stop()
		{
			timer.Stop();
			using (BinaryWriter w = new BinaryWriter(file))
			{
				int n = frames.Count, size = n == 0 ? 0 : frames[0].Length, rate = 1000 / timer.Interval;
				int movi = 4 + n * (8 + size), hdrl = 4 + (8 + 56) + 8 + 4 + (8 + 56) + (8 + 40);
				Chunk(w, "RIFF", 4 + (8 + hdrl) + (8 + movi) + (8 + 16 * n)); Tag(w, "AVI ");
				Chunk(w, "LIST", hdrl); Tag(w, "hdrl");
				Chunk(w, "avih", 56);
				Ints(w, 1000000 / rate, size * rate, 0, 0x10, n, 0, 1, size, width, height, 0, 0, 0, 0);
				Chunk(w, "LIST", 4 + (8 + 56) + (8 + 40)); Tag(w, "strl");
				Chunk(w, "strh", 56); Tag(w, "vids"); Tag(w, "DIB ");
				Ints(w, 0, 0, 0, 1, rate, 0, n, size, -1, 0);
				w.Write((short)0); w.Write((short)0); w.Write((short)width); w.Write((short)height);
				Chunk(w, "strf", 40);
				Ints(w, 40, width, height); w.Write((short)1); w.Write((short)24); Ints(w, 0, size, 0, 0, 0, 0);
				Chunk(w, "LIST", movi); Tag(w, "movi");
				foreach (byte[] f in frames) { Chunk(w, "00db", size); w.Write(f); }
				Chunk(w, "idx1", 16 * n);
				for (int i = 0; i < n; i++) { Tag(w, "00db"); Ints(w, 0x10, 4 + i * (8 + size), size); }
			}
			file = null;
		}

		private static void Tag(BinaryWriter w, string fourcc) { w.Write(Encoding.ASCII.GetBytes(fourcc)); }
		private static void Chunk(BinaryWriter w, string fourcc, int size) { Tag(w, fourcc); w.Write(size); }
		private static void Ints(BinaryWriter w, params int[] v) { foreach (int i in v) w.Write(i); }
	}
}
