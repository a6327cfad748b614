/*
 * Converts alignment values to and from lowercase text.
 */
namespace DORDANOR.data.template.areas {
    public static class Align {
        public static string ToString(ALIGN align) {
            // DEFAULT gives an empty string, and any value besides DEFAULT, LEFT and RIGHT gives
            // "center".
            switch (align) {
                case ALIGN.DEFAULT:
                    return string.Empty;
                case ALIGN.LEFT:
                    return "left";
                case ALIGN.RIGHT:
                    return "right";
                default:
                    return "center";
            }
        }

        public static ALIGN FromString(string align) {
            // Null means LEFT, but text naming no known alignment gives DEFAULT. "center" is
            // tested first, so "left center" yields CENTER.
            if (align == null)
                return ALIGN.LEFT;
            align = align.ToLower();
            if (align.IndexOf("center") != -1)
                return ALIGN.CENTER;
            if (align.IndexOf("right") != -1)
                return ALIGN.RIGHT;
            if (align.IndexOf("left") != -1)
                return ALIGN.LEFT;
            return ALIGN.DEFAULT;
        }
    }
}
