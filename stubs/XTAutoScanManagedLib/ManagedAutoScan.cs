// Stand-in (working replacement) for the missing XTAutoScanManagedLib library (ManagedAutoScan.dll).
// Written from its callers in src/XTAutoScan (XTAutoScanForm, XTAutoScanTiledSetting,
// XTAutoScanTiledForm); it has only the members they use. Pixel, texture and morphology
// classifiers are Gaussian (mixture) models with diagonal covariance. Training files are
// plain text key=value lines written in the invariant culture; they hold the settings, the
// fitted models and the training samples (so CombineFiles can pool the samples and refit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace XTAutoScanManagedLib {
    public class XTPoint {
        public int x, y;
        public XTPoint(int x, int y) { this.x = x; this.y = y; }
    }

    public class ManagedRegion {
        public ArrayList points = new ArrayList();      // XTPoint, outline in pixels
        public ArrayList spots = new ArrayList();       // XTPoint, filled by the form
        public ArrayList spotsMicron = new ArrayList(); // PointF, filled by the form
        public ArrayList uvpoints = new ArrayList();    // PointF, filled by the form
        public XTPoint topPoint = new XTPoint(0, 0), endPoint = new XTPoint(0, 0);
        public int iBckRoi, SpotRadius, RegionBelongTo, RegionNum, Frame, ObjID;
        public bool InteriorFlag, CopiedActGroup, Selected;
        public double dProbability, Size;
        public void CalcBoundaries() { Box(out topPoint, out endPoint); }

        void Box(out XTPoint top, out XTPoint end) {
            int x0 = int.MaxValue, y0 = int.MaxValue, x1 = int.MinValue, y1 = int.MinValue;
            foreach (XTPoint p in points) { x0 = Math.Min(x0, p.x); y0 = Math.Min(y0, p.y); x1 = Math.Max(x1, p.x); y1 = Math.Max(y1, p.y); }
            if (points.Count == 0) x0 = y0 = x1 = y1 = 0;
            top = new XTPoint(x0, y0); end = new XTPoint(x1, y1);
        }

        /// <summary>exact: point in polygon (outline vertices count as inside); otherwise bounding box.</summary>
        public bool HitTest(XTPoint point, bool exact) {
            int n = points.Count;
            if (point == null || n == 0) return false;
            if (!exact) {
                XTPoint t, e; Box(out t, out e);
                return point.x >= t.x && point.x <= e.x && point.y >= t.y && point.y <= e.y;
            }
            bool inside = false;
            for (int i = 0, j = n - 1; i < n; j = i++) {
                XTPoint a = (XTPoint)points[i], b = (XTPoint)points[j];
                if (a.x == point.x && a.y == point.y) return true;
                if ((a.y > point.y) != (b.y > point.y) && point.x < (double)(b.x - a.x) * (point.y - a.y) / (b.y - a.y) + a.x)
                    inside = !inside;
            }
            return inside;
        }
    }

    public class ManagedPixelSetting {
        public float fLLROffset, fNumMode;
        public int iAreaInfluence, iMinROISize, iProcMode, iClasChoice, iDebugFlag;
        public XTPoint imageDim = new XTPoint(0, 0);
        public string ImageFile = "", TrainingFile = "";
        public bool bGetHoles;
        public long lMaxROISize, lMaxROICount; // pixels / count, 0 = no limit
    }

    public class ManagedSubImageSetting {
        public int iMinROISize, iSubImageSize, iClasChoice, iDebugFlag; public float fLLROffset, fNumMode; public string TrainingFile = "";
    }

    public class ManagedObjectSetting {
        public int iMinROISize, iClasChoice, iDebugFlag; public float fLLROffset, fNumMode; public string TrainingFile = "";
    }

    /// <summary>Mixture of Gaussians with diagonal covariance.</summary>
    class Gmm {
        public List<double> w = new List<double>();
        public List<double[]> m = new List<double[]>(), v = new List<double[]>();
        double[] cst; internal double[] buf;

        public void Prepare() {
            cst = new double[w.Count]; buf = new double[w.Count];
            for (int k = 0; k < w.Count; k++) {
                cst[k] = Math.Log(Math.Max(w[k], 1e-12));
                foreach (double vd in v[k]) cst[k] -= 0.5 * Math.Log(2 * Math.PI * vd);
            }
        }

        public double LogPdf(double[] f) {
            double best = double.NegativeInfinity;
            for (int k = 0; k < w.Count; k++) {
                double s = cst[k]; double[] mk = m[k], vk = v[k];
                for (int d = 0; d < mk.Length; d++) { double e = f[d] - mk[d]; s -= 0.5 * e * e / vk[d]; }
                buf[k] = s; if (s > best) best = s;
            }
            double sum = 0; for (int k = 0; k < w.Count; k++) sum += Math.Exp(buf[k] - best);
            return best + Math.Log(sum);
        }

        /// <summary>Same model with every variance multiplied (stands in for a class without samples).</summary>
        public Gmm Broad(double factor) {
            var g = new Gmm { w = new List<double>(w), m = new List<double[]>(m) };
            foreach (double[] vk in v) g.v.Add(Array.ConvertAll(vk, x => x * factor));
            g.Prepare(); return g;
        }

        static double Dist(double[] a, double[] b, double[] wt) {
            double s = 0; for (int d = 0; d < a.Length; d++) s += (a[d] - b[d]) * (a[d] - b[d]) * wt[d]; return s;
        }

        /// <summary>k-means++ seeds, nearest-seed assignment, then 10 EM iterations.</summary>
        public static Gmm Fit(List<double[]> X, int K, double[] floor, double[] wt, Random rnd) {
            int n = X.Count; K = Math.Max(1, Math.Min(K, n));
            var C = new List<double[]> { (double[])X[rnd.Next(n)].Clone() };
            var dist = new double[n];
            while (C.Count < K) {
                double sum = 0;
                for (int i = 0; i < n; i++) { dist[i] = double.MaxValue; foreach (double[] c in C) dist[i] = Math.Min(dist[i], Dist(X[i], c, wt)); sum += dist[i]; }
                if (sum <= 0) break; // all samples identical
                double r = rnd.NextDouble() * sum; int pick = n - 1;
                for (int i = 0; i < n; i++) { r -= dist[i]; if (r <= 0) { pick = i; break; } }
                C.Add((double[])X[pick].Clone());
            }
            K = C.Count;
            var R = new double[n][]; // start from the hard assignment to the nearest seed
            for (int i = 0; i < n; i++) {
                R[i] = new double[K]; int bk = 0;
                for (int k = 1; k < K; k++) if (Dist(X[i], C[k], wt) < Dist(X[i], C[bk], wt)) bk = k;
                R[i][bk] = 1;
            }
            for (int it = 0; ; it++) {
                Gmm g = MStep(X, R, K, floor);
                if (it == 10) return g;
                for (int i = 0; i < n; i++) { double lp = g.LogPdf(X[i]); for (int k = 0; k < K; k++) R[i][k] = k < g.w.Count ? Math.Exp(g.buf[k] - lp) : 0; }
            }
        }

        static Gmm MStep(List<double[]> X, double[][] R, int K, double[] floor) {
            int n = X.Count, dims = X[0].Length; var g = new Gmm();
            for (int k = 0; k < K; k++) {
                double nk = 0; var mu = new double[dims]; var va = new double[dims];
                for (int i = 0; i < n; i++) { double r = R[i][k]; nk += r; for (int d = 0; d < dims; d++) mu[d] += r * X[i][d]; }
                if (nk < 1e-9) continue;
                for (int d = 0; d < dims; d++) mu[d] /= nk;
                for (int i = 0; i < n; i++) for (int d = 0; d < dims; d++) va[d] += R[i][k] * (X[i][d] - mu[d]) * (X[i][d] - mu[d]);
                for (int d = 0; d < dims; d++) va[d] = Math.Max(va[d] / nk, floor[d]);
                g.w.Add(nk / n); g.m.Add(mu); g.v.Add(va);
            }
            g.Prepare(); return g;
        }
    }

    /// <summary>A training file: settings, two class models (0 = background, 1 = ROI) and their samples.</summary>
    class Trained {
        static readonly CultureInfo IC = CultureInfo.InvariantCulture;
        static readonly string[] Cls = { "bck", "roi" };
        const int MaxSamples = 20000;
        public string kind; public int dims;
        public SortedDictionary<string, string> set = new SortedDictionary<string, string>();
        public List<double[]>[] smp = { new List<double[]>(), new List<double[]>() };
        public Gmm[] gmm = new Gmm[2];
        bool multi; double offset, thr; // decision rule, from the settings

        public Trained(string kind) { this.kind = kind; }
        public Trained(string kind, int minSize, int clas, float offset, float numMode) : this(kind) {
            Put("iMinROISize", minSize); Put("iClasChoice", clas); Put("fLLROffset", offset); Put("fNumMode", numMode);
        }
        public void Put(string key, object value) { set[key] = Convert.ToString(value, IC); }
        public int Int(string key) { string s; return set.TryGetValue(key, out s) ? int.Parse(s, IC) : 0; }
        public float Flt(string key) { string s; return set.TryGetValue(key, out s) ? float.Parse(s, IC) : 0f; }

        /// <summary>Fits both class models from the samples; false when there are none.</summary>
        public bool Fit() {
            for (int c = 0; c < 2; c++)
                if (smp[c].Count > MaxSamples) {
                    int step = (smp[c].Count + MaxSamples - 1) / MaxSamples; var thin = new List<double[]>();
                    for (int i = 0; i < smp[c].Count; i += step) thin.Add(smp[c][i]);
                    smp[c] = thin;
                }
            int n = smp[0].Count + smp[1].Count;
            if (n == 0) return false;
            dims = (smp[1].Count > 0 ? smp[1][0] : smp[0][0]).Length;
            var mean = new double[dims]; var var = new double[dims];
            foreach (var l in smp) foreach (double[] s in l) for (int d = 0; d < dims; d++) mean[d] += s[d] / n;
            foreach (var l in smp) foreach (double[] s in l) for (int d = 0; d < dims; d++) var[d] += (s[d] - mean[d]) * (s[d] - mean[d]) / n;
            var floor = new double[dims]; var wt = new double[dims];
            for (int d = 0; d < dims; d++) { floor[d] = 0.01 * var[d] + Math.Pow(0.05 * mean[d], 2) + 1e-4; wt[d] = 1.0 / (var[d] + floor[d]); }
            int K = Int("iClasChoice") == 2 ? Math.Max(1, (int)Math.Floor(Flt("fNumMode"))) : 1;
            for (int c = 0; c < 2; c++) if (smp[c].Count > 0) gmm[c] = Gmm.Fit(smp[c], K, floor, wt, new Random(1 + c));
            for (int c = 0; c < 2; c++) if (smp[c].Count == 0) gmm[c] = gmm[1 - c].Broad(25);
            Prepare(); return true;
        }

        void Prepare() {
            multi = Int("iClasChoice") == 2; offset = Flt("fLLROffset");
            double nm = Flt("fNumMode"); thr = Math.Round(nm - Math.Floor(nm), 2);
            if (thr <= 0) thr = 0.5; // "probability" 0 would make every pixel ROI
        }

        /// <summary>Posterior of ROI (0..1); roi tells the decision (LLR + offset > 0, or posterior > threshold).</summary>
        public double Posterior(double[] f, out bool roi) {
            double llr = gmm[1].LogPdf(f) - gmm[0].LogPdf(f);
            if (multi) { double p = Sig(llr); roi = p > thr; return p; }
            double z = llr + offset; roi = z > 0; return Sig(z);
        }
        static double Sig(double z) { z = Math.Max(-50, Math.Min(50, z)); return 1.0 / (1.0 + Math.Exp(-z)); }

        static string Join(IEnumerable<double> vals) {
            var parts = new List<string>(); foreach (double x in vals) parts.Add(x.ToString("R", IC));
            return string.Join(" ", parts.ToArray());
        }

        public void Save(string path) {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            using (var wr = new StreamWriter(path, false)) {
                wr.WriteLine("# XTAutoScanManagedLib stand-in training file"); wr.WriteLine("kind=" + kind); wr.WriteLine("dims=" + dims.ToString(IC));
                foreach (var kv in set) wr.WriteLine(kv.Key + "=" + kv.Value);
                for (int c = 0; c < 2; c++)
                    for (int k = 0; k < gmm[c].w.Count; k++) {
                        var vals = new List<double> { gmm[c].w[k] }; vals.AddRange(gmm[c].m[k]); vals.AddRange(gmm[c].v[k]);
                        wr.WriteLine("gmm." + Cls[c] + "=" + Join(vals));
                    }
                for (int c = 0; c < 2; c++)
                    foreach (double[] s in smp[c]) wr.WriteLine("sample." + Cls[c] + "=" + Join(s));
            }
        }

        static double[] Part(double[] x, int from, int len) { var r = new double[len]; Array.Copy(x, from, r, 0, len); return r; }

        /// <summary>Reads a training file; expectKind null accepts any kind.</summary>
        public static Trained Load(string path, string expectKind) {
            var t = new Trained(null) { gmm = new[] { new Gmm(), new Gmm() } };
            foreach (string raw in File.ReadAllLines(path)) {
                string line = raw.Trim(); int eq = line.IndexOf('=');
                if (line.StartsWith("#") || eq < 1) continue;
                string key = line.Substring(0, eq).Trim(), val = line.Substring(eq + 1).Trim();
                int c = key.EndsWith(".roi") ? 1 : 0, d = t.dims;
                bool sample = key.StartsWith("sample."), model = key.StartsWith("gmm.");
                if (key == "kind") t.kind = val;
                else if (key == "dims") t.dims = int.Parse(val, IC);
                else if (!sample && !model) t.set[key] = val;
                else {
                    double[] x = Array.ConvertAll(val.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), q => double.Parse(q, IC));
                    if (x.Length != (sample ? d : 1 + 2 * d)) throw new InvalidDataException("Bad line in " + path + ": " + key);
                    if (sample) t.smp[c].Add(x);
                    else { t.gmm[c].w.Add(x[0]); t.gmm[c].m.Add(Part(x, 1, d)); t.gmm[c].v.Add(Part(x, 1 + d, d)); }
                }
            }
            if (t.kind == null || (expectKind != null && t.kind != expectKind) || t.gmm[0].w.Count == 0 || t.gmm[1].w.Count == 0)
                throw new InvalidDataException("Not a usable " + (expectKind ?? "training") + " file: " + path);
            t.gmm[0].Prepare(); t.gmm[1].Prepare(); t.Prepare();
            return t;
        }
    }

    public class ManagedAutoScan {
        /// <summary>Result of the last operation; always this same list, refilled in place.</summary>
        public ArrayList regions = new ArrayList();

        /// <summary>A found region: outline, member pixels, filled area, probability; parent set for a hole.</summary>
        class Cand { public ArrayList pts; public int[] pix; public int area; public double prob; public Cand parent; }
        static readonly int[] DX = { 1, 1, 0, -1, -1, -1, 0, 1 }, DY = { 0, 1, 1, 1, 0, -1, -1, -1 };
        int W, H;
        int[] rgb; float[] gray;                          // current image
        List<Cand> pixCands = new List<Cand>(), texCands; // last pixel result, last texture result
        readonly Dictionary<ManagedRegion, Cand> known = new Dictionary<ManagedRegion, Cand>(); // regions handed out since the last pixel step

        // The caller's lists may still change on the UI thread: work on a snapshot.
        static object[] Items(ArrayList l) { return l == null ? new object[0] : l.ToArray(); }

        // ---------------------------------------------------------------- pixel stage
        public bool DoPixelProcessing(ManagedPixelSetting setting, ArrayList bck, ArrayList roi) {
            if (setting == null || !LoadImage(setting.ImageFile)) return false;
            var t = new Trained("pixel", setting.iMinROISize, setting.iClasChoice, setting.fLLROffset, setting.fNumMode);
            t.Put("iProcMode", setting.iProcMode); t.Put("iAreaInfluence", setting.iAreaInfluence);
            int mode = setting.iProcMode, r = Math.Max(0, setting.iAreaInfluence);
            object[][] clicks = { Items(bck), Items(roi) };
            for (int c = 0; c < 2; c++)
                foreach (XTPoint p in clicks[c])
                    for (int dy = -r; dy <= r; dy++)
                        for (int dx = -r; dx <= r; dx++) {
                            int x = p.x + dx, y = p.y + dy;
                            if (dx * dx + dy * dy > r * r || x < 0 || y < 0 || x >= W || y >= H) continue;
                            var f = new double[Dims(mode)]; Feat(y * W + x, mode, f); t.smp[c].Add(f);
                        }
            if (!t.Fit()) return false;
            t.Save(setting.TrainingFile); return ApplyPixel(t, setting);
        }

        public bool DoPixelClassification(ManagedPixelSetting setting) {
            if (setting == null || string.IsNullOrEmpty(setting.TrainingFile) || !File.Exists(setting.TrainingFile)) return false;
            Trained t = Trained.Load(setting.TrainingFile, "pixel");
            return LoadImage(setting.ImageFile) && ApplyPixel(t, setting);
        }

        bool ApplyPixel(Trained t, ManagedPixelSetting s) {
            int mode = t.Int("iProcMode"), n = W * H;
            if (Dims(mode) != t.dims) return false;
            var mask = new bool[n]; var post = new float[n]; var f = new double[t.dims];
            for (int i = 0; i < n; i++) { bool roi; Feat(i, mode, f); post[i] = (float)t.Posterior(f, out roi); mask[i] = roi; }
            if (mode == 4) mask = Morph(Morph(mask, false), true); // "Pixel Cell": opening splits touching cells
            pixCands = FindRegions(mask, post, t.Int("iMinROISize"), s.lMaxROISize, s.lMaxROICount, s.bGetHoles, mode == 3);
            Emit(pixCands);
            return true;
        }

        // ProcMode 0 "Pixel Learn", 3 "convex-hull", 4 "Cell": RGB; 1 "Advanced": RGB + local 5x5 gray
        // mean and std; 2 "gray scale": gray only.
        static int Dims(int mode) { return mode == 2 ? 1 : mode == 1 ? 5 : 3; }

        void Feat(int i, int mode, double[] f) {
            if (mode == 2) { f[0] = gray[i]; return; }
            int c = rgb[i];
            f[0] = (c >> 16) & 255; f[1] = (c >> 8) & 255; f[2] = c & 255;
            if (mode != 1) return;
            int x = i % W, y = i / W; double s1 = 0, s2 = 0, cnt = 0;
            for (int yy = Math.Max(0, y - 2); yy <= Math.Min(H - 1, y + 2); yy++)
                for (int xx = Math.Max(0, x - 2); xx <= Math.Min(W - 1, x + 2); xx++) { double g = gray[yy * W + xx]; s1 += g; s2 += g * g; cnt++; }
            f[3] = s1 / cnt; f[4] = Math.Sqrt(Math.Max(0, s2 / cnt - f[3] * f[3]));
        }

        /// <summary>Makes the file the current image (ARGB pixels and gray); earlier results are dropped.</summary>
        bool LoadImage(string path) {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return false;
            using (var bmp = new Bitmap(path)) {
                int w = bmp.Width, h = bmp.Height; var px = new int[w * h];
                BitmapData bd = bmp.LockBits(new Rectangle(0, 0, w, h), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                try { for (int y = 0; y < h; y++) Marshal.Copy(IntPtr.Add(bd.Scan0, y * bd.Stride), px, y * w, w); }
                finally { bmp.UnlockBits(bd); }
                W = w; H = h; rgb = px;
            }
            gray = new float[W * H];
            for (int i = 0; i < gray.Length; i++) gray[i] = 0.299f * ((rgb[i] >> 16) & 255) + 0.587f * ((rgb[i] >> 8) & 255) + 0.114f * (rgb[i] & 255);
            pixCands = new List<Cand>(); texCands = null; known.Clear(); regions.Clear(); // results belong to the old image
            return true;
        }

        /// <summary>3x3 erosion (dilate false) or dilation (dilate true).</summary>
        bool[] Morph(bool[] m, bool dilate) {
            var o = new bool[m.Length];
            for (int i = 0; i < m.Length; i++) {
                int x = i % W, y = i / W; bool r = !dilate;
                for (int dy = -1; dy <= 1; dy++)
                    for (int dx = -1; dx <= 1; dx++) {
                        bool v = x + dx >= 0 && y + dy >= 0 && x + dx < W && y + dy < H && m[i + dy * W + dx];
                        r = dilate ? r | v : r & v;
                    }
                o[i] = r;
            }
            return o;
        }

        /// <summary>Flood fill from start over pixels accepted by ok (4- or 8-connected); marks visited with stamp.</summary>
        List<int> Flood(int start, Func<int, bool> ok, bool eight, int[] mark, int stamp) {
            var res = new List<int> { start }; mark[start] = stamp;
            for (int h = 0; h < res.Count; h++) {
                int p = res[h], x = p % W, y = p / W;
                for (int d = 0; d < 8; d += eight ? 1 : 2) {
                    int xx = x + DX[d], yy = y + DY[d], q = yy * W + xx;
                    if (xx < 0 || yy < 0 || xx >= W || yy >= H || mark[q] == stamp || !ok(q)) continue;
                    mark[q] = stamp; res.Add(q);
                }
            }
            return res;
        }

        List<Cand> FindRegions(bool[] mask, float[] post, int minSize, long maxSize, long maxCount, bool holes, bool hull) {
            int n = W * H; var mark = new int[n]; var owner = new int[n];
            for (int i = 0; i < n; i++) owner[i] = -1;
            var comps = new List<List<int>>(); var holePix = new List<List<int>>(); var filled = new List<int>();
            for (int i = 0; i < n; i++) {
                if (!mask[i] || mark[i] == 1) continue;
                List<int> comp = Flood(i, q => mask[q], true, mark, 1);
                int ci = comps.Count; comps.Add(comp);
                // holes: pixels of the bounding box not reachable from outside through non-members
                int x0, y0, lw, lh; byte[] loc = Local(comp, out x0, out y0, out lw, out lh);
                var stack = new Stack<int>(); stack.Push(0); loc[0] = 2;
                while (stack.Count > 0) {
                    int q = stack.Pop(), qx = q % lw, qy = q / lw;
                    for (int d = 0; d < 8; d += 2) {
                        int xx = qx + DX[d], yy = qy + DY[d];
                        if (xx < 0 || yy < 0 || xx >= lw || yy >= lh || loc[yy * lw + xx] != 0) continue;
                        loc[yy * lw + xx] = 2; stack.Push(yy * lw + xx);
                    }
                }
                var hp = new List<int>();
                for (int q = 0; q < loc.Length; q++)
                    if (loc[q] == 0) { int g = (q / lw - 1 + y0) * W + q % lw - 1 + x0; hp.Add(g); owner[g] = ci; }
                holePix.Add(hp); filled.Add(comp.Count + hp.Count);
            }
            var keep = new bool[comps.Count]; var order = new List<int>();
            for (int ci = 0; ci < comps.Count; ci++)
                keep[ci] = filled[ci] >= minSize && (maxSize <= 0 || filled[ci] <= maxSize);
            for (int ci = 0; ci < comps.Count; ci++) {
                if (!keep[ci]) continue;
                bool covered = false; // without holes, a region inside a kept region's hole is part of it
                for (int o = owner[comps[ci][0]]; !holes && o >= 0 && !covered; o = owner[comps[o][0]]) covered = keep[o];
                if (!covered) order.Add(ci);
            }
            if (maxCount > 0 && order.Count > maxCount) {
                order.Sort((a, b) => filled[b] != filled[a] ? filled[b].CompareTo(filled[a]) : a.CompareTo(b));
                order.RemoveRange((int)maxCount, order.Count - (int)maxCount);
                order.Sort();
            }
            var res = new List<Cand>(); var hmark = new int[n];
            foreach (int ci in order) {
                Cand outer = MakeCand(comps[ci], post, false); outer.area = filled[ci];
                if (hull) outer.pts = Hull(outer.pts);
                res.Add(outer);
                if (!holes) continue;
                foreach (int p in holePix[ci]) {
                    if (hmark[p] == 1 || owner[p] != ci) continue;
                    int own = ci; List<int> hc = Flood(p, q => owner[q] == own, false, hmark, 1);
                    if (hc.Count < Math.Max(1, minSize)) continue;
                    Cand h = MakeCand(hc, post, true); h.parent = outer; res.Add(h);
                }
            }
            return res;
        }

        /// <summary>Mask (1 = member) of the pixels' bounding box with a 1-pixel empty border.</summary>
        byte[] Local(List<int> pix, out int x0, out int y0, out int lw, out int lh) {
            int x1 = 0, y1 = 0; x0 = W; y0 = H;
            foreach (int p in pix) { x0 = Math.Min(x0, p % W); x1 = Math.Max(x1, p % W); y0 = Math.Min(y0, p / W); y1 = Math.Max(y1, p / W); }
            lw = x1 - x0 + 3; lh = y1 - y0 + 3; var loc = new byte[lw * lh];
            foreach (int p in pix) loc[(p / W - y0 + 1) * lw + p % W - x0 + 1] = 1;
            return loc;
        }

        /// <summary>Region from a connected pixel set: Moore-traced outline (closed), area, mean posterior.</summary>
        Cand MakeCand(List<int> pix, float[] post, bool hole) {
            double ps = 0; foreach (int p in pix) ps += hole ? 1 - post[p] : post[p];
            int x0, y0, lw, lh; byte[] loc = Local(pix, out x0, out y0, out lw, out lh);
            int s = 0; while (loc[s] == 0) s++;
            var off = new int[8]; for (int d = 0; d < 8; d++) off[d] = DY[d] * lw + DX[d];
            var pts = new ArrayList(); int cur = s, dir = 7, first = -1;
            pts.Add(new XTPoint(cur % lw - 1 + x0, cur / lw - 1 + y0));
            for (int guard = 0; guard < 4 * loc.Length + 8; guard++) {
                int st = (dir + 7 - (dir & 1)) % 8, nd = -1;
                for (int k = 0; k < 8; k++) { int d = (st + k) % 8; if (loc[cur + off[d]] != 0) { nd = d; break; } }
                if (nd < 0) break; // single pixel
                if (cur == s) { if (first < 0) first = nd; else if (nd == first) break; }
                cur += off[nd]; dir = nd;
                pts.Add(new XTPoint(cur % lw - 1 + x0, cur / lw - 1 + y0));
            }
            return new Cand { pts = pts, pix = pix.ToArray(), area = pix.Count, prob = ps / pix.Count, parent = null };
        }

        /// <summary>Closed convex hull (monotone chain) of the outline points.</summary>
        static ArrayList Hull(ArrayList pts) {
            var p = new List<XTPoint>(); foreach (XTPoint q in pts) p.Add(q);
            p.Sort((a, b) => a.x != b.x ? a.x.CompareTo(b.x) : a.y.CompareTo(b.y));
            if (p.Count < 3) return pts;
            var h = new List<XTPoint>();
            for (int pass = 0; pass < 2; pass++) {
                int start = h.Count;
                for (int k = 0; k < p.Count; k++) {
                    XTPoint c = pass == 0 ? p[k] : p[p.Count - 1 - k];
                    while (h.Count >= start + 2 && Cross(h[h.Count - 2], h[h.Count - 1], c) <= 0) h.RemoveAt(h.Count - 1);
                    h.Add(c);
                }
                h.RemoveAt(h.Count - 1);
            }
            var res = new ArrayList(h); res.Add(h[0]); return res;
        }
        static long Cross(XTPoint a, XTPoint b, XTPoint c) { return (long)(b.x - a.x) * (c.y - a.y) - (long)(b.y - a.y) * (c.x - a.x); }

        void Emit(List<Cand> list) {
            regions.Clear();
            foreach (Cand c in list) {
                var mr = new ManagedRegion { points = new ArrayList(c.pts), dProbability = c.prob, Size = c.area, InteriorFlag = c.parent != null };
                mr.CalcBoundaries(); mr.RegionBelongTo = c.parent != null ? 1 : 0; // holes: no laser spots
                mr.RegionNum = mr.ObjID = regions.Count + 1;
                known[mr] = c; regions.Add(mr);
            }
        }

        /// <summary>Keeps the outer candidates accepted by test (which may update prob); holes follow their parent.</summary>
        void KeepWhere(List<Cand> input, int minSize, Func<Cand, bool> test, bool asTexture) {
            var kept = new HashSet<Cand>(); var res = new List<Cand>();
            foreach (Cand c in input)
                if (c.parent == null ? c.area >= minSize && test(c) : kept.Contains(c.parent)) { kept.Add(c); res.Add(c); }
            if (asTexture) texCands = res;
            Emit(res);
        }

        // ---------------------------------------------------------------- texture stage
        public bool DoSubImageProcessing(ManagedSubImageSetting setting, ArrayList bck, ArrayList roi) {
            if (setting == null || rgb == null) return false;
            var t = new Trained("texture", setting.iMinROISize, setting.iClasChoice, setting.fLLROffset, setting.fNumMode);
            int S = Math.Max(2, Math.Min(setting.iSubImageSize, Math.Min(W, H)));
            t.Put("iSubImageSize", S);
            object[][] polys = { Items(bck), Items(roi) };
            for (int c = 0; c < 2; c++)
                foreach (ManagedRegion pr in polys[c]) {
                    int got = 0;
                    for (int y = 0; y + S <= H; y += S)
                        for (int x = 0; x + S <= W; x += S)
                            if (pr.HitTest(new XTPoint(x + S / 2, y + S / 2), true)) { t.smp[c].Add(BlockFeat(x, y, S)); got++; }
                    if (got == 0 && pr.points.Count > 0) { // polygon smaller than a block: one block at its centre
                        pr.CalcBoundaries();
                        t.smp[c].Add(BlockFeat((pr.topPoint.x + pr.endPoint.x - S) / 2, (pr.topPoint.y + pr.endPoint.y - S) / 2, S));
                    }
                }
            if (!t.Fit()) return false;
            t.Save(setting.TrainingFile); ApplyTexture(t);
            return true;
        }

        public bool DoSubImageClassification(ManagedSubImageSetting setting) {
            if (setting == null || rgb == null || string.IsNullOrEmpty(setting.TrainingFile) || !File.Exists(setting.TrainingFile)) return false;
            ApplyTexture(Trained.Load(setting.TrainingFile, "texture"));
            return true;
        }

        /// <summary>Gray mean, gray std and mean gradient of the S x S block at (x, y), clamped to the image.</summary>
        double[] BlockFeat(int x, int y, int S) {
            S = Math.Max(1, Math.Min(S, Math.Min(W, H)));
            x = Math.Max(0, Math.Min(x, W - S)); y = Math.Max(0, Math.Min(y, H - S));
            double s1 = 0, s2 = 0, gr = 0;
            for (int yy = y; yy < y + S; yy++)
                for (int xx = x; xx < x + S; xx++) {
                    double g = gray[yy * W + xx]; s1 += g; s2 += g * g;
                    if (xx + 1 < W) gr += Math.Abs(gray[yy * W + xx + 1] - g);
                    if (yy + 1 < H) gr += Math.Abs(gray[(yy + 1) * W + xx] - g);
                }
            double n = S * S, m = s1 / n;
            return new[] { m, Math.Sqrt(Math.Max(0, s2 / n - m * m)), gr / n };
        }

        /// <summary>Each candidate (from the last pixel step) is kept when at least half of its blocks are ROI.</summary>
        void ApplyTexture(Trained t) {
            int S = Math.Max(2, t.Int("iSubImageSize")), n = W * H;
            var lab = new int[n]; var outer = new List<Cand>();
            foreach (Cand c in pixCands)
                if (c.parent == null) { outer.Add(c); foreach (int p in c.pix) lab[p] = outer.Count; }
            var tot = new int[outer.Count]; var yes = new int[outer.Count]; var ps = new double[outer.Count]; bool roi;
            for (int y = 0; y + S <= H; y += S)
                for (int x = 0; x + S <= W; x += S) {
                    int k = lab[(y + S / 2) * W + x + S / 2] - 1;
                    if (k < 0) continue;
                    ps[k] += t.Posterior(BlockFeat(x, y, S), out roi); tot[k]++; if (roi) yes[k]++;
                }
            for (int k = 0; k < outer.Count; k++) {
                if (tot[k] > 0) { outer[k].prob = ps[k] / tot[k]; continue; }
                long sx = 0, sy = 0; foreach (int p in outer[k].pix) { sx += p % W; sy += p / W; }
                int len = outer[k].pix.Length;
                outer[k].prob = t.Posterior(BlockFeat((int)(sx / len) - S / 2, (int)(sy / len) - S / 2, S), out roi);
                tot[k] = 1; yes[k] = roi ? 1 : 0;
            }
            var idx = new Dictionary<Cand, int>(); for (int k = 0; k < outer.Count; k++) idx[outer[k]] = k;
            KeepWhere(pixCands, t.Int("iMinROISize"), c => 2 * yes[idx[c]] >= tot[idx[c]], true);
        }

        // ---------------------------------------------------------------- morphology stage
        public bool DoObjectProcessing(ManagedObjectSetting setting, ArrayList bck, ArrayList roi) {
            if (setting == null || rgb == null) return false;
            var t = new Trained("object", setting.iMinROISize, setting.iClasChoice, setting.fLLROffset, setting.fNumMode);
            object[][] objs = { Items(bck), Items(roi) };
            for (int c = 0; c < 2; c++)
                foreach (ManagedRegion r in objs[c]) { Cand k = CandOf(r); if (k.pix.Length > 0) t.smp[c].Add(ObjFeat(k)); }
            if (!t.Fit()) return false;
            t.Save(setting.TrainingFile); ApplyObject(t);
            return true;
        }

        public bool DoObjectClassification(ManagedObjectSetting setting) {
            if (setting == null || rgb == null || string.IsNullOrEmpty(setting.TrainingFile) || !File.Exists(setting.TrainingFile)) return false;
            ApplyObject(Trained.Load(setting.TrainingFile, "object"));
            return true;
        }

        void ApplyObject(Trained t) {
            KeepWhere(texCands ?? pixCands, t.Int("iMinROISize"), c => { bool roi; c.prob = t.Posterior(ObjFeat(c), out roi); return roi; }, false);
        }

        /// <summary>The candidate behind a region this object returned, else the polygon rasterised.</summary>
        Cand CandOf(ManagedRegion r) {
            Cand c; if (known.TryGetValue(r, out c)) return c;
            var pix = new List<int>();
            if (r.points.Count > 0) {
                r.CalcBoundaries();
                for (int y = Math.Max(0, r.topPoint.y); y <= Math.Min(H - 1, r.endPoint.y); y++)
                    for (int x = Math.Max(0, r.topPoint.x); x <= Math.Min(W - 1, r.endPoint.x); x++)
                        if (r.HitTest(new XTPoint(x, y), true)) pix.Add(y * W + x);
            }
            return new Cand { pts = r.points, pix = pix.ToArray(), area = pix.Count };
        }

        /// <summary>ln area, ln perimeter, compactness 4*pi*A/P^2, mean R, G, B.</summary>
        double[] ObjFeat(Cand c) {
            double per = 0;
            for (int i = 0; i < c.pts.Count; i++) {
                XTPoint a = (XTPoint)c.pts[i], b = (XTPoint)c.pts[(i + 1) % c.pts.Count];
                per += Math.Sqrt((double)(a.x - b.x) * (a.x - b.x) + (double)(a.y - b.y) * (a.y - b.y));
            }
            per = Math.Max(per, 1); double area = Math.Max(c.area, 1), r = 0, g = 0, b2 = 0;
            foreach (int p in c.pix) { int v = rgb[p]; r += (v >> 16) & 255; g += (v >> 8) & 255; b2 += v & 255; }
            int n = Math.Max(1, c.pix.Length);
            return new[] { Math.Log(area), Math.Log(per), 4 * Math.PI * area / (per * per), r / n, g / n, b2 / n };
        }

        // ---------------------------------------------------------------- files
        /// <summary>Merges training files of one kind (samples pooled, models refitted with the first file's settings).</summary>
        public bool CombineFiles(ArrayList sources, string dest) {
            try {
                if (sources == null || sources.Count == 0 || string.IsNullOrEmpty(dest)) return false;
                Trained all = null;
                foreach (object o in sources) {
                    Trained t = Trained.Load((string)o, null);
                    if (all == null) { all = t; continue; }
                    if (t.kind != all.kind || t.dims != all.dims) return false;
                    for (int c = 0; c < 2; c++) all.smp[c].AddRange(t.smp[c]);
                }
                if (!all.Fit()) return false;
                all.Save(dest); return true;
            }
            catch (Exception) { return false; }
        }
    }
}
