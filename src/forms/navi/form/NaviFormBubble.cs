/*
 * Draws and animates one navigation button that slides up from the bottom of its slot, with a
 * caption under it. Its visible height, curPos, moves by delta on each Draw until it reaches
 * finalPos. setType chooses finalPos and the normal, hover and pressed images for each type.
 * SwitchTo queues a new type and starts a shrink. When animate sees the height reach 0, it loads
 * the queued type and starts growing again. The mouse methods only set the hover and pressed flags
 * and report hits against the visible area.
 */
using System;
using System.Drawing;
using DORDANOR.forms.navi.interfaces;
using DORDANOR.data.registry;
using DORDANOR.Properties;

namespace DORDANOR.forms.navi.form
{
    public class NaviFormBubble : INaviButton, IDisposable
    {
        private int _curPos;
        private int _finalPos;

        #region Field(s)
        protected const int WIDTH = 70;
        protected const int HEIGHT = 70;
        /// <summary>
        /// The client rectangle is exactly this tall.
        /// </summary>
        protected const int MAX_POS = HEIGHT - 5;

        protected Rectangle clientRect;
        protected Image imgNormal;
        protected Image imgHover;
        protected Image imgDown;

        protected String desc;
        protected bool hovered;
        protected bool clicked;
        protected bool marked;

        protected int delta;
        protected NaviHelper.TYPE curType;
        protected NaviHelper.TYPE newType;

        protected Font font;
        protected Font fontU;
        #endregion

        #region Props
        /// <summary>
        /// Because clientRect.Height equals MAX_POS, this is the bottom curPos pixels of the slot.
        /// With curPos 40 it starts at Y 1+65-40 = 26 and is 40 high. At 0 it is empty, so nothing
        /// can be hovered or hit.
        /// </summary>
        protected Rectangle usedRect
        {
            get
            {
                return new Rectangle(
                    clientRect.X,
                    clientRect.Y + MAX_POS - curPos,
                    clientRect.Width,
                    clientRect.Height - MAX_POS + curPos);
            }
        }

        /// <summary>
        /// Clamps to 0..finalPos. Reaching either bound zeroes delta, which stops the animation
        /// there.
        /// </summary>
        private int curPos
        {
            get { return _curPos; }
            set
            {
                int pos = value;
                if (pos > finalPos)
                {
                    pos = finalPos;
                    delta = 0;
                }
                if (pos < 0)
                {
                    pos = 0;
                    delta = 0;
                }
                _curPos = pos;
            }
        }

        protected int finalPos
        {
            get { return _finalPos; }
            set { _finalPos = (value <= MAX_POS ? value : MAX_POS); }
        }

        bool INaviButton.isDefault
        {
            get { return marked; }
            set { marked = value; }
        }

        /// <summary>
        /// Active only while the caption is non-empty.
        /// </summary>
        bool INaviButton.isActive
        {
            get { return !String.IsNullOrEmpty(desc); }
        }
        #endregion

        #region Constructor

        public NaviFormBubble(int pos)
        {
            // Slots above 2 become slot 2. Slots start 3 pixels in and are WIDTH+4 apart, so slot
            // 2 starts at x 151.
            if (pos > 2)
                pos = 2;
            clientRect = new Rectangle(3 + (WIDTH + 4) * pos, 1, WIDTH, MAX_POS);
            // finalPos is still 0 at this point, so the setter clamps this to 0 and the bubble
            // starts hidden.
            curPos = 5;
            desc = "";
            setType(NaviHelper.TYPE.NONE);

            font = new Font(
                "Trebuchet MS", 13, FontStyle.Bold, GraphicsUnit.Pixel);
            fontU = new Font(
                "Trebuchet MS", 13, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Pixel);
        }
        #endregion

        // --------------------------------------------------------------------
        #region Public Methods

        protected virtual void setType(NaviHelper.TYPE type)
        {
            // NONE keeps a target height of 0, so it stays hidden.
            switch (type)
            {
                case NaviHelper.TYPE.NONE:
                    imgNormal = Resources.zz_trans_next_normal;
                    imgHover = Resources.zz_trans_next_hover;
                    imgDown = Resources.zz_trans_next_down;
                    finalPos = 0;
                    break;

                case NaviHelper.TYPE.GRADE_GRADE_0:
                    imgNormal = Resources.zz_trans_g1_normal;
                    imgHover = Resources.zz_trans_g1_hover;
                    imgDown = Resources.zz_trans_g1_down;
                    finalPos = 40;
                    break;

                case NaviHelper.TYPE.GRADE_GRADE_3:
                    imgNormal = Resources.zz_trans_g2_normal;
                    imgHover = Resources.zz_trans_g2_hover;
                    imgDown = Resources.zz_trans_g2_down;
                    finalPos = 55;
                    break;

                case NaviHelper.TYPE.GRADE_GRADE_5:
                    imgNormal = Resources.zz_trans_g3_normal;
                    imgHover = Resources.zz_trans_g3_hover;
                    imgDown = Resources.zz_trans_g3_down;
                    finalPos = MAX_POS;
                    break;

                case NaviHelper.TYPE.SHOW_ANSWER:
                    imgNormal = Resources.zz_trans_show_normal;
                    imgHover = Resources.zz_trans_show_hover;
                    imgDown = Resources.zz_trans_show_down;
                    finalPos = 60;
                    break;

                case NaviHelper.TYPE.NEXT:
                    imgNormal = Resources.zz_trans_next_normal;
                    imgHover = Resources.zz_trans_next_hover;
                    imgDown = Resources.zz_trans_next_down;
                    finalPos = 60;
                    break;

                case NaviHelper.TYPE.LEARN:
                    imgNormal = Resources.zz_trans_learn_normal;
                    imgHover = Resources.zz_trans_learn_hover;
                    imgDown = Resources.zz_trans_learn_down;
                    finalPos = 60;
                    break;

                case NaviHelper.TYPE.EXIT:
                    imgNormal = Resources.zz_trans_exit_normal;
                    imgHover = Resources.zz_trans_exit_hover;
                    imgDown = Resources.zz_trans_exit_down;
                    finalPos = 60;
                    break;
            }

            // curType is taken from the queued newType field, which equals the argument when
            // animate calls this. A positive delta then starts the rise.
            this.curType = newType;
            this.newType = NaviHelper.TYPE.NONE;
            this.delta = Reg.personal.naviBubbleSpeed;
            clicked = false;
        }

        public void SwitchTo(NaviHelper.TYPE type, NaviHelper.TYPE def, String description)
        {
            // The switch restarts only if the type changes, the bubble is hidden, or it is already
            // shrinking. Otherwise only the caption changes and marked is left as it was.
            if (curType != type || curPos <= 0 || delta < 0)
            {
                newType = type;
                marked = (type == def && type != NaviHelper.TYPE.NONE);
                delta = -Reg.personal.naviBubbleSpeed;
            }
            clicked = false;
            desc = description;
        }

        public void Draw(Graphics gfx)
        {
            Rectangle target = usedRect;
            // The source starts at the top of the image, so the upper part of the image shows as
            // it rises.
            Rectangle source = new Rectangle(0, 0, WIDTH, target.Height);
            gfx.DrawImage(getImage(), target, source, GraphicsUnit.Pixel);

            Font used = marked ? fontU : font;
            SizeF currSize = gfx.MeasureString(desc, used);
            // The caption is centred on x offset 35 (half of WIDTH) with its bottom 18 pixels
            // below the visible bottom. It is then shifted to stay between x 5 and 220.
            PointF pos = new PointF(usedRect.Left + 35,
                                    usedRect.Bottom + 18 - currSize.Height);
            pos.X -= currSize.Width / 2;
            if (pos.X < 5) pos.X = 5;
            if (pos.X + currSize.Width > 220) pos.X = 220 - currSize.Width;
            gfx.DrawString(desc, used, Brushes.White, pos);

            // The animation advances one step per paint.
            animate();
        }

        protected void animate()
        {
            curPos += delta;
            // The setter has already zeroed delta at 0. setType then makes it positive, so with
            // speed 5 and finalPos 60 the rise takes 12 draws.
            if (delta <= 0 && curPos <= 0 && newType != NaviHelper.TYPE.NONE)
            {
                setType(newType);
                newType = NaviHelper.TYPE.NONE;
            }
        }

        /// <summary>
        /// The pressed look takes priority over hover.
        /// </summary>
        protected Image getImage()
        {
            if (clicked)
                return imgDown;
            if (hovered)
                return imgHover;
            return imgNormal;
        }

        public void MouseMove(Point mouse)
        {
            hovered = usedRect.Contains(mouse);
        }

        public bool MouseDown(Point mouse)
        {
            clicked = usedRect.Contains(mouse);
            return clicked;
        }

        /// <summary>
        /// Reports whether the release happened inside the visible area.
        /// </summary>
        public bool MouseUp(Point mouse)
        {
            clicked = false;
            return usedRect.Contains(mouse);
        }

        public void Click(bool state)
        {
            clicked = state;
        }

        #region IDisposable Member
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the two fonts are released, and nulling them makes a repeat call do nothing. The
        /// images are not disposed here.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (font != null) font.Dispose();
            font = null;

            if (fontU != null) fontU.Dispose();
            fontU = null;
        }
        #endregion

        #endregion
    }
}
