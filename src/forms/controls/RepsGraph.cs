/*
 * Draws a small panel of learning figures for one item in one of three modes, and hands the
 * remaining modes over to a player control. update copies the item's repetition figures and
 * projects its coming intervals by running the course engine with grade 5. It then starts the
 * animation. OnPaint draws the interval graph, a list of parameters, or a bar with three face
 * sprites. A 50 ms timer advances the bar and the faces only while the control is visible in FACES
 * mode, and repaints on each such tick. pr1, pr2, interval and n1 to n3 are shared between the
 * timer step methods and the drawing code.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using DORDANOR.data;
using DORDANOR.data.learn.items;
using DORDANOR.data.learn.plan;
using DORDANOR.data.learn.course;
using DORDANOR.controllers.interfaces;
using DORDANOR.forms.player;

using DORDANOR.Properties;

namespace DORDANOR.forms.controls {

  public class RepsGraph: Control {

    /// <summary>
    /// GRAPH, TEXTS and FACES are painted by this control. The other three draw nothing here and
    /// only decide the player control's visibility in Refresh.
    /// </summary>
    public enum MODE {
      GRAPH,
      TEXTS,
      FACES,
      PLAYER,
      PLAYER_LINE_TOC,
      LINE_TOC
    };

    public delegate void graphModeChangedDelegate(MODE graphMode);
    public event graphModeChangedDelegate graphModeChanged;

    private MODE graphMode;

    private Graphics gfx;
    private Pen penGraph;
    private Brush brTexts, brBar, brBar1, brBar2;
    private Font fontDay, fontTexts, fontInterval;
    private Timer timer1;

    /// <summary>
    /// The current interval followed by the projected ones, filled by update. GRAPH mode draws
    /// nothing while it is empty.
    /// </summary>
    private List<int> values;

    private Memorized memorized;
    private int pageId, newInterval, oldInterval;
    private float interval;
    private byte repetitions, lapses;
    private int lastRepetition;
    private byte grade;

    /// <summary>
    /// Percentages of the face bar's width for the old interval and for the animated one, set by
    /// initAnimation and animateInterval.
    /// </summary>
    private float pr1, pr2;
    /// <summary>
    /// Frame indexes into the three face sprite strips: 1 is a one-tick blink, and 2 or more means
    /// a play-through is running.
    /// </summary>
    private int n1, n2, n3;
    private float step;

    private Random rand;

    public MODE GraphMode {
      get { return graphMode; }
      set {
        graphMode = value;
        // Repaints, or switches the player, before raising graphModeChanged, so handlers see the
        // control already in the new mode.
        Refresh();
        if (graphModeChanged != null)
          graphModeChanged(value);
      }
    }

    /* Item parameters that are drawn as graph:
      interval
    */
    public RepsGraph() {
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      // Double buffering with all painting done in the paint message keeps the frequent animation
      // repaints from flickering.
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

      values = new List<int>();

      graphMode = MODE.FACES;

      rand = new Random();

      penGraph = new Pen(Color.FromArgb(49, 52, 111));
      brBar = new SolidBrush(Color.FromArgb(49, 52, 111));
      brTexts = new SolidBrush(Color.FromArgb(128, 128, 128));

      // Sizes are in pixels, to match the fixed pixel offsets the drawing code uses for layout.
      fontDay = new Font(Font.FontFamily, 9, GraphicsUnit.Pixel);
      fontTexts = new Font(Font.FontFamily, 11, GraphicsUnit.Pixel);
      fontInterval = new Font(Font.FontFamily, 13, FontStyle.Bold, GraphicsUnit.Pixel);

      brBar1 = new TextureBrush(Resources.xx_graph_bar1);
      brBar2 = new TextureBrush(Resources.xx_graph_bar2);

      timer1 = new Timer();
      timer1.Interval = 50;
      timer1.Tick += new EventHandler(timer1_Tick);
      // Stays off until initAnimation starts it.
      timer1.Enabled = false;
    }

    public void update(
      MemoItem item, Memorized mem, bool assessed) {
      // The shown figures are reset first, so an item of neither exercise type shows zeros and
      // pageId 0. grade is not reset here and is set only in the two item branches.
      values.Clear();
      pageId = 0;
      newInterval = 0;
      oldInterval = 0;
      repetitions = 0;
      lapses = 0;
      lastRepetition = 0;
      memorized = mem;

      MemoItemExerRepeatible riRepeat = item as MemoItemExerRepeatible;
      MemoItemExerOnce riOnce = item as MemoItemExerOnce;

      if (riRepeat != null) {
        pageId = riRepeat.pageNum;

        newInterval = riRepeat.newInterval;
        oldInterval = riRepeat.oldInterval;
        repetitions = riRepeat.repetitions;
        lapses = riRepeat.lapses;
        lastRepetition = riRepeat.lastRepetition;
        grade = riRepeat.grade;

        // The projection runs on a new item built from riRepeat, with grade forced to 5 and
        // randomness suspended, so each step shows the interval a top grade would give. The
        // engine's earlier record is put back and randomness resumed afterwards.
        riRepeat = new MemoItemExerRepeatible(riRepeat);
        var s = data.memoCourse.engine;
        s.Item = riRepeat;
        s.Item.grade = 5;
        s.SuspendRandom = true;
        s.Item.today = data.memoCourse.today;
        var rec = new OptimizationRecord(s.OptRec);
        values.Add(s.Item.newInterval);

        // Each pass moves today to the end of the last interval, computes the next one and appends
        // it, so values ends with five entries. Example: lastRepetition 100 and newInterval 4 set
        // today to 104. When the interval is 0, today is left where it was.
        for (int i = 0; i < 4; i++) {
          if (s.Item.newInterval > 0)
            s.Item.today = s.Item.lastRepetition + s.Item.newInterval;
          s.InitializeOptRec();
          s.ComputeNewInterval();
          s.CommitOptRec();

          values.Add(s.Item.newInterval);
          // An item never repeated has lastRepetition 0. It is set to the course's today so that
          // the next pass adds the interval to today rather than to day 0.
          if (s.Item.lastRepetition == 0)
            s.Item.lastRepetition = data.memoCourse.today;
        }
        s.OptRec = rec;
        s.SuspendRandom = false;
      }
      else if (riOnce != null)
        grade = riOnce.grade;

      initAnimation(assessed);
    }

    public override void Refresh() {
      // Only the three painted modes repaint the control, and they hide the player. The player
      // modes skip the repaint entirely.
      if (graphMode == MODE.FACES ||
        graphMode == MODE.GRAPH ||
        graphMode == MODE.TEXTS) {
        base.Refresh();
        if (playerCtrl != null && playerCtrl.Visible) {
          playerCtrl.Visible = false;
        }
      }
      else if (playerCtrl != null) {
        // The player is shown in PLAYER mode and on its line under the contents, and enabled only
        // when it has a file loaded.
        playerCtrl.Visible = graphMode == MODE.PLAYER || graphMode == MODE.PLAYER_LINE_TOC;
        playerCtrl.Enabled = !String.IsNullOrEmpty(((IPlayer)playerCtrl).CurrentFileName);
      }
    }

    protected override void OnPaint(PaintEventArgs e) {
      gfx = e.Graphics;
      gfx.CompositingMode = CompositingMode.SourceOver;
      gfx.InterpolationMode = InterpolationMode.NearestNeighbor;
      gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
      gfx.SmoothingMode = SmoothingMode.AntiAlias;

      int fh = fontTexts.Height;
      var r = ClientRectangle;

      // Returns before drawing anything while Txt is not initialized, leaving only the background.
      if (!Txt.isInitialized)
        return;

      switch (graphMode) {
        case MODE.GRAPH : {
          // One text line is taken off the bottom so the time label under the axis fits inside the
          // control.
          r.Height -= fh;
            if (values.Count > 0) {
              drawGraph(r);
              drawGraphLabels(r);
              drawBar(r, values);
            }
            break;
          }
        case MODE.TEXTS : {
              drawParameters(r);
              break;
            }
        case MODE.FACES : {
              drawFaces(r);
              break;
            }
      }
      gfx.Flush();
    }

    /// <summary>
    /// Marks the first four values along the time axis, scaled so that values[3] lands near the far
    /// end: x = 6 + v * (Width - 25) / values[3]. Example: width 225 and values 1, 3, 8, 20 put 8
    /// at 6 + 8 * 200 / 20 = 86. Labels on odd entries are raised by about one text height, so that
    /// neighbouring numbers do not overlap. Labels are also kept at least 5 px from the left edge.
    /// </summary>
    private void drawBar(Rectangle r, List<int> values) {
      int maxValue = values[3];

      for (int i = 0; i < 4; i++) {
        var v = values[i];
        int x = 6 + v * (r.Width - 25) / maxValue;
        gfx.DrawLine(penGraph,
          new Point(r.Left + x, r.Bottom - 5),
          new Point(r.Left + x, r.Bottom - 2));
        gfx.FillRectangle(brBar, new Rectangle(
          r.Left + x - 1, r.Bottom - 26, 2, 15));

        string txt = v.ToString();
        SizeF sz = gfx.MeasureString(txt, fontDay);
        RectangleF rf = new RectangleF();
        rf.X = r.Left + x - sz.Width / 2;
        if (rf.X < r.Left + 5)
          rf.X = r.Left + 5;
        rf.Width = sz.Width;

        rf.Y = r.Bottom - 27 - sz.Height;
        if (i % 2 > 0)
          rf.Y -= sz.Height - 3;

        rf.Height = sz.Height;
        gfx.DrawString(txt, fontDay, brTexts, rf);
      }
    }

    private void drawGraph(Rectangle r) {
      // Draws the vertical axis 5 px in from the left, and the horizontal axis 5 px above the
      // bottom with a short stroke near its right end.
      gfx.DrawLines(penGraph,
        new Point[] {
          new Point(r.Left + 5, r.Bottom),
          new Point(r.Left + 5, r.Top)
        });

      gfx.DrawLines(penGraph, new Point[] {
        new Point(r.Left, r.Bottom - 5),
        new Point(r.Right, r.Bottom - 5),
        new Point(r.Right - 15, r.Bottom),
        new Point(r.Right - 15, r.Bottom - 6)
      });
    }

    private void drawGraphLabels(Rectangle r) {
      string txt = Txt.get("learn.graph.retention");
      SizeF sz = gfx.MeasureString(txt, fontTexts);
      RectangleF rf = new RectangleF();
      rf.X = r.Left - sz.Width;
      rf.Width = sz.Width;
      rf.Y = r.Top;
      rf.Height = sz.Height;

      txt = Txt.get("learn.graph.time");
      sz = gfx.MeasureString(txt, fontTexts);
      rf = new RectangleF();
      // The time label is right-aligned to the axis end and sits just below the shortened
      // rectangle, in the row that OnPaint reserved.
      rf.X = r.Right - sz.Width;
      rf.Width = sz.Width;
      rf.Y = r.Bottom - 1;
      rf.Height = sz.Height;
      gfx.DrawString(txt, fontTexts, brTexts, rf);
    }

    /// <summary>
    /// Each row moves down one text line. A progress box goes 35 px left of the first row's value
    /// and is filled by memorized/total: the inner width is 28, so 3 of 4 gives 21 px.
    /// </summary>
    private void drawParameters(Rectangle r) {
      int fh = fontTexts.Height;
      RectangleF rf = new RectangleF();

      rf.X = r.Left + 10;
      rf.Width = r.Width - 10;
      rf.Y = r.Top + 5;
      rf.Height = r.Height - 5;

      Point pt = drawSingleParam(rf,
           Txt.get("learn.properties.done"),
           memorized != null ? memorized.ToString() : "0%");
      rf.Y += fh;

      Rectangle rt = new Rectangle(pt.X - 35, pt.Y + 1, 30, 8);
      gfx.DrawRectangle(penGraph, rt);
      rt.Inflate(new Size(-1, -1));
      rt.Width = memorized != null && memorized.total > 0 ?
        rt.Width * memorized.memorized /
        memorized.total :
        0;
      gfx.FillRectangle(new SolidBrush(penGraph.Color), rt);

      // pageId stays 0 unless update was given a repeatable item, so for other items only the
      // progress row appears.
      if (pageId == 0)
        return;

      // Day numbers become dates through DateInDays, and 0 shows a dash. The next repetition is
      // the last one plus the new interval.
      string sLastRepetition = lastRepetition > 0 ?
        DateInDays.fromDays(lastRepetition).ToShortDateString() :
        "-";

      drawSingleParam(rf,
        Txt.get("learn.properties.last-repetition"),
        sLastRepetition);
      rf.Y += fh;

      drawSingleParam(rf,
        Txt.get("learn.properties.new-interval"),
        newInterval.ToString());
      rf.Y += fh;

      string sNextRepetition = lastRepetition > 0 ?
        DateInDays.fromDays(lastRepetition + newInterval).
        ToShortDateString() : "-";

      drawSingleParam(rf,
        Txt.get("learn.properties.next-repetition"),
        sNextRepetition);
      rf.Y += fh;
    }

    /// <summary>
    /// Draws the label at the row's left and right-aligns the value 10 px from the row's right
    /// edge, then returns the value's position. rf is a struct passed by value, so moving X here
    /// does not shift the caller's row.
    /// </summary>
    private Point drawSingleParam(RectangleF rf, string str1, string str2) {
      gfx.DrawString(str1 + ":", fontTexts, brTexts, rf.Location);
      SizeF sz = gfx.MeasureString(str2, fontTexts);
      rf.X = rf.X + rf.Width - sz.Width - 10;
      gfx.DrawString(str2, fontTexts, brBar, rf.Location);
      return Point.Round(rf.Location);
    }

    /// <summary>
    /// The bar is 115 px narrower than the control, or 10 px below a width of 125, which leaves
    /// room for the sprites on its right. The old-interval segment uses brBar1 with its value
    /// above. The new segment uses brBar2 with the animated interval in bold below. Whichever is
    /// shorter is drawn first from the left, and the longer one continues from its end. Example: a
    /// width of 240 gives a bar of 125, and pr1 50 gives x = 124 * 50 / 100 = 62.
    /// </summary>
    private void drawFaces(Rectangle rect) {
      var r = new Rectangle(
        rect.X + 3,
        rect.Y + 25,
        Width > 125 ? Width - 115 : 10,
        19);

      using(Pen p = new Pen(Color.FromArgb(208, 208, 208))) {

        gfx.SmoothingMode = SmoothingMode.None;

        gfx.DrawRectangle(p, r);
        int x;

        if(pr2 >= pr1) {
          x = (int)((r.Width - 1) * pr1 / 100);
          Rectangle q = new Rectangle(0, 0, x, r.Height - 1);
          Rectangle r1 = new Rectangle(r.X + 1, r.Y + 1,
          q.Width, q.Height);

          gfx.FillRectangle(brBar1, r1);
          gfx.DrawLine(p, r1.Right, r1.Top - 1, r1.Right, r1.Top - 20);

          PointF v = new PointF(r1.Right + 3, r1.Top - 20);
          gfx.DrawString(oldInterval.ToString("0"), fontTexts,
            Brushes.Gray, v);

          x = (int)((r.Width - 1) * pr2 / 100);
          q.X = r1.Width;
          q.Width = x - r1.Width;
          r1.X = r1.Right;
          r1.Width = q.Width;

          if (pr2 > 0) {
            gfx.FillRectangle(brBar2, r1);
            gfx.DrawLine(p, r1.Right - 1, r1.Bottom,
              r1.Right - 1, r1.Bottom + 20);

            v.X = r1.Right + 3;
            v.Y = r1.Bottom + 20 - fontTexts.Height;
            gfx.DrawString(interval.ToString("0"),
              fontInterval, Brushes.Black, v);
          }
        }
        else {
          x = (int)((r.Width - 1) * pr2 / 100);
          Rectangle q = new Rectangle(0, 0, x, r.Height - 1);
          Rectangle r1 = new Rectangle(r.X + 1, r.Y + 1, q.Width, q.Height);

          if (pr2 > 0) {
            gfx.FillRectangle(brBar2, r1);
            gfx.DrawLine(p, r1.Right, r1.Bottom, r1.Right, r1.Bottom + 20);

            PointF v = new PointF(r1.Right + 3, r1.Bottom + 20 - fontTexts.Height);
            gfx.DrawString(interval.ToString("0"), fontInterval,
              Brushes.Black, v);
          }

          x = (int)((r.Width - 1) * pr1 / 100);
          q.X = r1.Width;
          q.Width = x - r1.Width;
          r1.X = r1.Right;
          r1.Width = q.Width;
          gfx.FillRectangle(brBar1, r1);
          gfx.DrawLine(p, r1.Right, r1.Top - 1, r1.Right, r1.Top - 20);

          PointF v2 = new PointF(r1.Right + 3, r1.Top - 20);
          gfx.DrawString(oldInterval.ToString("0"), fontTexts,
            Brushes.Gray, v2);
        }
        gfx.SmoothingMode = SmoothingMode.AntiAlias;
      }

      // Each sprite sheet is a strip of equal-width frames, and the frame index times the width
      // picks the source rectangle. Example: n2 = 3 reads from x = 141 in the 47 px strip.
      Rectangle s = new Rectangle(n1*29, 0, 29, 26);
      var d = new Rectangle(r.Right + 11, r.Top - 5, s.Width, s.Height);
      gfx.DrawImage(Resources.zz_anim_face1, d, s, GraphicsUnit.Pixel);

      s = new Rectangle(n2*47, 0, 47, 26);
      d = new Rectangle(r.Right + 40, r.Top - 5, s.Width, s.Height);
      gfx.DrawImage(Resources.zz_anim_face2, d, s, GraphicsUnit.Pixel);

      s = new Rectangle(n3*25, 0, 25, 45);
      d = new Rectangle(r.Right + 88, r.Top - 24, s.Width, s.Height);
      gfx.DrawImage(Resources.zz_anim_face3, d, s, GraphicsUnit.Pixel);

      // The figures below the faces appear only when there is a nonzero total to divide by.
      if (memorized != null && memorized.total > 0) {
        int fh = fontTexts.Height;
        RectangleF rf = new RectangleF();

        rf.X = rect.Left + 10;
        rf.Width = rect.Width - 10;
        rf.Y = rect.Top + 65;
        rf.Height = rect.Height - 5;

        Point pt = drawSingleParam(rf,
           Txt.get("learn.properties.done"),
           memorized != null ? memorized.ToString() : "0%");
        rf.Y += fh;

        Rectangle rt = new Rectangle(pt.X - 35, pt.Y + 1, 30, 8);
        gfx.DrawRectangle(penGraph, rt);
        rt.Inflate(new Size(-1, -1));
        rt.Width = memorized != null ?
          rt.Width * memorized.memorized /
          memorized.total :
          0;
        gfx.FillRectangle(new SolidBrush(penGraph.Color), rt);

        if(pageId > 0) {
          drawSingleParam(rf,
            Txt.get("learn.properties.new-interval"),
            newInterval.ToString());
          rf.Y += fh;

          string sNextRepetition = lastRepetition > 0 ?
            DateInDays.fromDays(lastRepetition + newInterval).
            ToShortDateString() : "-";

          drawSingleParam(rf,
            Txt.get("learn.properties.next-repetition"),
            sNextRepetition);
          rf.Y += fh;
        }
      }
    }

    private void timer1_Tick(object sender, EventArgs e) {
      // Ticks do nothing while the control is hidden or in another mode, though the timer keeps
      // running.
      if (!Visible || graphMode != MODE.FACES)
        return;
      animateInterval();
      animateFaces();
      Refresh();
    }

    /// <summary>
    /// step spreads the change over about 15 ticks. Example: old 10 and new 40 give 2 per tick,
    /// about 0.75 s at 50 ms. When assessed with both intervals set, both bar segments start at
    /// half width and the animation starts from the old interval. Otherwise step is 0 and the
    /// percentages stay at 0. The grade starts one face's play-through: 4–5 the third, 2–3 the
    /// second, 0–1 the first. Starting at frame 2 keeps the blink logic away from that face.
    /// </summary>
    private void initAnimation(bool assessed) {
      step = assessed ? (newInterval - oldInterval) / 15f : 0;
      pr1 = pr2 = 0;
      if (oldInterval > 0 && newInterval > 0) {
        if (assessed) {
          pr1 = pr2 = 50;
        }
      }

      n1 = n2 = n3 = 0;
      if (assessed) {
        interval = oldInterval;
        switch (grade) {
        case 4:
        case 5:
        n3 = 2;
        break;
        case 2:
        case 3:
        n2 = 2;
        break;
        case 0:
        case 1:
        n1 = 2;
        break;
        }
      }
      else
        interval = newInterval;

      if (graphMode == MODE.GRAPH || graphMode == MODE.FACES ||
        graphMode == MODE.TEXTS)
        Refresh();
      timer1.Start();
    }

    /// <summary>
    /// When growing, the old segment is oldInterval as a percentage of newInterval, and the moving
    /// one climbs to 100 before clamping. When shrinking, the old interval fills the bar and the
    /// moving one falls to newInterval as an integer percentage of oldInterval. Example: old 40 and
    /// new 10 end at pr2 = 25. Returns true while still moving.
    /// </summary>
    private bool animateInterval() {
      var rv = false;
      interval += step;
      if (step > 0) {
        pr1 = oldInterval * 100f / newInterval;
        pr2 = interval * 100 / newInterval;
        if (interval > newInterval) {
          pr2 = 100;
          interval = newInterval;
          step = 0;
        }
        else
          rv = true;
      }
      else if (step < 0) {
        pr1 = 100;
        pr2 = interval * 100 / oldInterval;
        if (interval < newInterval) {
          pr2 = newInterval * 100 / oldInterval;
          step = 0;
          interval = newInterval;
        }
        else
          rv = true;
      }
      return rv;
    }

    /// <summary>
    /// The three faces follow one rule. At 2 or more a face advances one frame per tick up to its
    /// last frame (28, 31 or 32 in order) and holds there until initAnimation resets it. At 0,
    /// Next(100) &gt; 98 matches only 99, so a 1 in 100 chance sends it to frame 1 for a single
    /// tick before it returns to 0.
    /// </summary>
    private bool animateFaces() {
      var rv = false;
      if (n3 > 1 && n3 <= 28) {
        n3++;
        if (n3 > 28)
          n3 = 28;
        else
          rv = true;
      }
      else if (n3 == 0 && rand.Next(100) > 98) {
        n3 = 1;
        rv = true;
      }
      else if (n3 == 1) {
        n3 = 0;
        rv = true;
      }

      if (n2 > 1 && n2 <= 31) {
        n2++;
        if (n2 > 31)
          n2 = 31;
        else
          rv = true;
      }
      else if (n2 == 0 && rand.Next(100) > 98) {
        n2 = 1;
        rv = true;
      }
      else if (n2 == 1) {
        n2 = 0;
        rv = true;
      }

      if (n1 > 1 && n1 <= 32) {
        n1++;
        if (n1 > 32)
          n1 = 32;
        else
          rv = true;
      }
      else if (n1 == 0 && rand.Next(100) > 98) {
        n1 = 1;
        rv = true;
      }
      else if (n1 == 1) {
        n1 = 0;
        rv = true;
      }
      return rv;
    }

    // Player
    private PlayerCtrl playerCtrl;

    /// <summary>
    /// Supplies the course engine and today used by update. It must be set before update is called
    /// with a repeatable item.
    /// </summary>
    protected ILearnData _data;

    public virtual ILearnData data {
      get { return _data; }
      set { _data = value; }
    }

    /// <summary>
    /// The assigned player is disposed along with this control.
    /// </summary>
    public virtual PlayerCtrl Player {
      get { return playerCtrl; }
      set { playerCtrl = value; }
    }

    protected override void Dispose(bool disposing) {
      // Disposes the timer, drawing objects and player whatever disposing says, then the base
      // control.
      DisposeObject(timer1);
      DisposeObject(penGraph);
      DisposeObject(brBar);
      DisposeObject(brTexts);
      DisposeObject(fontDay);
      DisposeObject(fontTexts);
      DisposeObject(fontInterval);
      DisposeObject(brBar1);
      DisposeObject(brBar2);
      DisposeObject(playerCtrl);
      base.Dispose(disposing);
    }

    /// <summary>
    /// Null references are skipped, so fields never created or assigned can be passed in.
    /// </summary>
    protected void DisposeObject(IDisposable obj) {
      if (obj != null) {
        obj.Dispose();
        obj = null;
      }
    }

    #region util component code
    private void InitializeComponent() {
      this.SuspendLayout();
      this.ResumeLayout(false);

    }
    #endregion
  }
}
