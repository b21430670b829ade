// Stand-in for the main program's record of a tiled AutoScan (FileManager.TiledAutoScanSerializer):
// the scan area, tile grid, per-tile files and results, written as XML by the tiled window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace FileManager
{
	/// <summary>One tile of the grid: its image file, where it lies, what the scan found on it
	/// (regions FirstRegion .. FirstRegion + RegionCount - 1 of the scan) and how many are selected.</summary>
	public class TileRecord
	{
		public int Col, Row;
		public float CenterX, CenterY;
		public string File;
		public int Scanned, FirstRegion, RegionCount, SelectedRegions;
		public float Time, Z;
		public bool Viewed;
	}

	public class TiledAutoScanSerializer
	{
		public string ScanName, PixelTrainFile;
		public DateTime Started;
		public int Completed;
		public float StartX, StartY, AreaWidth, AreaHeight;
		public int Cols, Rows;
		public float TileWidth, TileHeight;
		public int CapPosID;
		public float CapX, CapY, CapSize;
		public Point SelectionStart, SelectionEnd;
		public List<TileRecord> Tiles = new List<TileRecord>();

		/// <summary>Starts the record of a new scan; the scan is named by its start time, made unique
		/// within the image folder.</summary>
		public void Initialize(ref string scanName, string pixelTrainFile, string imageFolder, RectangleF scanArea,
			Size tileGrid, SizeF tilePitch, int capPosID, PointF capMicronPos, float capSize, Point startPx, Point endPx)
		{
			Started = DateTime.Now;
			string name = "TiledScan_" + Started.ToString("yyyyMMdd_HHmmss");
			scanName = name;
			for (int i = 2; System.IO.File.Exists(imageFolder + scanName + ".xml"); i++) scanName = name + "_" + i;
			ScanName = scanName;
			PixelTrainFile = pixelTrainFile;
			Completed = 0;
			StartX = scanArea.X; StartY = scanArea.Y; AreaWidth = scanArea.Width; AreaHeight = scanArea.Height;
			Cols = tileGrid.Width; Rows = tileGrid.Height;
			TileWidth = tilePitch.Width; TileHeight = tilePitch.Height;
			CapPosID = capPosID; CapX = capMicronPos.X; CapY = capMicronPos.Y; CapSize = capSize;
			SelectionStart = startPx; SelectionEnd = endPx;
			Tiles = new List<TileRecord>();
			for (int c = 0; c < Cols; c++)
				for (int r = 0; r < Rows; r++)
					Tiles.Add(new TileRecord { Col = c, Row = r, CenterX = StartX + (c + 0.5f) * TileWidth, CenterY = StartY + (r + 0.5f) * TileHeight, FirstRegion = -1 });
		}

		private TileRecord Tile(int col, int row)
		{
			return Tiles.Find(t => t.Col == col && t.Row == row);
		}

		/// <summary>Names the image of a tile being acquired (relative to the image folder) and
		/// counts the tiles acquired so far and those still to do.</summary>
		public string GetTileFilename(int col, int row, ref bool analyzeTile, ref int scansDone, ref int scansLeft, ref int tilesLeft)
		{
			TileRecord t = Tile(col, row);
			if (t == null) return null;
			t.File = string.Format("{0}_C{1}_R{2}.bmp", ScanName, col, row);
			analyzeTile = true;
			scansDone = Tiles.FindAll(x => x.File != null).Count;
			scansLeft = tilesLeft = Tiles.Count - scansDone;
			return t.File;
		}
		public void SetTileScanDetails(int col, int row, int selected, int firstRegionIndex, int regionCount, float tileTime, float tileZ)
		{
			TileRecord t = Tile(col, row);
			if (t == null) return;
			t.Scanned = selected; t.FirstRegion = firstRegionIndex; t.RegionCount = regionCount;
			t.Time = tileTime; t.Z = tileZ;
		}
		public void SetTileSelectedRegions(int col, int row, int selectedCount)
		{
			TileRecord t = Tile(col, row);
			if (t != null) t.SelectedRegions = selectedCount;
		}
		/// <summary>TileInfo of the tiles viewed or holding selected regions.</summary>
		public void GetTilesViewedAndSelected(ref ArrayList tiles)
		{
			tiles = new ArrayList();
			foreach (TileRecord t in Tiles)
				if (t.Viewed || t.SelectedRegions > 0) tiles.Add(new TileInfo { col = t.Col, row = t.Row, regSelected = t.SelectedRegions });
		}
		/// <summary>A scanned tile's file, regions, time, centre, focus and selection; the tile counts
		/// as viewed from then on. False for a tile not scanned.</summary>
		public bool GetTileScanDetails(int col, int row, ref string tileFile, ref int firstRegion, ref int lastRegion,
			ref float tileTime, ref PointF tilePoint, ref float tileZ, ref int selectedCount)
		{
			TileRecord t = Tile(col, row);
			if (t == null || t.Scanned == 0) return false;
			t.Viewed = true;
			tileFile = t.File;
			tileTime = t.Time; tileZ = t.Z;
			tilePoint = new PointF(t.CenterX, t.CenterY);
			return GetTileScanDetails(col, row, ref firstRegion, ref lastRegion, ref selectedCount);
		}
		public bool GetTileScanDetails(int col, int row, ref int firstRegion, ref int lastRegion, ref int selectedCount)
		{
			TileRecord t = Tile(col, row);
			if (t == null || t.Scanned == 0) return false;
			firstRegion = t.FirstRegion;
			lastRegion = t.FirstRegion + t.RegionCount - 1;
			selectedCount = t.SelectedRegions;
			return true;
		}
		public int GetTilesWithSelectedRegions()
		{
			return Tiles.FindAll(t => t.SelectedRegions > 0).Count;
		}
	}
}
