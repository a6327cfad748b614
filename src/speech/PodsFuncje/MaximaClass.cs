/*
 * Defines an extremum record (kind, position X, height Y) and its four kinds, which subclasses can
 * use without qualification.
 */
namespace DORDANOR.speech.PodsFuncje {
    class MaximaClass {

        public struct Maxima {
            public TypMaximum typ;
            public int X;
            public short Y;
        }
        public enum TypMaximum {
            Maximum, Minimum, MaxPochodnej, MinPochodnej
        }

    }
}
