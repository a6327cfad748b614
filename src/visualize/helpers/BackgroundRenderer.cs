/*
 * Draws a template's background onto a new bitmap and saves it as a temporary file, returning its
 * path relative to storage.tempPath. The steps are fill color, background image and frame, then
 * the image of each GFX1–GFX3 area with its own alpha and frame. The host constructor reads the
 * template and data from the component host and saves BMP; the explicit one is export mode and
 * saves JPEG. gfx, bmp and rect are set by render and shared by the drawing helpers, so those
 * helpers work only during a render call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using DORDANOR.data;
using DORDANOR.data.course.images;
using DORDANOR.data.course.items;
using DORDANOR.data.files;
using DORDANOR.data.template;
using DORDANOR.data.template.areas;
using DORDANOR.data.template.pieces;
using DORDANOR.visualize.components.framework;
using dgl = System.Drawing.Drawing2D;

namespace DORDANOR.visualize.helpers
{
    /// <summary>
    /// This helper is used to render phrase on:
    /// * background
    /// * itembody
    /// template background for rendering
    /// </summary>
    public class BackgroundRenderer
    {
        private TemplateMember tmpl;
        private ItemBody itemBody;
        private Storage storage;
        private ImageCollection images;
        private RESOLUTION res;
        private Graphics gfx;
        private Bitmap bmp;
        private Rectangle rect;
        private bool exportMode;


        /// <summary>
        /// Non-export mode; every member comes from the host.
        /// </summary>
        public BackgroundRenderer(IComponentHost host, RESOLUTION res)
        {
            this.tmpl = host.tmpl;
            this.itemBody = host.data.itemBody;
            this.storage = host.data.storage;
            this.images = host.data.course.images;
            this.res = res;
            this.exportMode = false;
        }


        /// <summary>
        /// Export mode; itemBody may be null, and renderAreaImage then uses only family graphics
        /// and page 0.
        /// </summary>
        public BackgroundRenderer(ItemBody body, TemplateMember tmpl,
            Storage stor, ImageCollection images, RESOLUTION res)
        {
            this.tmpl = tmpl;
            this.itemBody = body;
            this.storage = stor;
            this.images = images;
            this.res = res;
            this.exportMode = true;
        }



        /// <summary>
        /// Caller should remove returned background image after using it.
        /// Otherwise, work space will be filled with unnecessary temporary files.
        /// </summary>
        /// <returns></returns>
        public string render()
        {
            this.bmp = null;
            this.gfx = null;

            try
            {
                // jpg format used in export mode, because of quality issues
                rect = new Rectangle(0, 0, tmpl.width, tmpl.height);
                // Format32bppRgb has no alpha channel, so the saved image is opaque.
                bmp = new Bitmap(rect.Width, rect.Height, PixelFormat.Format32bppRgb);
                gfx = Graphics.FromImage(bmp);

                // data blending must be disabled, in order to import GIF
                gfx.CompositingMode = dgl.CompositingMode.SourceCopy;

                this.fillBackground();
                this.drawBackgroundImage();
                TemplateFrame bgFrame = tmpl.background.frame;
                // With a frame of thickness 4 the rectangle passed is (4, 4, W, H); drawFrame then
                // shifts it back by 2 and shrinks it by 4 to (2, 2, W−4, H−4). A 4-pixel pen
                // centred on that outline covers exactly the outer 4 pixels.
                this.drawFrame(bgFrame, bgFrame != null
                    ? new Rectangle(bgFrame.thickness, bgFrame.thickness, rect.Width, rect.Height)
                    : rect, 100);

                // Blending is switched on for the area images so their alpha matrix mixes with the
                // background below.
                gfx.CompositingMode = dgl.CompositingMode.SourceOver;

                foreach (TemplateArea area in tmpl.listAreasByIndex())
                {
                    switch (area.type)
                    {
                        case AREATYPE.GFX1:
                        case AREATYPE.GFX2:
                        case AREATYPE.GFX3:
                            this.renderAreaImage(area);
                            break;
                    }
                }

                string bg;

                if (exportMode)
                {
                    // createTempFileRelative gives a name relative to tempPath; the full path is
                    // used only for saving, and the relative one is returned.
                    bg = storage.createTempFileRelative("test.jpg");
                    bmp.Save(Path.Combine(storage.tempPath, bg), ImageFormat.Jpeg);
                }
                else
                {
                    bg = storage.createTempFileRelative("test.bmp");
                    bmp.Save(Path.Combine(storage.tempPath, bg), ImageFormat.Bmp);
                }

                return bg;
            }
            finally
            {
                // this must be remembered
                if (this.gfx != null)
                {
                    gfx.Dispose();
                    gfx = null;
                }

                if (this.bmp != null)
                {
                    bmp.Dispose();
                    bmp = null;
                }
            }
        }



        /// <summary>
        /// Draw background color using brush
        /// </summary>
        private void fillBackground()
        {
            // do we need to fill image (may be transparent)
            if (tmpl.background.color == null || tmpl.background.color.isTransparent())
                return;

            using (Brush brush = new SolidBrush(tmpl.background.color.color))
                gfx.FillRectangle(brush, rect);
        }



        /// <summary>
        /// Draw full background image
        /// </summary>
        private void drawBackgroundImage()
        {
            // is there a image set up
            if (tmpl.background.image == null)
                return;

            TemplateImage tmimg = tmpl.background.image;

            // open a file stream
            using (Stream stream = storage.getInputStream(Path.Combine(tmpl.family.path, tmimg.file), false))
            {
                // A missing stream simply skips the background image.
                if (stream == null)
                    return;

                try
                {
                    using (Image image = Image.FromStream(stream))
                    {
                        Rectangle src = new Rectangle(0, 0, image.Width, image.Height);
                        // Both coordinates start inside the frame. Example: template width 800,
                        // image width 600, frame 4: CENTER gives x = 4 + 100 = 104, RIGHT gives
                        // 204, and LEFT stays at 4.
                        int x = (tmpl.background.frame != null ? tmpl.background.frame.thickness : 0);

                        switch (tmimg.hAlign)
                        {
                            case TemplateImage.HALIGN.CENTER:
                                x += (tmpl.width - src.Width) / 2;
                                break;
                            case TemplateImage.HALIGN.RIGHT:
                                x += tmpl.width - src.Width;
                                break;
                        }

                        int y = (tmpl.background.frame != null ? tmpl.background.frame.thickness : 0);

                        switch (tmimg.vAlign)
                        {
                            case TemplateImage.VALIGN.MIDDLE:
                                y += (tmpl.height - src.Height) / 2;
                                break;
                            case TemplateImage.VALIGN.BOTTOM:
                                y += tmpl.height - src.Height;
                                break;
                        }

                        // The image is drawn at its natural size; nothing is scaled.
                        Rectangle dest = new Rectangle(x, y, src.Width, src.Height);
                        gfx.DrawImage(image, dest, src, GraphicsUnit.Pixel);
                    }
                }
                catch (ArgumentException)
                {
                }
            }
        }



        /// <param name="alpha">0 - 100 percent</param>
        private void drawFrame(TemplateFrame frame, Rectangle rect, int alpha)
        {
            // check for pre-conditions
            if (frame == null)
                return;

            Brush brush = null;

            try
            {
                // do a frame stuff
                TemplateFrame.TYPE type = frame.type;
                // alpha is a percentage scaled to 0–255 with integer division: 50 gives 127, 100
                // gives 255.
                Color color = Color.FromArgb(255 * alpha / 100, frame.color.color);
                brush = new SolidBrush(color);

                int thickness = frame.thickness;

                using (Pen pen = new Pen(brush, (float)thickness))
                {
                    // The pen is centred on the outline, so the rectangle is moved out by half the
                    // thickness, rounded up, and shrunk by the full thickness; the render call
                    // shows the numbers.
                    int tmp = (int)Math.Ceiling((double)thickness / 2);
                    Rectangle lil = new Rectangle(rect.X - tmp, rect.Y - tmp,
                        rect.Width - thickness, rect.Height - thickness);
                    gfx.DrawRectangle(pen, lil);
                }
            }
            finally
            {
                if (brush != null)
                    brush.Dispose();
            }
        }



        private void renderAreaImage(TemplateArea area)
        {
            // check for pre-conditions
            if (area == null)
                return;

            // image is disposed in finally, so this method owns what getImage returns; imageAttr
            // likewise.
            Image image = null;
            ImageAttributes imageAttr = null;
            ImageFile imgFile = null;

            try
            {
                // == 1 ==
                // open a source picture stream
                ItemImage itmImg = null;

                if (itemBody != null)
                    itmImg = itemBody.getGfx(area.type);

                // Family gfx is just a fallback
                if (itmImg == null)
                    itmImg = tmpl.family.getGfx(area.type);

                // Without a body there is no page, and page 0 stands for it.
                imgFile = images.fromItemImage(itmImg,
                    area.type, itemBody != null ? itemBody.pageNum : 0);

                // A return here still runs the finally block.
                if (imgFile == null)
                    return;

                image = imgFile.getImage(res);
                if (image == null)
                    return;

                Rectangle src = new Rectangle(0, 0, image.Width, image.Height);

                int frthck;

                if (area.frame != null)
                {
                    // A framed area crops twice the thickness from the right and bottom of the
                    // source: a 200×100 image with a 5-pixel frame draws its top-left 190×90.
                    frthck = area.frame.thickness * 2;
                    src.Width = src.Width - frthck;
                    src.Height = src.Height - frthck;
                }

                // == 2 ==
                // calculate a destination rectangle
                int x = (area.frame != null ? area.frame.thickness : 0);
                int y = x;

                // Offsets count inward from the chosen corner. Example: template width 800, src
                // width 190, frame 5, offsetX 10 at RIGHT_TOP gives x = 5 + 800 − 190 − 10 = 605.
                switch (area.location.corner)
                {
                    case TemplateLocation.CORNER.LEFT_TOP:
                        x += area.location.offsetX;
                        y += area.location.offsetY;
                        break;
                    case TemplateLocation.CORNER.RIGHT_TOP:
                        x += tmpl.width - src.Width - area.location.offsetX;
                        y += area.location.offsetY;
                        break;
                    case TemplateLocation.CORNER.LEFT_BOTTOM:
                        x += area.location.offsetX;
                        y += tmpl.height - src.Height - area.location.offsetY;
                        break;
                    case TemplateLocation.CORNER.RIGHT_BOTTOM:
                        x += tmpl.width - src.Width - area.location.offsetX;
                        y += tmpl.height - src.Height - area.location.offsetY;
                        break;
                }

                // The fourth row scales only the alpha channel: area.alpha 40 draws each pixel at
                // 40% of its own alpha.
                float[][] ca = new float[][]{
                new float[] {1, 0, 0, 0, 0},
                new float[] {0, 1, 0, 0, 0},
                new float[] {0, 0, 1, 0, 0},
                new float[] {0, 0, 0, ((float)area.alpha) / 100f, 0}, //alpha value
                new float[] {0, 0, 0, 0, 1}};

                float[][] ptsArray = ca;

                System.Drawing.Imaging.ColorMatrix cm = new ColorMatrix(ptsArray);

                imageAttr = new ImageAttributes();
                imageAttr.SetColorMatrix(cm, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);

                Rectangle dest = new Rectangle(x, y, src.Width, src.Height);
                gfx.DrawImage(image, dest, src.X, src.Y, src.Width, src.Height,
                    GraphicsUnit.Pixel, imageAttr);

                // == 3 ==
                // draw frame (rest didn't work)
                src = new Rectangle(dest.X, dest.Y, image.Width, image.Height);
                drawFrame(area.frame, src, area.alpha);
            }
            catch (Exception e)
            {
                // Any failure in this area is logged and reported, and render goes on with the
                // remaining areas.
                Txt.logException(e);
                Txt.MessageInfo(Txt.get("main.error.error-occured"));
            }
            finally
            {
                if (image != null)
                {
                    image.Dispose();
                    image = null;
                }
                if (imageAttr != null)
                {
                    imageAttr.Dispose();
                    imageAttr = null;
                }
            }
        }
    }
}
