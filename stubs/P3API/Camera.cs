// Stand-in for the instrument's camera and the main program's image service (api.image):
// the camera frame is the field of view of the slide image in the data folder at the stage
// position and the current objective's scale, brightened by the exposure and dimmed by the
// magnification as the turret and magnifier stand-ins assume (the 2x objective as reference).
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using CommonTypesParms;
using FileManager;

namespace P3API
{
	public partial class P3api
	{
		/// <summary>Stage rectangle (microns) that slide.png covers, and its microns per pixel.</summary>
		public const float SlideImageX0 = 10000, SlideImageY0 = 5000, SlideImageMicronsPerPixel = 10;
		private Bitmap slideImage;
		private float[] stageCoefficients;

		/// <summary>Microns per camera pixel for the current objective (StageSpecification.xml).</summary>
		public float CameraScale()
		{
			if (stageCoefficients == null)
				stageCoefficients = StageCoefficients();
			return stageCoefficients[hardware.CurrentObjective] / (hardware.LensMagnifier ? 1.5f : 1f);
		}
		private float[] StageCoefficients()
		{
			stageSerializer s;
			using (FileStream fs = File.OpenRead(files.GetXMLFilename(XMLFile.stageSpecification, false)))
				s = (stageSerializer)new System.Xml.Serialization.XmlSerializer(typeof(stageSerializer)).Deserialize(fs);
			return new float[] { s.CoefficientObjective2X, s.CoefficientObjective4X, s.CoefficientObjective10X, s.CoefficientObjective20X,
				s.CoefficientObjective40X, s.CoefficientObjective60X, s.CoefficientObjective100X };
		}

		/// <summary>The live camera frame at the current stage position.</summary>
		public Bitmap GrabFrame()
		{
			if (slideImage == null)
				slideImage = new Bitmap(Path.Combine(files.DataFolder, "slide.png"));
			float scale = CameraScale();
			float x0 = hardware.StageX - CameraWidth / 2f * scale, y0 = hardware.StageY - CameraHeight / 2f * scale;
			RectangleF src = new RectangleF((x0 - SlideImageX0) / SlideImageMicronsPerPixel, (y0 - SlideImageY0) / SlideImageMicronsPerPixel,
				CameraWidth * scale / SlideImageMicronsPerPixel, CameraHeight * scale / SlideImageMicronsPerPixel);
			Bitmap frame = new Bitmap(CameraWidth, CameraHeight, PixelFormat.Format24bppRgb);
			float light = HardwareMgr.Magnifications[0] / HardwareMgr.Magnifications[hardware.CurrentObjective] / (hardware.LensMagnifier ? 2.25f : 1f);
			float gain = Math.Min(4f, hardware.Exposure / 0.02f * (1 + hardware.Gain / 100f) * light);
			using (Graphics g = Graphics.FromImage(frame))
			using (ImageAttributes ia = new ImageAttributes())
			{
				g.Clear(Color.Black);
				ColorMatrix cm = new ColorMatrix();
				cm.Matrix00 = cm.Matrix11 = cm.Matrix22 = gain;
				ia.SetColorMatrix(cm);
				g.DrawImage(slideImage, new Rectangle(0, 0, CameraWidth, CameraHeight), src.X, src.Y, src.Width, src.Height, GraphicsUnit.Pixel, ia);
			}
			return frame;
		}

		/// <summary>Grabs a frame for saving (the arguments select camera options not modelled here).</summary>
		public Bitmap SaveImage(int a, int b) { return GrabFrame(); }

		/// <summary>Header values of a frame grabbed now: scale, the stage point of its top-left pixel, objective.</summary>
		public ImagePropValues GetImagePropValues()
		{
			float scale = CameraScale();
			ImagePropValues v = new ImagePropValues();
			v.scale = scale;
			v.stagex = hardware.StageX - CameraWidth / 2f * scale;
			v.stagey = hardware.StageY - CameraHeight / 2f * scale;
			string lens = "";
			int slot = 0;
			hardware.GetCurrentLens(ref slot, ref lens);
			v.name = "Snapshot";
			v.objective = "Objective " + lens;
			return v;
		}

		/// <summary>Mean brightness (0-255) of the camera frame.</summary>
		public void GetFocusBrightness(ref float focus, ref float brightnessIndex)
		{
			using (Bitmap f = GrabFrame())
			{
				long sum = 0; int n = 0;
				for (int y = 0; y < f.Height; y += 8)
					for (int x = 0; x < f.Width; x += 8) { Color c = f.GetPixel(x, y); sum += (c.R + c.G + c.B) / 3; n++; }
				brightnessIndex = (float)sum / n;
			}
		}
		/// <summary>The main program hands the exposure auto-brightness reached to the panel.</summary>
		public event Action<float> AutoBrightnessDone;
		/// <summary>Sets the exposure so that the frame's brightness index meets the target.</summary>
		public void AutoBrightness(float targetIndex, int mode)
		{
			float min = 0, max = 0, inc = 0, delta = 0; bool lin = false;
			GetBrightnessRange(ref min, ref max, ref inc, ref lin, ref delta);
			for (int i = 0; i < 8; i++)
			{
				float f = 0, idx = 0;
				GetFocusBrightness(ref f, ref idx);
				if (Math.Abs(idx - targetIndex) < 1) break;
				// A black frame gives no ratio: lengthen the exposure tenfold and look again.
				float e = Math.Max(min, hardware.Exposure);
				hardware.Exposure = Math.Max(min, Math.Min(max, idx > 0 ? e * targetIndex / idx : e * 10));
			}
			if (AutoBrightnessDone != null) AutoBrightnessDone(hardware.Exposure);
		}

		/// <summary>True while the host's movie recorder runs.</summary>
		public bool AviRunning;
		public bool IsAviRunning() { return AviRunning; }
	}

	/// <summary>Image settings and saving with the header tags (api.image).</summary>
	public class ImageMgr
	{
		private readonly P3api api;
		public ImageMgr(P3api api) { this.api = api; }
		public bool ImageAnnotations;
		public Font ImageAnnotationFont = new Font("Arial", 10);
		public Color ImageAnnotationColor = Color.Yellow;
		private imageFileExtensions ext = imageFileExtensions.JPG, lastExt = imageFileExtensions.JPG;
		public imageFileExtensions ImageFileExtension { get { return ext; } set { lastExt = ext; ext = value; } }
		public void RevertLastImageFileExtension() { ext = lastExt; }

		/// <summary>Saves the image in the format its name gives, with the header as ASCII tags
		/// (where the platform writes them).</summary>
		public bool SaveImageToFile(string path, Image img, ImagePropValues props)
		{
			SetTag(img, PropertyTagId.ObjectiveScale, props.scale.ToString());
			SetTag(img, PropertyTagId.ObjectiveX, props.stagex.ToString());
			SetTag(img, PropertyTagId.ObjectiveY, props.stagey.ToString());
			SetTag(img, PropertyTagId.ImageName, props.name);
			SetTag(img, PropertyTagId.ImageNotes, props.notes);
			SetTag(img, PropertyTagId.ObjectiveName, props.objective);
			string e = Path.GetExtension(path).ToLowerInvariant();
			ImageFormat f = e == ".bmp" ? ImageFormat.Bmp : e == ".tif" ? ImageFormat.Tiff : e == ".png" ? ImageFormat.Png : ImageFormat.Jpeg;
			img.Save(path, f);
			return true;
		}
		private static void SetTag(Image img, PropertyTagId id, string text)
		{
			try
			{
				PropertyItem p = (PropertyItem)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(PropertyItem));
				p.Id = (int)id;
				p.Type = 2;
				p.Value = Encoding.ASCII.GetBytes((text ?? "") + "\0");
				p.Len = p.Value.Length;
				img.SetPropertyItem(p);
			}
			catch (Exception) { }
		}
	}

	/// <summary>The image header tags the main program writes (ASCII).</summary>
	public enum PropertyTagId
	{
		ImageName = 0x22B9, ImageNotes = 0x22BA, ObjectiveX = 0x22BE, ObjectiveY = 0x22BF,
		ObjectiveScale = 0x22C0, ObjectiveName = 0x22C1
	}
}
