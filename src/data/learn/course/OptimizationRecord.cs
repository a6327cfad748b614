/*
 * A serializable record of fixed-size ushort, byte and double arrays, created zero-filled at fixed
 * dimensions by the parameterless constructor. The copy constructor gives each array its own copy
 * through Clone. Because the elements are value types, changing the copy never touches the
 * prototype.
 */
using System;

namespace DORDANOR.data.learn.course
{
    [Serializable]
    public class OptimizationRecord
    {
        public ushort[,] OFM;
        public ushort[,] RFM;
        public ushort[,] Cases;
        public ushort[] DFM;
        public ushort[] DFCases;
        public byte[,,] Ret;
        public byte[,,] RetCases;
        public double[] FirstGradeGraph;
        public ushort[] FirstGradeCases;
        public double[] FIGradeGraph;
        public ushort[] FIGradeGraphCases;


        public OptimizationRecord()
        {
            // Most tables use 20 per dimension; only the two FIGrade arrays hold 30.
            OFM = new ushort[20, 20];
            RFM = new ushort[20, 20];
            Cases = new ushort[20, 20];
            DFM = new ushort[20];
            DFCases = new ushort[20];
            Ret = new byte[20, 20, 20];
            RetCases = new byte[20, 20, 20];
            FirstGradeGraph = new double[20];
            FirstGradeCases = new ushort[20];
            FIGradeGraph = new double[30];
            FIGradeGraphCases = new ushort[30];
        }


        public OptimizationRecord(OptimizationRecord prototype)
        {
            // prototype must be non-null and have all arrays set, or Clone throws.
            OFM = (ushort[,])prototype.OFM.Clone();
            RFM = (ushort[,])prototype.RFM.Clone();
            Cases = (ushort[,])prototype.Cases.Clone();
            DFM = (ushort[])prototype.DFM.Clone();
            DFCases = (ushort[])prototype.DFCases.Clone();
            Ret = (byte[,,])prototype.Ret.Clone();
            RetCases = (byte[,,])prototype.RetCases.Clone();
            FirstGradeGraph = (double[])prototype.FirstGradeGraph.Clone();
            FirstGradeCases = (ushort[])prototype.FirstGradeCases.Clone();
            FIGradeGraph = (double[])prototype.FIGradeGraph.Clone();
            FIGradeGraphCases = (ushort[])prototype.FIGradeGraphCases.Clone();
        }
    }
}
