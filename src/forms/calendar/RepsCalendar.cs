/*
 * Paints one month as a grid of seven columns by up to six rows, with a row of weekday names, a
 * column of row numbers, and each day's number plus its count from the RepsTable when that count
 * is positive. The user can select either a range of days or a range of weekday columns with the
 * mouse. OnPaint works out the cell geometry and the grid position of the first day, and the hit
 * tests read those values back. The mouse handlers keep selections in paired start/end fields that
 * painting reads, and on release they raise selection events or ShowContextMenu. The form then
 * calls setFreeDays and the query methods, which read and write the freeDays and freeWeekDays
 * flags of the shared RepsTable. getAllDaysFromHeader, the selection-list helpers and
 * drawTopHeader read dtfi, which only OnPaint and getDateString assign, so one of those two must
 * run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;
using DORDANOR.data.learn.plan;

namespace DORDANOR.forms.calendar
{
  /// <summary>
  /// Owner-drawn control. All of its state lives in the fields below, and the grid geometry is
  /// recomputed on every paint.
  /// </summary>
  public class RepsCalendar : Control
  {
    /// <summary>
    /// Shared table: date, days, firstDay, freeDays and freeWeekDays are read, and both flag arrays
    /// are written by setFreeDays and the helpers it calls.
    /// </summary>
    private RepsTable reps;  
  	private bool canSelectDays;
    private Graphics gfx;
    /// <summary>
    /// Palette rebuilt and disposed on every paint. drawDay reads three consecutive entries per
    /// style, so a style index g also uses g+1 and g+2.
    /// </summary>
    private Pen[] pen;
    /// <summary>
    /// Size of one day cell, taken from the last paint and reused by the mouse hit tests.
    /// </summary>
    private Size sd;
    /// <summary>
    /// Width of the left number column and height of the top name row, from the last paint.
    /// </summary>
    private Size sh;
    /// <summary>
    /// Bounds of the 7x6 day grid inside the client area.
    /// </summary>
    private Rectangle rc;
    private DateTimeFormatInfo dtfi;
    private Font fontDay;
    private Font fontReps;
    /// <summary>
    /// Grid position (0-based, row-major) of the first day. stop is start plus the number of days
    /// and is exclusive.
    /// </summary>
    private int start;
    private int stop;
    /// <summary>
    /// Day selection as 1-based day numbers, 0 meaning none. The two ends may be in either order,
    /// because every reader takes the min and max.
    /// </summary>
    private int selectStart;
    private int selectEnd;
    /// <summary>
    /// Single day that was selected before the current left press. Mouse-up compares against it so
    /// that clicking the same lone day again clears the selection.
    /// </summary>
    private int selectOld;
    /// <summary>
    /// Weekday-column selection as column numbers 1..7, counted from the culture's first day of
    /// week, with 0 meaning none. It is exclusive with the day selection.
    /// </summary>
    private int selWeekDayStart;
    private int selWeekDayEnd;
    private int selWeekDayOld;

		public RepsTable RepsTable
		{
			get
			{
				return this.reps;
			}
			set
			{
        // Replacing the table drops both selections, because their numbers refer to the old month.
        // No repaint is requested here.
        this.reps = value;
        this.selectStart = 0;
        this.selectEnd = 0;
        this.selectOld = 0;
        this.selWeekDayStart = 0;
        this.selWeekDayEnd = 0;
        this.selWeekDayOld = 0;
			}
		}

    public bool CanSelectDays
    {
      get
      {
        return this.canSelectDays;
      }
      set
      {
        this.canSelectDays = value;
        // Turning selection off clears both ranges, so painting and the query methods stop seeing
        // a stale selection.
        if (value == false)
        {
          this.selectStart = 0;
          this.selectEnd = 0;
          this.selectOld = 0;
          this.selWeekDayStart = 0;
          this.selWeekDayEnd = 0;
          this.selWeekDayOld = 0;
        }
      }
    }

    /// <summary>
    /// Maximum number of weekday columns that may be marked free at once, leaving at least one of
    /// the seven unmarked.
    /// </summary>
    public const int WEEK_DAYS_SELECTION_LIMIT = 6;

    public RepsCalendar()
    {
      // Painting happens only in OnPaint and is double buffered, so the full redraw on each
      // Refresh during a drag does not flicker.
      this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      DateTime today = DateTime.Now;
      // Starts on the current month until a table is assigned.
      this.reps = new RepsTable(today.Year, today.Month);
      this.canSelectDays = true;
      this.selectStart = 0;
      this.selectEnd = 0;
      this.selectOld = 0;
      this.selWeekDayStart = 0;
      this.selWeekDayEnd = 0;
      this.selWeekDayOld = 0;

    }

  	public string getDateString()
    {
      // Also caches the UI culture's format info in dtfi, which the column helpers depend on.
      this.dtfi = Thread.CurrentThread.CurrentUICulture.DateTimeFormat;
  		return String.Format("{0} {1}", dtfi.GetMonthName(this.reps.date.Month), this.reps.date.Year);

    }

    
    protected override void OnPaint(PaintEventArgs e)
    {
      
        this.gfx = e.Graphics;
        // The pens are allocated per paint and released in the finally block, so nothing stays
        // alive between paints.
        this.pen = new Pen[34];
        
        try
        {

          // Предопределённые цвета:
          this.pen[0] = new Pen(Color.FromArgb(164, 168, 140));
          this.pen[1] = new Pen(Color.FromArgb(174, 178, 152));
          this.pen[2] = new Pen(Color.FromArgb(152, 156, 132));
          this.pen[3] = new Pen(Color.FromArgb(230, 233, 236));
          this.pen[4] = new Pen(Color.FromArgb(243, 245, 247));
          this.pen[5] = new Pen(Color.FromArgb(180, 188, 196));
          this.pen[6] = new Pen(Color.FromArgb(180, 188, 196));
          this.pen[7] = new Pen(Color.FromArgb(230, 233, 236));
          this.pen[8] = new Pen(Color.FromArgb(112, 126, 140));
          this.pen[9] = new Pen(Color.FromArgb(246, 247, 243));
          this.pen[10] = new Pen(Color.FromArgb(227, 229, 219));
          this.pen[11] = new Pen(Color.FromArgb(89, 89, 89));
          this.pen[12] = new Pen(Color.FromArgb(168, 192, 232));
          this.pen[13] = new Pen(Color.FromArgb(190, 208, 238));
          this.pen[14] = new Pen(Color.FromArgb(82, 130, 208));
          this.pen[15] = new Pen(Color.FromArgb(197, 164, 166));
          this.pen[16] = new Pen(Color.FromArgb(205, 172, 173));
          this.pen[17] = new Pen(Color.FromArgb(162, 133, 139));
          this.pen[18] = new Pen(Color.FromArgb(154, 136, 163));
          this.pen[19] = new Pen(Color.FromArgb(168, 146, 167));
          this.pen[20] = new Pen(Color.FromArgb(96, 93, 147));
          this.pen[21] = new Pen(Color.FromArgb(173, 126, 129));
          this.pen[22] = new Pen(Color.FromArgb(213, 187, 188));
          this.pen[23] = new Pen(Color.FromArgb(120, 75, 78));
          this.pen[24] = new Pen(Color.FromArgb(129, 109, 139));
          this.pen[25] = new Pen(Color.FromArgb(173, 158, 180));
          this.pen[26] = new Pen(Color.FromArgb(99, 84, 107));
          this.pen[27] = new Pen(Color.FromArgb(111, 151, 217));
          this.pen[28] = new Pen(Color.FromArgb(180, 201, 235));
          this.pen[29] = new Pen(Color.FromArgb(60, 104, 193));
          this.pen[30] = new Pen(Color.FromArgb(184, 137, 138));
          this.pen[31] = new Pen(Color.FromArgb(215, 220, 225));
          this.pen[32] = new Pen(Color.FromArgb(243, 245, 247));
          this.pen[33] = new Pen(Color.FromArgb(180, 188, 196));

          // создадим меньший шрифт для дня:
          this.fontDay = new Font(this.Font.FontFamily, 7f);
          this.fontReps = new Font(this.Font.FontFamily, 14f);

          // координаты дней и шапки:
          this.sd = new Size();
          // Example: a 500x300 client gives cells of 68x46 and headers of 21 pixels (500-476-3 and
          // 300-276-3), so rc starts 23 pixels in from the left and the top.
          this.sd.Width = (this.ClientRectangle.Width * 137) / 1000;
          this.sd.Height = (this.ClientRectangle.Height * 154) / 1000;
          this.sh = new Size();
          this.sh.Width = this.ClientRectangle.Width - 7 * this.sd.Width - 2 - 1;
          this.sh.Height = this.ClientRectangle.Height - 6 * this.sd.Height - 2 - 1;
          this.rc = new Rectangle();
          this.rc.X = this.ClientRectangle.X + this.sh.Width + 2;
          this.rc.Y = this.ClientRectangle.Y + this.sh.Height + 2;
          this.rc.Width = this.sd.Width * 7;
          this.rc.Height = this.sd.Height * 6;

          // качество графики:
          this.gfx.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
          this.gfx.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
          this.gfx.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
          this.gfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;



					this.dtfi = Thread.CurrentThread.CurrentUICulture.DateTimeFormat;
					// начальные координаты:
          DateTime currDay = this.reps.date;
          // Shifts the weekday of reps.date into the culture's column order. For example, a
          // Wednesday (3) with Monday (1) first gives start 2, and a Sunday (0) gives -1, which
          // wraps to 6.
          this.start = (int)currDay.DayOfWeek - (int)this.dtfi.FirstDayOfWeek;
          if (this.start < 0)
            this.start += 7;
          this.stop = this.start + this.reps.days.Length;
          int pos = 0;

          // рисуем:
          this.drawBackground();
          this.drawFirstHeader();
          this.drawTopHeader();
          // Row labels are the ceiling of the date's day of year over seven. For example, day 32
          // gives 5, so the rows read 5 to 10.
          this.drawLeftHeader((int)Math.Ceiling((double)currDay.DayOfYear / 7d));
          Rectangle r = new Rectangle(this.rc.Location, this.sd);
          for (int y = 0; y < 6; y++)
          {
            for (int x = 0; x < 7; x++)
            {
              // Cells before start or after the last day stay empty, and currDay only advances on
              // real day cells.
              if (pos >= this.start && pos < this.stop)
              {
                // With no day selection both ends are 0 and a day number is at least 1, so this is
                // false. The column test then lets a selected weekday column highlight every day
                // in it.
                bool sel = Math.Min(this.selectStart, this.selectEnd) <= currDay.Day && currDay.Day <= Math.Max(this.selectStart, this.selectEnd);
                if (!sel)
                  sel = (Math.Min(this.selWeekDayStart, this.selWeekDayEnd) <= (x + 1) && (x + 1) <= Math.Max(this.selWeekDayStart, this.selWeekDayEnd));
                this.drawDay(r, currDay.Day, DateInDays.isSame(DateTime.Now, currDay), sel);
                currDay = currDay.AddDays(1);
              }
              r.Offset(this.sd.Width, 0);
              pos++;
            }
            // Stops after the row that holds the last day, so a month that fits in five rows
            // leaves the sixth row as plain background.
            if (pos >= this.stop)
              break;
            r.Offset(0, this.sd.Height);
            r.X = this.rc.X;
          }


          this.gfx.Flush();

        }
        finally
        {
          // Runs even when drawing throws, so the pens and fonts made above do not leak.
          for (int i = 0; i < this.pen.Length; i++)
            this.pen[i].Dispose();
          if (this.fontDay != null)
            this.fontDay.Dispose();
          if (this.fontReps != null)
            this.fontReps.Dispose();
        }

    }
    /// <summary>
    /// Fills the grid and draws the 6 inner vertical and 5 inner horizontal lines before the day
    /// cells are painted over them.
    /// </summary>
    private void drawBackground()
    {
      Point pF = new Point();
      Point pT = new Point();

      // фон:
      using (Brush b = new SolidBrush(this.pen[9].Color))
        this.gfx.FillRectangle(b, this.rc);
      for (int x = 1; x < 7; x++)
      {
        pF.X = this.rc.X + x * this.sd.Width;
        pF.Y = this.rc.Top;
        pT.X = pF.X;
        pT.Y = this.rc.Bottom;
        this.gfx.DrawLine(this.pen[10], pF, pT);
      }
      for (int y = 1; y < 6; y++)
      {
        pF.X = this.rc.Left;
        pF.Y = this.rc.Y + y * this.sd.Height;
        pT.X = this.rc.Right;
        pT.Y = pF.Y;
        this.gfx.DrawLine(this.pen[10], pF, pT);
      }
      this.gfx.DrawRectangle(this.pen[11], this.rc);

    }
    /// <summary>
    /// Top-left corner cell, drawn like a header with no text.
    /// </summary>
    private void drawFirstHeader()
    {

      Rectangle rH = new Rectangle();
      rH.X = this.ClientRectangle.X;
      rH.Y = this.ClientRectangle.Y;
      rH.Width = this.sh.Width;
      rH.Height = this.sh.Height;


      using (Brush b = new SolidBrush(this.pen[0].Color))
        this.gfx.FillRectangle(b, rH);
      this.gfx.DrawRectangle(this.pen[11], rH);
      rH.Inflate(-1, -1);   // для рамки

      this.drawHeader(rH, "", false, false);
    }
    /// <summary>
    /// Column names come from AbbreviatedDayNames, rotated so that column 0 is the culture's first
    /// day of week.
    /// </summary>
    private void drawTopHeader()
    {
      string[] aDays = this.dtfi.AbbreviatedDayNames; // 0 - вс, 1 - пн, .. 6 - сб
      // взять левую верхнюю точку для верхних заголовков формы:
      Rectangle rH = new Rectangle();
      rH.X = this.rc.X;
      rH.Y = this.ClientRectangle.Y;
      rH.Width = this.rc.Width;
      rH.Height = this.sh.Height;

      using (Brush b = new SolidBrush(this.pen[0].Color))
        this.gfx.FillRectangle(b, rH);
      this.gfx.DrawRectangle(this.pen[11], rH);

      rH.Width = this.sd.Width;
      rH.Inflate(-1, -1);

      // Converted to 0-based columns. With no selection both become -1, so no column shows as
      // selected.
      int wdStart = Math.Min(this.selWeekDayStart, this.selWeekDayEnd) - 1;
      int wdStop = Math.Max(this.selWeekDayStart, this.selWeekDayEnd) - 1;

      // идём от первого дня недели:
      for (int i = 0; i < aDays.Length; i++)
      {
        // индекс из массива:
        int index = (int)this.dtfi.FirstDayOfWeek + i;
        if (index > 6)
          index -= 7;
        bool s = (i >= wdStart && i <= wdStop);  // выделен ли?
        // freeWeekDays is indexed by column position, not by DayOfWeek, which matches how the
        // selection helpers use it.
        bool m = this.reps.freeWeekDays[i];      // помечен ли?
        this.drawHeader(rH, aDays[index], s, m);
        rH.Offset(this.sd.Width, 0);
      }
    }
    /// <summary>
    /// Fills the whole left strip, then labels six rows with consecutive numbers from startNum,
    /// even when painting stops after five rows.
    /// </summary>
    private void drawLeftHeader(int startNum)
    {
      // взять левую верхнюю точку для левых заголовков формы:
      Rectangle rH = new Rectangle();
      rH.X = this.ClientRectangle.X;
      rH.Y = this.rc.Y;
      rH.Width = this.sh.Width;
      rH.Height = this.rc.Height;

      // очистить область:
      using (Brush b = new SolidBrush(this.pen[0].Color))
        this.gfx.FillRectangle(b, rH);
      this.gfx.DrawRectangle(this.pen[11], rH);

      rH.Height = this.sd.Height;
      rH.Inflate(-1, -1);

      for (int pos = 0; pos < 6; pos++)
      {
        this.drawHeader(rH, String.Format("{0}", startNum + pos), false, false);
        rH.Offset(0, this.sd.Height);
      }

    }
    /// <summary>
    /// Background style: selected only uses 14, selected and marked uses 18, marked only uses 30.
    /// Otherwise gradient stays 0 and a raised bevel is drawn instead of a fill.
    /// </summary>
    private void drawHeader(Rectangle r, string str, bool selected, bool marked)
    {
      // оформление фона:
      int gradient = 0;
      if (selected && !marked)
        gradient = 14;
      else if (selected && marked)
        gradient = 18;
      else
      {
        if (!selected)
        {
          if (marked)
            gradient = 30;
        }
      }
      
      // фон отметки:
      if (gradient > 0)
      {
        using (Brush b = new SolidBrush(this.pen[gradient].Color))
          this.gfx.FillRectangle(b, r);
      }
      else
      {
        // подсветка:
        Point pF1 = new Point(r.Left, r.Top);
        Point pT1 = new Point(r.Right - 1, r.Top);
        this.gfx.DrawLine(this.pen[1], pF1, pT1);
        pT1.X = r.Left;
        pT1.Y = r.Bottom - 1;
        this.gfx.DrawLine(this.pen[1], pF1, pT1);

        // теневая часть:
        pF1.X = r.Left + 1;
        pF1.Y = r.Bottom;
        pT1.X = r.Right;
        pT1.Y = r.Bottom;
        this.gfx.DrawLine(this.pen[2], pF1, pT1);
        pF1.X = r.Right;
        pF1.Y = r.Top + 1;
        this.gfx.DrawLine(this.pen[2], pF1, pT1);


      }

      // Centres the text in the cell using its measured size, in white with the control font.
      SizeF ssF = this.gfx.MeasureString(str, this.Font);
      RectangleF rF = new RectangleF();
      rF.X = r.X + (r.Width - ssF.Width) / 2;
      rF.Width = ssF.Width;
      rF.Y = r.Y + (r.Height - ssF.Height) / 2;
      rF.Height = ssF.Height;

      this.gfx.DrawString(str, this.Font, Brushes.White, rF);


    }
    /// <summary>
    /// Style selection: the base is 3 for an ordinary day and 6 for today; selection moves it to 12
    /// or 27; a free day uses 15/18 or, for today, 21/24. Any day before today is forced to 31,
    /// whichever of these applied. The highest value, 31, still leaves g+2 = 33 within the 34 pens.
    /// </summary>
    private void drawDay(Rectangle r, int dayNum, bool mark, bool selected)
    {
      int gradient = mark ? 6 : 3;
      if (selected)
        gradient = mark ? 27 : 12;
      if (this.reps.freeDays[dayNum - 1])
      {
        if (!mark)
          gradient = selected ? 18 : 15;
        else
          gradient = selected ? 24 : 21;
      }
      // Here firstDay + dayNum - 1 is the day's value on the same scale as DateInDays.today, so
      // day 1 maps to firstDay itself.
      if ((this.reps.firstDay + dayNum - 1) < DateInDays.today)
        gradient = 31;

      // фон дня:
      using (Brush b = new SolidBrush(this.pen[gradient].Color))
        this.gfx.FillRectangle(b, r);
      // подсветка:
      Rectangle rH = Rectangle.Inflate(r, -1, -1);
      Point pF1 = new Point(rH.Left, rH.Top);
      Point pT1 = new Point(rH.Right - 1, rH.Top);
      // Light top and left edges use the next pen of the style.
      this.gfx.DrawLine(this.pen[gradient + 1], pF1, pT1);
      pT1.X = rH.Left;
      pT1.Y = rH.Bottom - 1;
      this.gfx.DrawLine(this.pen[gradient + 1], pF1, pT1);

      // теневая часть:
      pF1.X = rH.Left + 1;
      pF1.Y = rH.Bottom;
      pT1.X = rH.Right;
      pT1.Y = rH.Bottom;
      // Dark bottom and right edges use the pen two after the style index.
      this.gfx.DrawLine(this.pen[gradient + 2], pF1, pT1);
      pF1.X = rH.Right;
      pF1.Y = rH.Top + 1;
      this.gfx.DrawLine(this.pen[gradient + 2], pF1, pT1);

      // граница:
      this.gfx.DrawRectangle(this.pen[11], r);


      // Padding keeps the small day number in the top-left corner and away from the border.
      rH.Inflate(-3, -1);
      RectangleF rF = new RectangleF(rH.X, rH.Y, rH.Width, rH.Height);
      using (Brush b = new SolidBrush(this.ForeColor))
      {
        this.gfx.DrawString(dayNum.ToString(), this.fontDay, b, rF);
        // cur reps:
        int r1 = this.reps.days[dayNum - 1];
        if (r1 > 0)
        {
          string s = r1.ToString();
          SizeF ssF = this.gfx.MeasureString(s, this.fontReps);
          // Moves the text box so its bottom-right corner meets the cell's, using the measured
          // size of the count.
          rF.Offset(rF.Width - ssF.Width, rF.Height - ssF.Height);
          rF.Size = ssF;
          this.gfx.DrawString(s, this.fontReps, b, rF);
        }
      }
    }
    /// <summary>
    /// Maps a point to a 1-based day number using the geometry of the last paint. Example with
    /// 68x46 cells, 21-pixel headers and start 2: point (100,80) gives x 76 and y 56, which is
    /// column 1 and row 1, position 8, so day 7. Empty cells and misses return 0.
    /// </summary>
    private int getDayFromMousePos(Point p)
    {
      // перво-наперво - отнять смещения:
      int x = p.X - this.sh.Width - 3;
      int y = p.Y - this.sh.Height - 3;

      // Negatives are rejected before dividing, because integer division truncates toward zero and
      // a point just left of or above the grid would otherwise land in column or row 0.
      if (x >= 0 && y >= 0)
      {
        x /= this.sd.Width;
        y /= this.sd.Height;

        int num = y * 7 + x;

        if (num >= this.start && num < this.stop)
        {
          num = num - this.start + 1;
          return num;  // нормализовать до номера дня, а не позиции!
        }
      }
      return 0; // не попали
    }
    /// <summary>
    /// Hit test for the weekday name row. It returns a column number 1..7, or 0 when the point is
    /// outside that row.
    /// </summary>
    private int getWeekDayFromMousePos(Point p)
    {
      // перво-наперво - отнять смещения:
      int x = p.X - this.sh.Width - 3;
      int y = p.Y;

      // Stops three pixels short of the grid width, so x/sd.Width can be at most 6 and the result
      // at most 7.
      int width = this.sd.Width * 7 - 3;
      int height = this.sh.Height;

      if (x >= 0 && x <= width && y >= 0 && y <= height)
      {
        int num = 1 + x / this.sd.Width;

        return num;  // нормализовать до номера дня, а не позиции!
      }
      return 0; // не попали
    }
    /// <summary>
    /// Left press starts a new selection, right press may ask the form for a context menu, and
    /// middle press clears everything. When selection is disabled, only the base handler runs.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (!this.canSelectDays)
      {
        base.OnMouseDown(e);
        return;
      }

      if (e.Button == MouseButtons.Left)
      {
        int d = this.getDayFromMousePos(e.Location);
        int wd = this.getWeekDayFromMousePos(e.Location);
        // Day cells lie below sh.Height+3 and the name row lies at or above sh.Height, so at most
        // one of d and wd is non-zero.
        if (d > 0)
        {
          this.selWeekDayStart = 0;
          this.selWeekDayEnd = 0;
          this.selWeekDayOld = 0;
          
          // Remembers a previous single-day selection so that mouse-up can treat a second click on
          // that same day as a toggle off. A range or an empty selection leaves 0.
          this.selectOld = 0;
          if (this.selectStart == this.selectEnd)
            this.selectOld = this.selectStart;
          this.selectStart = d;
          this.selectEnd = d;
          this.Refresh();
        }
        else if (wd > 0)
        {
          this.selectStart = 0;
          this.selectEnd = 0;
          this.selectOld = 0;

          // Same toggle bookkeeping for a single weekday column.
          this.selWeekDayOld = 0;
          if (this.selWeekDayStart == this.selWeekDayEnd)
            this.selWeekDayOld = this.selWeekDayStart;

          this.selWeekDayStart = wd;
          this.selWeekDayEnd = wd;

          this.Refresh();
        }
      }
      else if (e.Button == MouseButtons.Right)
      {
        // d is 0 when the cursor is not on a day, and no helper list contains 0, so the first
        // three branches cannot pass for a click off the grid.
        int d = this.getDayFromMousePos(e.Location);

        // показывается меню, но с опциями только при 2-х условиях:
        // 1. выделены дни, но не кликнуты по новым
        // 2. выделенные дни можно добавлять / убирать из выходных (отмечены в выделении или выделены предыдущими для отметки)

        int last = Math.Max(this.selectStart, this.selectEnd);
        int first = Math.Min(this.selectStart, this.selectEnd);
        bool select = false;  // директива о том, показывать ли контекстное меню календаря

        // Days in the selected weekday columns, including past ones.
        bool allSelDaysInCurrSelWeekDay = this.getDaysFromCurrentlySelectedWeekDays().Contains(d); // день под курсором входит в текущее выделение заголовков
        bool currSelWeekDayFullyIncludedInMarkedWeekDays = this.getAllDaysFromMarkedWeekDays().Contains(d); // день под курсором входит в помеченные заголовки


        // Case of a day range: the click must fall inside it, and the clicked day must be in
        // neither a selected nor a marked column.
        if (last > 0 && first > 0 && d >= first && d <= last && !allSelDaysInCurrSelWeekDay && !currSelWeekDayFullyIncludedInMarkedWeekDays)
          select = true; // выделен диапазон в календаре и контекстное меню нужно вызывать для дней
        else if (allSelDaysInCurrSelWeekDay && !currSelWeekDayFullyIncludedInMarkedWeekDays)
          select = true; // день входит в выделенные заголовки, но не в помеченные
        else if (allSelDaysInCurrSelWeekDay && currSelWeekDayFullyIncludedInMarkedWeekDays && d + this.reps.firstDay >= DateInDays.today)
          select = true; // день входит и в выделенные, и в помеченные заголовки, но находится не раньше сегодняшней даты
        else
        {
          // Fallback for a click on the name row: the menu is offered only when no day range
          // exists and the clicked column lies within the selected column range.
          int wd = this.getWeekDayFromMousePos(e.Location);
          last = Math.Max(this.selWeekDayStart, this.selWeekDayEnd);
          first = Math.Min(this.selWeekDayStart, this.selWeekDayEnd);
          if (this.selectStart == 0 && this.selectEnd == 0) // нет выделения календаря
          {
            if (last > 0 && first > 0 && wd >= first && wd <= last)
              select = true; // выделен диапазон заголовков недели и контекстное меню нужно вызывать для заголовков недели
          }
        }

        // The menu itself is left to the subscriber. This event carries no details, so the handler
        // reads the state through the public query methods.
        if (select && this.ShowContextMenu != null)
          this.ShowContextMenu(this, new EventArgs());

      }
      else if (e.Button == MouseButtons.Middle) // снятие выделения
      {


        // A deselect event fires only if a range actually existed, but both ranges are reset
        // either way.
        if (this.selectStart > 0 && this.selectEnd > 0)
          this.OnDaysDeselected();
        this.selectStart = 0;
        this.selectEnd = 0;
        this.selectOld = 0;

        if (this.selWeekDayStart > 0 && this.selWeekDayEnd > 0)
          this.OnWeekDaysDeselected();
        this.selWeekDayStart = 0;
        this.selWeekDayEnd = 0;
        this.selWeekDayOld = 0;
        this.Refresh();
      }
      base.OnMouseDown(e);
    }
    /// <summary>
    /// Dragging with the left button moves only the end of whichever kind of selection the cursor
    /// is over, and clears the other kind, repainting on each change.
    /// </summary>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      if (this.canSelectDays)
      {
        if (e.Button == MouseButtons.Left)
        {
          int d = this.getDayFromMousePos(e.Location);
          int wd = this.getWeekDayFromMousePos(e.Location);
          if (d > 0)
          {
            this.selectEnd = d;
            this.selWeekDayStart = 0;
            this.selWeekDayEnd = 0;
            this.selWeekDayOld = 0;
            this.Refresh();
          }
          else if (wd > 0)
          {
            this.selWeekDayEnd = wd;
            this.selectStart = 0;
            this.selectEnd = 0;
            this.selectOld = 0;
            this.Refresh();
          }
        }
      }
      base.OnMouseMove(e);
    }
    /// <summary>
    /// Finalises a left drag. Releasing outside the grid still completes an existing day or column
    /// selection, using the end set during the last move.
    /// </summary>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      if (this.canSelectDays)
      {

        if (e.Button == MouseButtons.Left)
        {
          int d = this.getDayFromMousePos(e.Location);
          int wd = this.getWeekDayFromMousePos(e.Location);
          if (d > 0 || (d == 0 && this.selectStart > 0))
          {
            if (d > 0)
              this.selectEnd = d;
            // Example: click day 5 with nothing selected, and selectOld stays 0, so release
            // reports 5..5. Click day 5 again, and mouse-down stores selectOld 5, so this test
            // matches and the selection is cleared instead.
            if (this.selectStart == this.selectOld && this.selectEnd == this.selectOld)
            {
              this.selectStart = 0;
              this.selectEnd = 0;
              this.OnDaysDeselected();
            }
            else
              this.OnDaysSelected(this.selectStart, this.selectEnd);
            this.Refresh();
          }
          else if (wd > 0 || (wd == 0 && this.selWeekDayStart > 0))
          {
            if (wd > 0)
              this.selWeekDayEnd = wd;
            if (this.selWeekDayStart == this.selWeekDayOld && this.selWeekDayEnd == this.selWeekDayOld)
            {
              this.selWeekDayStart = 0;
              this.selWeekDayEnd = 0;
              this.OnWeekDaysDeselected();
            }
            else
              this.OnWeekDaysSelected(this.selWeekDayStart, this.selWeekDayEnd);
            this.Refresh();
          }
        }
      }

      base.OnMouseUp(e);
    }

    // методы для формы:

    public void setFreeDays(List<int> days, bool mark)
    {

      this.setFreeCalendarDays(days, mark);

      // сетим выходные в заголовках:
      this.setFreeWeekDaysFromSelection(mark);

      // When unmarking, days that still belong to a marked column are marked again. The same call
      // also clears their flags when they are already past.
      if (!mark)
        this.markDaysFromWeekDays(this.reps);

      // сняли выделение и перерисовали
      this.selectStart = 0;
      this.selectEnd = 0;
      this.selectOld = 0;
      this.selWeekDayStart = 0;
      this.selWeekDayEnd = 0;
      this.selWeekDayOld = 0;

      this.Refresh();
    }
    /// <summary>
    /// For each listed day number that has not passed yet, sets its flag to mark. Numbers outside
    /// 1..freeDays.Length are never visited.
    /// </summary>
    private void setFreeCalendarDays(List<int> selectedDays, bool mark)
    {    
      int today = DateInDays.today;
      int firstDay = this.reps.firstDay;
      for (int dayCount = 1; dayCount <= this.reps.freeDays.Length; dayCount++)
      {
        int curDay = firstDay + dayCount;
        // Since firstDay + dayCount - 1 is the day's value, this test admits today and later days
        // only.
        if (selectedDays.Contains(dayCount) && curDay > today)                  // если должны помечать день и день не прошёл (уже есть отзывы)
          this.reps.freeDays[dayCount - 1] = mark;
      }
      return;
    }
    private void setFreeWeekDaysFromSelection(bool mark)
    {
      
      // выбрать только выделенные заголовки:
      List<int> currSelHeaders = this.getCurrentlySelectedWeekDayHeaders();

      // выделенных нет, выходить:
      if (currSelHeaders.Count == 0)
        return;

      // ограничить их лимитом (до 6 помеченных неовыходных включительно) при маркировке:
      if (mark)
        this.limitSelectedWeekDaysHeaders(currSelHeaders, WEEK_DAYS_SELECTION_LIMIT);

      // Writes mark into freeWeekDays for every column still in the list after limiting.
      for (int wdCount = 1; wdCount <= this.reps.freeWeekDays.Length; wdCount++)
      {
        if (currSelHeaders.Contains(wdCount))
          this.reps.freeWeekDays[wdCount - 1] = mark;
      }
    }

    // возвращает индексы подсвеченных заголовков согласно выделению NET_DOW, т.е. ПН <= 1, ВТ <= 2 итд.
    private List<int> getCurrentlySelectedWeekDayHeaders()
    {
      // Expands the column range into its column numbers. An empty selection, with both ends 0,
      // yields an empty list.
      List<int> currSelHeaders = new List<int>();
      int wdMin = Math.Min(this.selWeekDayStart, this.selWeekDayEnd);
      int wdMax = Math.Max(this.selWeekDayStart, this.selWeekDayEnd);
      for (int wd = wdMin; wd <= wdMax; wd++)
      {
        // 0 stands for "no column" and is never added.
        if (wd > 0)
          currSelHeaders.Add(wd);
      }
      return currSelHeaders;
    }

    // возвращает список отмеченных номеров дней/заголовков/того и другого согласно выделению и настройкам
    public List<int> getFreeWeekDays(bool markedHeaders, bool currentlySelectedHeaders)
    {
      // Either set, or the union of both, as 1-based column numbers without duplicates. If both
      // flags are false the list is empty.
      List<int> currFreeWeekDays = new List<int>();

      if (markedHeaders)
      {
        // получим выделенные индексы помеченных заголовков:
        for (int i = 0; i < this.reps.freeWeekDays.Length; i++)
        {
          if (this.reps.freeWeekDays[i])
            currFreeWeekDays.Add(i + 1);  // не индекс, а номер, потому + 1
        }
      }
      
      if (currentlySelectedHeaders)
      {
        List<int> currSelHeaders = this.getCurrentlySelectedWeekDayHeaders();

        // добавить к уже отмеченным заголовкам без повторения:
        foreach (int h in currSelHeaders)
        {
          if (!currFreeWeekDays.Contains(h))
            currFreeWeekDays.Add(h);
        }
      }

      return currFreeWeekDays;
    }

    /// <summary>
    /// Counts the selected columns plus the marked columns outside the selection. If that exceeds
    /// the limit, every selected column that is not already marked is removed from currSelHeaders
    /// and the days in it are unmarked. Example: columns 1-5 marked and 6-7 selected gives 7 &gt;
    /// 6, so 6 and 7 are dropped and none is marked.
    /// </summary>
    private void limitSelectedWeekDaysHeaders(List<int> currSelHeaders, int limit)
    {
      int count = currSelHeaders.Count;

      // прибавить к текущему выделению кол-во отмеченных заголовков:
      for (int i = 0; i < this.reps.freeWeekDays.Length; i++)
      {        
        if (this.reps.freeWeekDays[i] && !currSelHeaders.Contains(i + 1))  // i+1 - т.к. дни недели идут с 1 до 7
          count++;
      }

      // если кол-во больше, чем лимит, начать удаление выделения с неотмеченных заголовков:
      if (count > limit)
      {
        // The loop walks freeWeekDays while removing from the separate list, so the removals do
        // not disturb the iteration.
        for (int i = 0; i < this.reps.freeWeekDays.Length; i++)
        {

          // если заголовок не отмечен, но выделен, стоит удалить его из выделенных и убрать выделенные дни календаря относительно этого заголовка:
          if (!this.reps.freeWeekDays[i] && currSelHeaders.Contains(i + 1))
          {
            // получить массив дней календаря относительно этого заголовка:
            List<int> currDaysInHeader = this.getAllDaysFromHeader(i);

            // удалить дни из выделенных относительно этого заголовка
            for (int j = 0; j < this.reps.freeDays.Length; j++)
            {
              // Only free days in the dropped column are cleared, and j + 1 is compared because
              // the helper returns 1-based day numbers.
              if (this.reps.freeDays[j] && currDaysInHeader.Contains(j + 1))
                this.reps.freeDays[j] = false;
            }

            // удалить заголовок из списка:
            currSelHeaders.Remove(i + 1);
          }
        }
      }
    }

    /// <summary>
    /// For each marked column, sets every day in it from the date test alone, so future days become
    /// free and today and earlier days become not free, whatever they were before. It works on the
    /// table passed in, but takes its columns from this.reps.
    /// </summary>
    public void markDaysFromWeekDays(RepsTable reps)
    {
      int today = DateInDays.today;
      int firstDay = reps.firstDay;

      for (int headerInd = 0; headerInd < reps.freeWeekDays.Length; headerInd++)
      {
        // Columns that are not marked are left untouched, so their days keep their individual
        // flags.
        if (reps.freeWeekDays[headerInd])
        {
          // получить все дни относительно заголовка
          List<int> weekNums = this.getAllDaysFromHeader(headerInd);
          // для каждого дня календаря:
          foreach (int cd in weekNums)
          {
            // получить число дня cd (в календаре) и проверить, стоит ли его пометить:
            reps.freeDays[cd - 1] = (firstDay + cd) > today;
          }
        }
      }
    }

    /// <summary>
    /// Walks the same grid as OnPaint and collects the 1-based day numbers in column header (0..6),
    /// or returns an empty list for other values. Example with start 2 and 31 days: column 2 gives
    /// 1, 8, 15, 22, 29.
    /// </summary>
    private List<int> getAllDaysFromHeader(int header)
    {
      List<int> days = new List<int>();
      if (header < 0 || header > 6)
        return days;
      
      DateTime currDay = this.reps.date;
      // Needs dtfi from an earlier OnPaint or getDateString.
      int start = (int)currDay.DayOfWeek - (int)this.dtfi.FirstDayOfWeek;
      if (start < 0)
        start += 7;
      int stop = start + this.reps.days.Length;
      int pos = 0;
      for (int y = 0; y < 6; y++)
      {
        for (int x = 0; x < 7; x++)
        {
          if (pos >= start && pos < stop)
          {
            if (x == header)
              days.Add(pos - start + 1);  // номер дня (первый номер будет 1)

            currDay = currDay.AddDays(1);
          }
          pos++;
        }
        if (pos >= stop)
          break;
      }

      return days;
    }

    /// <summary>
    /// Returns firstDay + i for each free day i+1 outside every marked column, which is the day's
    /// value on the DateInDays scale used in drawDay.
    /// </summary>
    public List<int> getFreeDaysExceptWeekDays()
    {
      int firstDay = this.reps.firstDay;

      List<int> daysFromMarkedWeekNums = this.getAllDaysFromMarkedWeekDays();
      List<int> fd = new List<int>();
      for (int i = 0; i < this.reps.freeDays.Length; i++)
      {
        if (this.reps.freeDays[i] && !daysFromMarkedWeekNums.Contains((i + 1)))
          fd.Add(firstDay + i);
      }
      return fd;
    }

    /// <summary>
    /// Concatenates the days of every marked column. The columns are disjoint, so no day appears
    /// twice.
    /// </summary>
    private List<int> getAllDaysFromMarkedWeekDays()
    {
      List<int> allDays = new List<int>();

      for (int i = 0; i < this.reps.freeWeekDays.Length; i++)
      {
        if (this.reps.freeWeekDays[i])
        {
          List<int> daysFromCurrHeader = this.getAllDaysFromHeader(i);
          foreach (int d in daysFromCurrHeader)
            allDays.Add(d);
        }
      }

      return allDays;
    }

    // возвращает все отмеченные дни учитывая недели и выделения недель и отмеченные дни
    public List<int> getAllFreeDays(bool olderThanToday)
    {      
      // Merges the days of the marked columns with the individually free days, as 1-based numbers
      // without duplicates. It then converts them to the DateInDays scale, where day d becomes
      // firstDay + d - 1.
      List<int> currFreeDays = this.getAllDaysFromMarkedWeekDays();
      for (int i = 0; i < this.reps.freeDays.Length; i++)
      {
        if (this.reps.freeDays[i] && !currFreeDays.Contains((i + 1)))
          currFreeDays.Add(i + 1);  // т.к. дни идут с 1, а не с 0.
      }

      List<int> res = new List<int>();
      int today = DateInDays.today;
      // Holds firstDay - 1, so that adding a day number gives that day's value.
      int firstDay = this.reps.firstDay - 1;

      for (int i = 0; i < currFreeDays.Count; i++)
      {
        int curr = currFreeDays[i] + firstDay;
        if (olderThanToday)
          res.Add(curr);
        else
        {
          // With olderThanToday false, only today and later are returned. With it true, past days
          // of marked columns are included as well.
          if (curr >= today)
            res.Add(curr);
        }
      }

      return res;
    }

    // проверка days на то, что все дни в days размечены
    public bool areMarkedFreeDays(List<int> days)
    {
      // Past days are skipped. The result is true only if at least one listed day is today or
      // later and every such day is free. An empty list is false.
      if (days.Count == 0)
        return false;

      int today = DateInDays.today;
      int firstDay = this.reps.firstDay;
      int cOlderThanToday = 0; // количество дней, старше сегодняшней даты

      foreach (int d in days)
      {
        // firstDay + d <= today means the day's value firstDay + d - 1 is before today.
        if ((firstDay + d) <= today)
        {
          cOlderThanToday++;
          continue; // игнорируем дни, не позже сегодняшней даты
        }
        if (!this.reps.freeDays[d - 1])
          return false; // нашли неразмеченный, считаем и остальные неразмеченными
      }

      // проверяем, нашлись ли даты, больше сегодняшней
      if (cOlderThanToday >= days.Count)
        return false; // там ничего не получится разметить  
      return true;
    }

    /// <summary>
    /// True only when a column range is selected and every column in it is marked free.
    /// </summary>
    public bool areMarkedFreeWeekDays()
    {
      // A half-set range is treated as no selection.
      if (this.selWeekDayStart == 0 || this.selWeekDayEnd == 0)
        return false;

      int wdStart = Math.Min(this.selWeekDayStart, this.selWeekDayEnd);
      int wdEnd = Math.Max(this.selWeekDayStart, this.selWeekDayEnd);
      for (int y = wdStart; y <= wdEnd; y++)
      {
        if (!this.reps.freeWeekDays[y - 1])
          return false;
      }
      return true;
    }



    /// <summary>
    /// True when every listed day number lies in some marked column. An empty list is false.
    /// </summary>
    public bool areAllDaysInMarkedWeekDays(List<int> days)
    {
      // нужна проверка того факта: вбил ли юзер все выделенные дни в заголовки:
      if (days.Count == 0)
        return false;

      List<int> allDaysFromHeaders = this.getAllDaysFromMarkedWeekDays();
      foreach (int d in days)
      {
        if (!allDaysFromHeaders.Contains(d))
          return false;
      }

      return true;
    }

     // события:
    public event EventHandler<CalendarMarkEventArgs> DaysSelected;
    public event EventHandler DaysDeselected;
    public event EventHandler<CalendarMarkEventArgs> WeekDaysSelected;
    public event EventHandler WeekDaysDeselected;
    /// <summary>
    /// Raised with EventArgs only. Subscribers learn the selection from the query methods.
    /// </summary>
    public event EventHandler ShowContextMenu;

    /// <summary>
    /// Reports the raw ends as given and the list of selected days that are not yet past. The list
    /// is only built when someone is subscribed.
    /// </summary>
    protected void OnDaysSelected(int start, int end)
    {
      if (this.DaysSelected == null)
        return;
      List<int> selectedDays = this.getDaysFromCurrentlySelectedCalendarDays();
      this.DaysSelected(this, new CalendarMarkEventArgs(start, end, selectedDays));
    }

    protected void OnDaysDeselected()
    {
      if (this.DaysDeselected == null)
        return;
      this.DaysDeselected(this, new EventArgs());
    }

    /// <summary>
    /// Reports the selected column ends and every day in those columns, past ones included.
    /// </summary>
    protected void OnWeekDaysSelected(int start, int end)
    {
      if (this.WeekDaysSelected == null)
        return;
      List<int> days = this.getDaysFromCurrentlySelectedWeekDays();
      // If marked and selected columns together would exceed the limit, the day list is sent
      // empty. Example: 5 marked plus 2 newly selected gives 7, so no days are sent.
      if (this.getFreeWeekDays(true, true).Count > WEEK_DAYS_SELECTION_LIMIT)
        days.Clear();

      this.WeekDaysSelected(this, new CalendarMarkEventArgs(start, end, days));
    }

    protected void OnWeekDaysDeselected()
    {
      if (this.WeekDaysDeselected == null)
        return;
      this.WeekDaysDeselected(this, new EventArgs());
    }


    /// <summary>
    /// Lists day numbers within the selected day range that are today or later, walking the grid
    /// the same way OnPaint does.
    /// </summary>
    private List<int> getDaysFromCurrentlySelectedCalendarDays()
    {
      // возвращает семейство чисел дней в календаре с учётом выделения

      List<int> daysSelection = new List<int>();
      if (this.selectStart == 0 && this.selectEnd == 0)
        return daysSelection;

      DateTime currDay = this.reps.date;
      int start = (int)currDay.DayOfWeek - (int)this.dtfi.FirstDayOfWeek;
      if (start < 0)
        start += 7;
      int stop = start + this.reps.days.Length;
      int pos = 0;

      int firstDay = this.reps.firstDay;
      int nowDate = DateInDays.today;

      int first = Math.Min(this.selectStart, this.selectEnd);
      int last = Math.Max(this.selectStart, this.selectEnd);

      for (int y = 0; y < 6; y++)
      {
        for (int x = 0; x < 7; x++)
        {
          if (pos >= start && pos < stop)
          {
            // The range test uses the date's Day while the result uses the grid position. These
            // match while reps.date is day 1, because both count up from it in step.
            if (currDay.Day >= first && currDay.Day <= last)
            {
              int num = pos - start + 1;
              // Same cut-off as setFreeCalendarDays: today and later only.
              if ((firstDay + num) > nowDate)
                daysSelection.Add(num);
            }
            currDay = currDay.AddDays(1);
          }
          pos++;
        }
        if (pos >= stop)
          break;
      }

      return daysSelection;
    }

    /// <summary>
    /// Lists the day numbers in the selected columns, past ones included.
    /// </summary>
    private List<int> getDaysFromCurrentlySelectedWeekDays()
    {
      // возвращает семейство чисел дней по выбранному диапазону заголовков недели 1 <= n <= 7

      List<int> daysSelection = new List<int>();
      if (this.selWeekDayStart == 0 && this.selWeekDayEnd == 0)
        return daysSelection;

      DateTime currDay = this.reps.date;
      int start = (int)currDay.DayOfWeek - (int)this.dtfi.FirstDayOfWeek;
      if (start < 0)
        start += 7;
      int stop = start + this.reps.days.Length;
      int pos = 0;

      // Column numbers 1..7 are shifted to the 0-based x of the grid loop.
      int first = Math.Min(this.selWeekDayStart, this.selWeekDayEnd) - 1;
      int last = Math.Max(this.selWeekDayStart, this.selWeekDayEnd) - 1;

      for (int y = 0; y < 6; y++)
      {
        for (int x = 0; x < 7; x++)
        {
          if (pos >= start && pos < stop)
          {
            // Every real day cell whose column falls in the range is taken, so a range of 2
            // columns in a 31-day month yields 8 to 10 days.
            if (x >= first && x <= last)
            {
              int num = pos - start + 1;
              daysSelection.Add(num);
            }
            currDay = currDay.AddDays(1);
          }
          pos++;
        }
        if (pos >= stop)
          break;
      }

      return daysSelection;
    }


  }
}
