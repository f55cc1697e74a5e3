/*
 * Converts four distance readings, one per corner of a _sw × _sh rectangle, into a point in
 * display units. The constructor loads the rectangle size, scale and offsets from the Config
 * singleton, branching on a display type. MathFour runs a fixed chain: DataProcessing calibrates
 * and pads the readings, FindCircleCircleIntersections intersects circles around each pair of
 * adjacent corners to get four estimates, MathXY grows the radii while those estimates draw
 * together, FindPoint_A reduces them to one point, and ConvertXY maps it to display coordinates.
 * ClickDebug runs the reverse: it builds synthetic readings for a display point and feeds them to
 * MathFour.
 */
using System;
using System.Collections.Generic;

public class FMath : SingletonA<FMath>
{
    /// <summary>
    /// _sw and _sh are the rectangle size in reading units, _pp the size of one display unit in
    /// those units, and w and h the rectangle in display units; _sdf, _swp and _shp are derived
    /// from _sw and _sh once and reused by every calculation.
    /// </summary>
    double _sw, _sh, _xv, _spv, _pp, w, h, _sds, _sdf, _shw, _shh, _swp, _shp;
    /// <summary>
    /// Stored already divided by _pp, so they are in display units and are subtracted after scaling
    /// in ConvertXY and ConvertPP.
    /// </summary>
    public double offset_x, offset_y;
    string _d_path;

    double min_up;
    double mil_up;
    double max_up;
    double _t1, _t2, _t3;

    /// <summary>
    /// Value of config "type": 1 selects the screen[5..6], mn, offset_2 and op settings, and any
    /// other value selects screen[0..1, 4], offset_1 and op1.
    /// </summary>
    int m_nDisplayType;
    /// <summary>
    /// Every derived field is computed here, so the config values that DataProcessing and
    /// ClickDebug read again are the only settings reread after construction.
    /// </summary>
    FMath() : base()
    {
        m_nDisplayType = SingletonA<Config>.Instance.GetValueInt("type");

        if (m_nDisplayType == 1)
        {
            _sw = SingletonA<Config>.Instance.GetValueDouble("screen", 5);
            _sh = SingletonA<Config>.Instance.GetValueDouble("screen", 6);

            double _dt = SingletonA<Config>.Instance.GetValueDouble("mn", 0);
            // Type 1 has a separate scale per axis: mn[0] over 1080 for x and mn[1] over 1920 for
            // y. For example mn[0] = 540 gives _pp = 0.5, and _sw = 100 then gives w = 200. The x
            // offset is divided before _pp is overwritten below, so after construction _pp holds
            // the y scale.
            _pp = _dt / 1080;
            w = _sw / _pp;
            offset_x = SingletonA<Config>.Instance.GetValueDouble("offset_2", 0);
            offset_x = offset_x / _pp;

            _dt = SingletonA<Config>.Instance.GetValueDouble("mn", 1);
            _pp = _dt / 1920;
            h = _sh / _pp;
            offset_y = SingletonA<Config>.Instance.GetValueDouble("offset_2", 1);
            offset_y = offset_y / _pp;
        }
        else
        {
            _sw = SingletonA<Config>.Instance.GetValueDouble("screen", 0);
            _sh = SingletonA<Config>.Instance.GetValueDouble("screen", 1);
            // Other types use the single scale screen[4] for both axes and both offsets.
            _pp = SingletonA<Config>.Instance.GetValueDouble("screen", 4);
            w = _sw / _pp;
            h = _sh / _pp;
            offset_x = SingletonA<Config>.Instance.GetValueDouble("offset_1", 0);
            offset_x = offset_x / _pp;
            offset_y = SingletonA<Config>.Instance.GetValueDouble("offset_1", 1);
            offset_y = offset_y / _pp;
        }

        // These multiply the readings in DataProcessing and divide the corner distances in
        // ClickDebug, so the two conversions stay inverse to each other.
        _xv = SingletonA<Config>.Instance.GetValueDouble("screen", 2);
        _spv = SingletonA<Config>.Instance.GetValueDouble("screen", 3);

        if (_sw > _sh)
        {
            _sds = Diagonal(_sw * 0.5d, _sh);
        }
        else
        {
            _sds = Diagonal(_sw, _sh * 0.5d);
        }
        // Full diagonal; DataProcessing pads the readings so that the sums for opposite corners
        // move toward it.
        _sdf = Diagonal(_sw, _sh);
        _shw = _sw*0.5d;
        _shh = _sh*0.5d;
        // Squared sides precomputed for the circle-intersection formula.
        _swp = _sw*_sw;
        _shp = _sh*_sh;
    }

    internal void WriteLog(string _txt)
    {
    }
    /// <summary>
    /// dt must hold four readings in the corner order (0,0), (0,_sh), (_sw,_sh), (_sw,0), the order
    /// ClickDebug builds them in; the result is {x, y} in display units with y negated.
    /// </summary>
    internal double[] MathFour(double[] dt)
    {
        return ConvertXY(MathXY(dt, _sdf, _sw, _sh));
    }


    /// <summary>
    /// Maps a rectangle point to display units: y is flipped so it counts from the top edge, both
    /// axes are divided by _pp (w/_sw equals 1/_pp) and the offsets are subtracted. Example,
    /// non-type-1, _pp = 0.5, _sh = 200, no offsets: (100, 30) gives _dtY = 170, then (200, 340),
    /// returned as {200, -340}.
    /// </summary>
    double[] ConvertXY(double[] dt)
    {
        double _dtX = dt[0];
        double _dtY = _sh - dt[1];

        double _cX = w * _dtX / _sw;
        double _cY = h * _dtY / _sh;


        double ret_X = _cX + (-offset_x);
        double ret_Y = _cY + (-offset_y);

        // Type 1 only: a linear x correction, then fixed shifts of -2 on x and +1 on y.
        if (m_nDisplayType == 1)
        {
            ret_X = ret_X * 1.0058d + 0.0279;

            ret_X -= 2d;
            ret_Y += 1d;
        }

        return new double[2] { ret_X, -ret_Y };
    }
    /// <summary>
    /// Single-axis form of ConvertXY rounded to an int, used to compare points by display unit: i =
    /// 0 converts an x value, any other i a y value. Unlike ConvertXY, the x correction factor is
    /// applied for every display type and the type-1 shifts are not.
    /// </summary>
    int ConvertPP(double _px, int i)
    {
        double ret = 0;
        if (i == 0)
        {
            ret = w * (_px) / _sw;

            ret = ret + (-offset_x);

            ret = ret * 1.0058d + 0.0279;
        }
        else
        {
            ret = h * (_sh - _px) / _sh;
            ret = ret + (-offset_y);
        }

        return (int)Math.Round(ret);
    }

    /// <summary>
    /// Calibrates, takes the four circle-pair estimates, then repeatedly grows all radii by a small
    /// step as long as no side of the quadrilateral the estimates form gets longer, and hands the
    /// last accepted corners to FindPoint_A. The w and h parameters hide the fields of the same
    /// name and receive _sw and _sh from MathFour.
    /// </summary>
    double[] MathXY(double[] dt, double s, double w, double h, bool _b = false)
    {
        double[] dt1 = DataProcessing(dt[0], dt[1], dt[2], dt[3], s, w, h);
        // Result slots: 0-1 ad, 2-3 cb, 4-5 ab, 6-7 cd, each an x, y pair. dt1 is changed in place
        // by every call.
        double[] xy = FindCircleCircleIntersections(dt1, 0);

        double[] _ab_xy = new double[2] { xy[4], xy[5] };
        double[] _ad_xy = new double[2] { xy[0], xy[1] };
        double[] _cb_xy = new double[2] { xy[2], xy[3] };
        double[] _cd_xy = new double[2] { xy[6], xy[7] };

        int[] cmpX = new int[8]
        {
            ConvertPP(xy[4],0),
            ConvertPP(xy[5],1),
            ConvertPP(xy[0],0),
            ConvertPP(xy[1],1),
            ConvertPP(xy[2],0),
            ConvertPP(xy[3],1),
            ConvertPP(xy[6],0),
            ConvertPP(xy[7],1)
        };

        // Sides of the quadrilateral taken around the ring ab, cb, cd, ad.
        double b0a = Distance(_ab_xy, _cb_xy);
        double bca = Distance(_cb_xy, _cd_xy);
        double cda = Distance(_cd_xy, _ad_xy);
        double dab = Distance(_ad_xy, _ab_xy);
        int allupcount = 0;

        // The step grows with the number of accepted rounds: 0.01 on the first try, 0.02 after one
        // accepted round, and so on.
        double v = (0.01d) * (allupcount + 1);

        // Loops only while all four sides are longer than 0.1, so the estimates count as converged
        // once any side drops to 0.1 or below.
        while (b0a > 0.1 && bca > 0.1 && cda > 0.1 && dab > 0.1)
        {
            // Hard stop after more than 100 accepted rounds; the count is stepped back by one
            // before leaving.
            if (allupcount > 100)
            {
                allupcount -= 1;
                break;
            }
            // The callee squares the radii before adding v to dt1, so this call uses the radii
            // left by the previous call and v only shows in the next; the first pass repeats the p
            // = 0 result, its sides are equal rather than longer, and it is accepted. Additions
            // accumulate: after three accepted rounds dt1 has grown by 0.01 + 0.02 + 0.03 = 0.06.
            double[] _xy = FindCircleCircleIntersections(dt1, v);

            double[] _ab_xy1 = new double[2] { _xy[4], _xy[5] };
            double[] _ad_xy1 = new double[2] { _xy[0], _xy[1] };
            double[] _cb_xy1 = new double[2] { _xy[2], _xy[3] };
            double[] _cd_xy1 = new double[2] { _xy[6], _xy[7] };

            double b0a1 = Distance(_ab_xy1, _cb_xy1);
            double bca1 = Distance(_cb_xy1, _cd_xy1);
            double cda1 = Distance(_cd_xy1, _ad_xy1);
            double dab1 = Distance(_ad_xy1, _ab_xy1);

            // Stops as soon as any side got longer, keeping the corners from the last round in
            // which no side grew.
            if (b0a1 > b0a || bca1 > bca || cda1 > cda || dab1 > dab)
            {
                break;
            }
            else
            {
                _ab_xy = _ab_xy1;
                _cd_xy = _cd_xy1;
                _ad_xy = _ad_xy1;
                _cb_xy = _cb_xy1;

                b0a = b0a1;
                bca = bca1;
                cda = cda1;
                dab = dab1;

                allupcount++;

                v = (0.01d) * (allupcount + 1);
            }
        }

        WriteLog(string.Format("upcount : {0}", allupcount));

        // Corners in ring order ab, cb, cd, ad, which FindPoint_A relies on when it pairs opposite
        // sides.
        double[] p_x = new double[4] { _ab_xy[0], _cb_xy[0], _cd_xy[0], _ad_xy[0] };
        double[] p_y = new double[4] { _ab_xy[1], _cb_xy[1], _cd_xy[1], _ad_xy[1] };

        System.Text.StringBuilder sb = new System.Text.StringBuilder();

        sb.Append(string.Format("ab xy(mm) {0}, {1}\r\n", _ab_xy[0], _ab_xy[1]));
        sb.Append(string.Format("cb xy(mm) {0}, {1}\r\n", _cb_xy[0], _cb_xy[1]));
        sb.Append(string.Format("ad xy(mm) {0}, {1}\r\n", _ad_xy[0], _ad_xy[1]));
        sb.Append(string.Format("cd xy(mm) {0}, {1}", _cd_xy[0], _cd_xy[1]));

        WriteLog(sb.ToString());

        int[] _ngxy = new int[8]
        {
            ConvertPP(p_x[0],0),
            ConvertPP(p_y[0],1),
            ConvertPP(p_x[3],0),
            ConvertPP(p_y[3],1),
            ConvertPP(p_x[1],0),
            ConvertPP(p_y[1],1),
            ConvertPP(p_x[2],0),
            ConvertPP(p_y[2],1)
        };

        return FindPoint_A(p_x, p_y);
    }

    /// <summary>
    /// Mean of all points as a running average: starts at the midpoint of the first two, then folds
    /// in point i with weight 1/(i+1). Example xs = 2, 4, 6, 8: 3, then 3 + (6 - 3)/3 = 4, then 4 +
    /// (8 - 4)/4 = 5, the plain mean. Needs at least two points.
    /// </summary>
    double[] FindPoint(double[] xs, double[] ys, bool a)
    {
        double[] _xy = new double[2] { (xs[0] + xs[1]) * 0.5d, (ys[0] + ys[1]) * 0.5d };

        for (int i = 2; i < xs.Length; i++)
        {
            _xy[0] = _xy[0] + (xs[i] - _xy[0]) / (i + 1);
            _xy[1] = _xy[1] + (ys[i] - _xy[1]) / (i + 1);
        }

        WriteLog(string.Format("Return Find G Point XY : {0}, {1}", _xy[0], _xy[1]));

        return _xy;
    }
    double[] FindPoint(double[] xs, double[] ys)
    {
        for (int i = 0; i < xs.Length; i++)
        {
            for (int o = i + 1; o < xs.Length; o++)
            {
                if (xs[i] > xs[o])
                {
                    double t = xs[i];
                    xs[i] = xs[o];
                    xs[o] = t;
                }
                if (ys[i] > ys[o])
                {
                    double t = ys[i];
                    ys[i] = ys[o];
                    ys[o] = t;
                }
            }
        }
        double _min_x = xs[0] <= 0 ? xs[1] : xs[0];
        double _max_x = xs[xs.Length - 1] >= _sw ? xs[xs.Length - 2] : xs[xs.Length - 1];
        double _min_y = ys[0] <= 0 ? ys[1] : ys[0];
        double _max_y = ys[ys.Length - 1] >= _sh ? ys[ys.Length - 2] : ys[ys.Length - 1];

        double[] _xy = new double[2] { (_min_x + _max_x) * 0.5, (_min_y + _max_y) * 0.5 };

        WriteLog(string.Format("Return Find Point XY : {0}, {1}", _xy[0], _xy[1]));

        return _xy;
    }

    bool XYCrossCheck(double[] _a, double[] _b, double[] _c, double[] _d)
    {
        _t1 = 0; _t2 = 0; _t3 = 0;

        _t2 = (_b[0] - _a[0]) * (_d[1] - _c[1]) - (_b[1] - _a[1]) * (_d[0] - _c[0]);
        WriteLog(string.Format("t1 = {0} , t2 = {1} , t3 = {2}", _t1, _t2, _t3));
        if (_t2 == 0)
        {
            return false;
        }

        _t1 = (_a[1] - _c[1]) * (_d[0] - _c[0]) - (_a[0] - _c[0]) * (_d[1] - _c[1]);
        _t3 = _t1 / _t2;
        WriteLog(string.Format("t1 = {0} , t2 = {1} , t3 = {2}", _t1, _t2, _t3));
        if (0 < _t3 && _t3 < 1)
        {
            return true;
        }

        return false;

    }

    double[] FindCrossXY(double[] _a, double[] _b)
    {
        double _x = _a[0] + (_b[0] - _a[0]) * _t3;
        double _y = _a[1] + (_b[1] - _a[1]) * _t3;

        return new double[2] { _x, _y };
    }


    /// <summary>
    /// Reduces the four ring-ordered corners to one point. If their bounding box is at least three
    /// times as long as it is wide, it tries the line intersection of one pair of opposite sides,
    /// then the other, and returns the first that lies inside the box. Otherwise, or if neither
    /// fits, it returns an x and a y that at least three corners share after rounding to display
    /// units, or the mean of the four corners when such a value is missing on either axis.
    /// </summary>
    double[] FindPoint_A(double[] _x, double[] _y)
    {
        double[] _cross_xy;

        // Sorted copies give the bounding box; _x and _y stay in ring order for the side
        // intersections below.
        double[] _sx_x = new double[4];
        _x.CopyTo(_sx_x, 0);
        double[] _sx_y = new double[4];
        _y.CopyTo(_sx_y, 0);

        for (int i = 0; i < _sx_x.Length; i++)
        {
            for (int k = i + 1; k < _sx_x.Length; k++)
            {
                if (_sx_x[i] > _sx_x[k])
                {
                    double t = _sx_x[i];
                    _sx_x[i] = _sx_x[k];
                    _sx_x[k] = t;
                }
                if (_sx_y[i] > _sx_y[k])
                {
                    double t = _sx_y[i];
                    _sx_y[i] = _sx_y[k];
                    _sx_y[k] = t;
                }
            }
        }

        double _dtx = _sx_x[3] - _sx_x[0];
        double _dty = _sx_y[3] - _sx_y[0];


        double _dt;
        // Aspect ratio of the bounding box, longer side over shorter; for example a 30 by 6 box
        // gives 5.
        if (_dtx > _dty)
        {
            _dt = _dtx / _dty;
            WriteLog(string.Format("x / y _dt : {0}", _dt));
        }
        else
        {
            _dt = _dty / _dtx;
            WriteLog(string.Format("y / x _dt : {0}", _dt));
        }

        if (_dt >= 3)
        {
            // The ratio t1 / t2 must lie strictly between 0 and 1 before the intersection is
            // computed.
            double t1 = (_y[3] - _y[0]) * (_x[2] - _x[1]) - (_x[3] - _x[0]) * (_y[1] - _y[0]);
            double t2 = (_x[2] - _x[3]) * (_y[2] - _y[1]) - (_y[2] - _y[3]) * (_x[1] - _x[0]);
            double _t1 = t1 / t2;

            WriteLog(string.Format("t1 = {0} , t2 = {1} , t3 = {2}", t1, t2, _t1));
            if (0 < _t1 && _t1 < 1)
            {
                double t3 = (_x[0] - _x[1]) * (_y[3] - _y[2]) - (_y[0] - _y[1]) * (_x[3] - _x[2]);
                double _t_1_1 = (_x[0] * _y[1] - _y[0] * _x[1]) * (_x[3] - _x[2]) - (_x[0] - _x[1]) * (_x[3] * _y[2] - _y[3] * _x[2]);
                double _t_2_2 = (_x[0] * _y[1] - _y[0] * _x[1]) * (_y[3] - _y[2]) - (_y[0] - _y[1]) * (_x[3] * _y[2] - _y[3] * _x[2]);

                // Determinant form of the intersection of the line through corners 0 and 1 (ab,
                // cb) with the line through corners 3 and 2 (ad, cd).
                _cross_xy = new double[2] { _t_1_1 / t3, _t_2_2 / t3 };
                WriteLog(string.Format("_c_xy, x {0},  y : {1}", _cross_xy[0], _cross_xy[1]));

                // Accepted only inside the bounding box of the four corners, edges included.
                if ((_sx_x[0] <= _cross_xy[0] && _cross_xy[0] <= _sx_x[3]) && (_sx_y[0] <= _cross_xy[1] && _cross_xy[1] <= _sx_y[3]))
                {
                    return _cross_xy;
                }
            }

            t1 = 0;
            t2 = 0;
            _t1 = 0;

            // Second candidate: the other pair of opposite sides, the lines through corners 0 and
            // 3 (ab, ad) and through 1 and 2 (cb, cd), with the same ratio test and box check.
            double _ct1 = (_y[1] - _y[0]) * (_x[3] - _x[0]) - (_x[1] - _x[0]) * (_y[3] - _y[0]);
            double _ct2 = (_x[2] - _x[1]) * (_y[3] - _y[0]) - (_y[2] - _y[1]) * (_x[3] - _x[0]);
            double _ct3 = _ct1 / _ct2;

            WriteLog(string.Format("_ct1 = {0} , _ct2 = {1} , _ct3 = {2}", _ct1, _ct2, _ct3));
            if (0 < _ct3 && _ct3 < 1)
            {
                double _ct_3 = (_x[0] - _x[3]) * (_y[1] - _y[2]) - (_y[0] - _y[3]) * (_x[1] - _x[2]);
                double _t_1_2 = (_x[0] * _y[3] - _y[0] * _x[3]) * (_x[1] - _x[2]) - (_x[0] - _x[3]) * (_x[1] * _y[2] - _y[1] * _x[2]);
                double _t_2_1 = (_x[0] * _y[3] - _y[0] * _x[3]) * (_y[1] - _y[2]) - (_y[0] - _y[3]) * (_x[1] * _y[2] - _y[1] * _x[2]);

                WriteLog(string.Format("{0}", _t_2_1));
                _cross_xy = new double[2] { _t_1_2 / _ct_3, _t_2_1 / _ct_3 };

                WriteLog(string.Format("_c_xy_2, x {0},  y : {1}", _cross_xy[0], _cross_xy[1]));

                if ((_sx_x[0] <= _cross_xy[0] && _cross_xy[0] <= _sx_x[3]) && (_sx_y[0] <= _cross_xy[1] && _cross_xy[1] <= _sx_y[3]))
                {
                    return _cross_xy;
                }
            }
        }



        // Fallback: round each x to a display column with ConvertPP and count, for each corner,
        // how many corners share its column, itself included. Example: columns 100, 100, 100, 103
        // give counts 3, 3, 3, 1.
        int[] gx = new int[4];

        int[] cmpX = new int[4] { ConvertPP(_x[0], 0), ConvertPP(_x[1], 0), ConvertPP(_x[2], 0), ConvertPP(_x[3], 0) };

        for (int i = 0; i < cmpX.Length; i++)
        {
            int vx = cmpX[i];

            for (int j = 0; j < cmpX.Length; j++)
            {
                if (vx == cmpX[j])
                {
                    gx[i] += 1;
                }
            }
        }

        int[] gy = new int[4];
        int[] cmpY = new int[4] { ConvertPP(_y[0], 1), ConvertPP(_y[1], 1), ConvertPP(_y[2], 1), ConvertPP(_y[3], 1) };

        for (int i = 0; i < cmpY.Length; i++)
        {
            int vy = cmpY[i];

            for (int j = 0; j < cmpY.Length; j++)
            {
                if (vy == cmpY[j])
                {
                    gy[i] += 1;
                }
            }
        }

        double cross_x = 0;
        double cross_y = 0;
        bool x = false;
        bool y = false;
        for (int i = 0; i < gx.Length; i++)
        {
            // A count above 2 means at least three corners share the column; the first such
            // corner's unrounded x is used.
            if (gx[i] > 2)
            {
                x = true;
                cross_x = _x[i];
                break;
            }
        }
        for (int i = 0; i < gy.Length; i++)
        {
            if (gy[i] > 2)
            {
                y = true;
                cross_y = _y[i];
                break;
            }
        }

        // Both axes need such a shared value, otherwise the mean of the four corners is returned.
        if (!x || !y)
        {
            return FindPoint(_x, _y, true);
        }

        // The x and y may come from different corners.
        double[] _xy = new double[2] { cross_x, cross_y };

        WriteLog(string.Format("Return Duplication Point XY : {0}, {1}", _xy[0], _xy[1]));

        return _xy;
    }


    double Distance(double[] x1y1, double[] x2y2)
    {
        double _dtx = (x2y2[0] - x1y1[0]) * (x2y2[0] - x1y1[0]);
        double _dty = (x2y2[1] - x1y1[1]) * (x2y2[1] - x1y1[1]);

        return Math.Sqrt(_dtx + _dty);
    }
    double Distance(double x1, double y1, double x2, double y2)
    {
        double _dtx = (x2 - x1) * (x2 - x1);
        double _dty = (y2 - y1) * (y2 - y1);

        return Math.Sqrt(_dtx + _dty);
    }
    double Diagonal(double w, double h)
    {
        double w1 = w * w;
        double h1 = h * h;

        return Math.Sqrt(w1 + h1);
    }


    /// <summary>
    /// Takes four radii for the corners (0,0), (0,_sh), (_sw,_sh), (_sw,0) and intersects the
    /// circles of each corner pair sharing an edge, using a = (ra² - rb² + L²) / 2L along that edge
    /// of length L and the root of ra² - a² across it, taking the root toward the interior. Returns
    /// {ad, cb, ab, cd} as x, y pairs. Example, _sw = 100, radii √1300 at (0,0) and √5300 at
    /// (_sw,0): (1300 - 5300 + 10000) / 200 = 30 and √(1300 - 900) = 20, so ad = (30, 20).
    /// </summary>
    double[] FindCircleCircleIntersections(double[] r, double p)
    {
        // Squares are taken before p is added, so this call works on the radii as passed in; r is
        // changed in place and the added p only reaches the next call.
        double r0_0 = r[0] * r[0];
        double r2_2 = r[2] * r[2];
        double c0_0 = r[1] * r[1];
        double d3_3 = r[3] * r[3];

        for (int i = 0; i < r.Length; i++)
        {
            r[i] = r[i] + p;
        }

        double _t1 = 0, _t2 = 0, x = 0, y = 0;

        double[] _dt = new double[8];

        double _cx;

        //ad
        _cx = r0_0 - d3_3 + _swp;
        // Pair along the bottom edge: corners (0,0) and (_sw,0).
        _t1 = _sw * 2;
        _t2 = _cx / _t1;
        // Math.Abs keeps the root defined when the circles don't meet; the value is then the root
        // of the magnitude rather than a true intersection.
        x = Math.Sqrt(Math.Abs(r0_0 - (_t2 * _t2)));
        y = x;
        _dt[0] = Math.Abs(_t2);
        _dt[1] = Math.Abs(y);
        _t1 = 0;
        _t2 = 0;
        x = 0;
        y = 0;

        //cb
        _cx = c0_0 - r2_2 + _swp;
        // Pair along the top edge: corners (0,_sh) and (_sw,_sh).
        _t1 = _sw * 2;
        _t2 = _cx / _t1;
        y = Math.Sqrt(Math.Abs(c0_0 - (_t2 * _t2)));
        _dt[2] = Math.Abs(_t2);
        // Measured down from the top edge, since both circles are centred on it.
        _dt[3] = Math.Abs(_sh - y);

        _t1 = 0;
        _t2 = 0;
        x = 0;
        y = 0;

        //ab
        _cx = r0_0 - c0_0 + _shp;
        // Pair along the left edge: the formula gives y and the root gives x.
        _t1 = _sh * 2;
        _t2 = _cx / _t1;
        y = Math.Sqrt(Math.Abs(r0_0 - (_t2 * _t2)));
        _dt[4] = Math.Abs(y);
        _dt[5] = Math.Abs(_t2);

        _t1 = 0;
        _t2 = 0;
        x = 0;
        y = 0;

        //cd
        _cx = d3_3 - r2_2 + _shp;
        // Pair along the right edge: the formula gives y and the root is measured in from x = _sw.
        _t1 = _sh * 2;
        _t2 = _cx / _t1;
        x = Math.Sqrt(Math.Abs(d3_3 - (_t2 * _t2)));
        y = _sw - x;
        _dt[6] = Math.Abs(y);
        _dt[7] = Math.Abs(_t2);

        return _dt;
    }

    double[] FindCircleCircleIntersections(double _x1, double _y1, double _r1, double _x2, double _y2, double _r2, double _p, double c)
    {
        _r1 += _p;
        _r2 += _p;

        double a = _x2 - _x1;
        double b = _y2 - _y1;

        double d = Math.Sqrt(a * a + b * b);

        double r0 = _r1 * _r1;
        double r1 = _r2 * _r2;

        double e = (d * d + r0 - r1) / (2 * d);

        double x3 = _x1 + a * e / d + b / d * Math.Sqrt(r0 - e * e);
        double y3 = _y1 + b * e / d - a / d * Math.Sqrt(r0 - e * e);

        double x31 = _x1 + a * e / d - b / d * Math.Sqrt(r0 - e * e);
        double y31 = _y1 + b * e / d + a / d * Math.Sqrt(r0 - e * e);

        double _x3 = 0;
        double _y3 = 0;

        if (c == 0)
        {
            if (x3 >= x31)
            {
                _x3 = x3;
                _y3 = y3;
            }
            else
            {
                _x3 = x31;
                _y3 = y31;
            }
        }
        else if (c == 1)
        {
            if (y3 >= y31)
            {
                _x3 = x31;
                _y3 = y31;
            }
            else
            {
                _x3 = x3;
                _y3 = y3;
            }
        }
        else if (c == 2)
        {

            if (x3 >= x31)
            {
                _x3 = x31;
                _y3 = y31;
            }
            else
            {
                _x3 = x3;
                _y3 = y3;
            }

        }
        else if (c == 3)
        {

            if (y3 >= y31)
            {
                _x3 = x3;
                _y3 = y3;
            }
            else
            {
                _x3 = x31;
                _y3 = y31;
            }
        }

        return new double[2] { _x3, _y3 };
    }


    /// <summary>
    /// Calibrates the four readings, then pads them so circles around adjacent corners reach each
    /// other: two circles whose centres are an edge of length L apart only meet when their radii
    /// sum to at least L, and opposite-corner sums are moved toward the diagonal. Every padding
    /// step adds the same amount to all four readings, so their differences stay as calibrated. The
    /// w and h parameters hide the fields and receive _sw and _sh.
    /// </summary>
    double[] DataProcessing(double a, double b, double c, double d, double s, double w, double h)
    {
        // _sh here is a local sort copy that hides the field of the same name; _dt keeps the
        // original order and is what gets adjusted and returned.
        double[] _dt = new double[4] { a, b, c, d };
        double[] _sh = new double[4] { a, b, c, d };
        int[] _shi = new int[4] { 0, 1, 2, 3 };

        for (int i = 0; i < _sh.Length; i++)
        {
            for (int k = i + 1; k < _sh.Length; k++)
            {
                // Exchange sort that carries each index with its value, so _shi[0] ends as the
                // lowest index holding the smallest reading, the nearest corner.
                if (_sh[i] > _sh[k])
                {
                    double t = _sh[i];
                    _sh[i] = _sh[k];
                    _sh[k] = t;

                    int ti = _shi[i];
                    _shi[i] = _shi[k];
                    _shi[k] = ti;
                }
            }
        }


        // Linear calibration d + cv·d + jv, from op for type 1 and op1 otherwise; zero readings
        // skip it, so the zero ClickDebug gives the nearest corner stays zero. Example cv = 0.1,
        // jv = 2: 10 becomes 13.
        if (m_nDisplayType == 1)
        {
            double _cv = SingletonA<Config>.Instance.GetValueDouble("op", 0);
            double _jv = SingletonA<Config>.Instance.GetValueDouble("op", 1);

            for (int i = 0; i < _dt.Length; i++)
            {
                if (_dt[i] != 0)
                {
                    _dt[i] = _dt[i] + ((_cv * _dt[i]) + _jv);
                }
            }
        }
        else
        {
            double _cv = SingletonA<Config>.Instance.GetValueDouble("op1", 0);
            double _jv = SingletonA<Config>.Instance.GetValueDouble("op1", 1);

            for (int i = 0; i < _dt.Length; i++)
            {
                if (_dt[i] != 0)
                {
                    _dt[i] = _dt[i] + ((_cv * _dt[i]) + _jv);
                }
            }
        }



        // Scales every reading, zeros included, by _spv·_xv·1000 into rectangle units; ClickDebug
        // divides by the same factors.
        for (int i = 0; i < _dt.Length; i++)
        {
            _dt[i] = _dt[i] * _spv * _xv * 1000d;
        }

        double di;
        double dt;

        // Portrait (w < h) tops up the width pairs before the height pairs, landscape or square
        // the reverse; both then pad the diagonal pairs.
        if (w < h)
        {
            di = 0;

            // Adds half the gap between w and the reading of the corner sharing the bottom or top
            // edge with the nearest one (0↔3, 1↔2). Example w = 100, that reading 60: every
            // reading gains 20 and it becomes 80; the shift is negative when the reading already
            // exceeds w.
            if (_shi[0] == 0)
                di = ((w - _dt[3])) * 0.5d;
            else if (_shi[0] == 1)
                di = ((w - _dt[2])) * 0.5d;
            else if (_shi[0] == 2)
                di = ((w - _dt[1])) * 0.5d;
            else if (_shi[0] == 3)
                di = ((w - _dt[0])) * 0.5d;

            for (int i = 0; i < _dt.Length; i++)
            {
                _dt[i] = _dt[i] + di;
            }


            di = 0;
            dt = 0;

            // Each top-up adds half the shortfall to every reading, which raises the checked
            // pair's sum by the full shortfall so it ends exactly at the edge length. Example:
            // _dt[0] + _dt[3] = 80 with w = 100 adds 10 to each, and the sum becomes 100. Top-ups
            // only add, so a pair already brought up to its edge stays there.
            dt = _dt[0] + _dt[3];

            if (dt < w)
            {
                di = ((w - dt)) * 0.5d;
                for (int i = 0; i < _dt.Length; i++)
                {
                    _dt[i] = _dt[i] + di;
                }
            }


            di = 0;
            dt = 0;

            dt = _dt[1] + _dt[2];

            if (dt < w)
            {
                di = ((w - dt)) * 0.5d;
                for (int i = 0; i < _dt.Length; i++)
                {
                    _dt[i] = _dt[i] + di;
                }
            }

            di = 0;
            dt = 0;
            dt = _dt[0] + _dt[1];
            if (dt < h)
            {
                di = ((h - dt)) * 0.5d;
                for (int i = 0; i < _dt.Length; i++)
                {
                    _dt[i] = _dt[i] + di;
                }
            }



            di = 0;
            dt = 0;

            dt = _dt[3] + _dt[2];
            if (dt < h)
            {
                di = ((h - dt)) * 0.5d;
                for (int i = 0; i < _dt.Length; i++)
                {
                    _dt[i] = _dt[i] + di;
                }
            }

            di = 0;
            dt = 0;

            // Opposite-corner pairs (0, 2) and (1, 3) gain 0.4 of their shortfall against _sdf
            // each, raising the pair's sum by 0.8 of it, so it moves toward the diagonal without
            // reaching it; the pair containing the nearest corner goes first.
            if (_shi[0] == 0 || _shi[0] == 2)
            {
                dt = _dt[0] + _dt[2];
                if (dt < _sdf)
                {
                    di = ((_sdf - dt)) * 0.4d;
                    for (int i = 0; i < _dt.Length; i++)
                    {
                        _dt[i] = _dt[i] + di;
                    }
                }

                di = 0;
                dt = 0;

                dt = _dt[1] + _dt[3];
                if (dt < _sdf)
                {
                    di = ((_sdf - dt)) * 0.4d;
                    for (int i = 0; i < _dt.Length; i++)
                    {
                        _dt[i] = _dt[i] + di;
                    }
                }
            }
            else if (_shi[0] == 1 || _shi[0] == 3)
            {
                dt = _dt[1] + _dt[3];
                if (dt < _sdf)
                {
                    di = ((_sdf - dt)) * 0.4d;
                    for (int i = 0; i < _dt.Length; i++)
                    {
                        _dt[i] = _dt[i] + di;
                    }
                }

                di = 0;
                dt = 0;

                dt = _dt[0] + _dt[2];
                if (dt < _sdf)
                {
                    di = ((_sdf - dt)) * 0.4d;
                    for (int i = 0; i < _dt.Length; i++)
                    {
                        _dt[i] = _dt[i] + di;
                    }
                }
            }
        }
        else
        {


            // Landscape or square: the first shift uses the corner sharing the left or right edge
            // with the nearest one (0↔1, 2↔3) against h, then height pairs are topped up before
            // width pairs.
            di = 0;

            if (_shi[0] == 0)
                di = ((h - _dt[1])) * 0.5d;
            else if (_shi[0] == 1)
                di = ((h - _dt[0])) * 0.5d;
            else if (_shi[0] == 2)
                di = ((h - _dt[3])) * 0.5d;
            else if (_shi[0] == 3)
                di = ((h - _dt[2])) * 0.5d;

            for (int i = 0; i < _dt.Length; i++)
            {
                _dt[i] = _dt[i] + di;
            }

            di = 0;
            dt = 0;

            dt = _dt[0] + _dt[1];

            if (dt < h)
            {
                di = ((h - dt)) * 0.5d;
                for (int i = 0; i < _dt.Length; i++)
                {
                    _dt[i] = _dt[i] + di;
                }
            }

            di = 0;
            dt = 0;

            dt = _dt[3] + _dt[2];

            if (dt < h)
            {
                di = ((h - dt)) * 0.5d;
                for (int i = 0; i < _dt.Length; i++)
                {
                    _dt[i] = _dt[i] + di;
                }
            }

            di = 0;
            dt = 0;
            dt = _dt[0] + _dt[3];
            if (dt < w)
            {
                di = ((w - dt)) * 0.5d;
                for (int i = 0; i < _dt.Length; i++)
                {
                    _dt[i] = _dt[i] + di;
                }
            }



            di = 0;
            dt = 0;

            dt = _dt[1] + _dt[2];
            if (dt < w)
            {
                di = ((w - dt)) * 0.5d;
                for (int i = 0; i < _dt.Length; i++)
                {
                    _dt[i] = _dt[i] + di;
                }
            }

            di = 0;
            dt = 0;

            if (_shi[0] == 0 || _shi[0] == 2)
            {
                dt = _dt[0] + _dt[2];
                if (dt < _sdf)
                {
                    di = ((_sdf - dt)) * 0.4d;
                    for (int i = 0; i < _dt.Length; i++)
                    {
                        _dt[i] = _dt[i] + di;
                    }
                }

                di = 0;
                dt = 0;

                dt = _dt[1] + _dt[3];
                if (dt < _sdf)
                {
                    di = ((_sdf - dt)) * 0.4d;
                    for (int i = 0; i < _dt.Length; i++)
                    {
                        _dt[i] = _dt[i] + di;
                    }
                }
            }
            else if (_shi[0] == 1 || _shi[0] == 3)
            {
                dt = _dt[1] + _dt[3];
                if (dt < _sdf)
                {
                    di = ((_sdf - dt)) * 0.4d;
                    for (int i = 0; i < _dt.Length; i++)
                    {
                        _dt[i] = _dt[i] + di;
                    }
                }

                di = 0;
                dt = 0;

                dt = _dt[0] + _dt[2];
                if (dt < _sdf)
                {
                    di = ((_sdf - dt)) * 0.4d;
                    for (int i = 0; i < _dt.Length; i++)
                    {
                        _dt[i] = _dt[i] + di;
                    }
                }
            }
        }



        return _dt;
    }



    /// <summary>
    /// Builds the four readings a display point would produce and runs them through MathFour, so a
    /// point can be checked against the forward calculation. _d is {x, y} in display units; it is
    /// rounded, multiplied back by _pp, shifted by the config offsets, measured to the four
    /// corners, scaled back to reading units and made relative to the nearest corner.
    /// </summary>
    internal double[] ClickDebug(double[] _d)
    {
        // These locals hide the w and h fields; _d1 works out to Math.Round(_d[0]) · _pp and _d2
        // likewise, using the current _pp for both axes.
        double w = _sw / _pp;
        double h = _sh / _pp;

        double _d1 = (_sw * Math.Round(_d[0])) / w;
        double _d2 = (_sh * Math.Round(_d[1])) / h;

        double _offset_x;
        double _offset_y;

        // Type 1 reassigns the _pp field, ending on mn[1] / 1920 as the constructor does.
        if (m_nDisplayType == 1)
        {
            double _dt = SingletonA<Config>.Instance.GetValueDouble("mn", 0);
            _pp = _dt / 1080;
            w = _sw / _pp;

            _dt = SingletonA<Config>.Instance.GetValueDouble("mn", 1);
            _pp = _dt / 1920;
            h = _sh / _pp;

            _offset_x = SingletonA<Config>.Instance.GetValueDouble("offset_2", 0);
            _offset_y = SingletonA<Config>.Instance.GetValueDouble("offset_2", 1);
        }
        else
        {
            w = _sw / _pp;
            h = _sh / _pp;

            _offset_x = SingletonA<Config>.Instance.GetValueDouble("offset_1", 0);
            _offset_y = SingletonA<Config>.Instance.GetValueDouble("offset_1", 1);
        }


        // Offsets are added as read from config, not divided by _pp the way the constructor stores
        // them.
        _d1 = _d1 + (_offset_x);
        _d2 = _d2 + (_offset_y);

        // Distances in the corner order MathFour expects: (0,0), (0,_sh), (_sw,_sh), (_sw,0).
        double _two = Distance(_d1, _d2, 0, 0);
        double _thr = Distance(_d1, _d2, 0, _sh);
        double _fou = Distance(_d1, _d2, _sw, _sh);
        double _fiv = Distance(_d1, _d2, _sw, 0);

        double[] _df = new double[4] { _two, _thr, _fou, _fiv };
        double[] _dffi = new double[4] { _two, _thr, _fou, _fiv };
        // Tags that ride along in the sort to record which slot of _df held the smallest distance.
        int[] _dffii = new int[4] { 48, 49, 50, 51 };

        for (int i = 0; i < _dffi.Length; i++)
        {
            for (int k = i + 1; k < _dffi.Length; k++)
            {
                if (_dffi[i] > _dffi[k])
                {
                    double t = _dffi[i];
                    _dffi[i] = _dffi[k];
                    _dffi[k] = t;

                    int ti = _dffii[i];
                    _dffii[i] = _dffii[k];
                    _dffii[k] = ti;
                }
            }
        }
        for (int i = 0; i < _df.Length; i++)
        {
            // Inverse of the _spv·_xv·1000 scaling in DataProcessing.
            _df[i] = _df[i] / _spv / _xv * 0.001f;
        }

        double osp = 0;

        // osp is the smallest scaled distance, picked through the tag that sorted first.
        if (_dffii[0] == 48)
        {
            osp = _df[0];
        }
        else if (_dffii[0] == 49)
        {
            osp = _df[1];
        }
        else if (_dffii[0] == 50)
        {
            osp = _df[2];
        }
        else if (_dffii[0] == 51)
        {
            osp = _df[3];
        }

        // Readings become relative to the nearest corner and rounded, so the nearest is exactly 0.
        // Example with unit scaling, _sw = 100, _sh = 60 and point (30, 20): 36.06, 50, 80.62,
        // 72.80 become 0, 14, 45, 37.
        for (int i = 0; i < _df.Length; i++)
        {
            _df[i] = _df[i] - osp;
            _df[i] = Math.Round(_df[i]);
        }

        string msg = string.Format("C1 : {0}, C2 : {1}, C3 : {2}, C4 {3}", _df[0], _df[1], _df[2], _df[3]);
        WriteLog(msg);
        return MathFour(_df);
    }
}
