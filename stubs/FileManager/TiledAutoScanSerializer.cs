// Stand-in for the main program's record of a tiled AutoScan (FileManager.TiledAutoScanSerializer):
// the scan area, tile grid, per-tile files and results, written as XML by the tiled window.
using System;
using System.Collections;
using System.Drawing;

namespace FileManager
{
	public class TiledAutoScanSerializer
	{
		public int Completed;
		public float StartX, StartY, AreaWidth, AreaHeight;

		public void Initialize(ref string scanName, string pixelTrainFile, string imageFolder, RectangleF scanArea,
			Size tileGrid, SizeF tilePitch, int capPosID, PointF capMicronPos, float capSize, Point startPx, Point endPx)
		{ throw new NotImplementedException(); }
		public string GetTileFilename(int col, int row, ref bool analyzeTile, ref int scansDone, ref int scansLeft, ref int tilesLeft)
		{ throw new NotImplementedException(); }
		public void SetTileScanDetails(int col, int row, int selected, int firstRegionIndex, int regionCount, float tileTime, float tileZ)
		{ throw new NotImplementedException(); }
		public void SetTileSelectedRegions(int col, int row, int selectedCount)
		{ throw new NotImplementedException(); }
		public void GetTilesViewedAndSelected(ref ArrayList tiles)
		{ throw new NotImplementedException(); }
		public bool GetTileScanDetails(int col, int row, ref string tileFile, ref int firstRegion, ref int lastRegion,
			ref float tileTime, ref PointF tilePoint, ref float tileZ, ref int selectedCount)
		{ throw new NotImplementedException(); }
		public bool GetTileScanDetails(int col, int row, ref int firstRegion, ref int lastRegion, ref int selectedCount)
		{ throw new NotImplementedException(); }
		public int GetTilesWithSelectedRegions()
		{ throw new NotImplementedException(); }
	}
}
