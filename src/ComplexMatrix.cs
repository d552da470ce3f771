/*
 * Holds a grid of thirty integer coefficients plus a Scale and an Offset as public mutable fields,
 * with one helper that fills the whole grid with a single value. Nothing here reads the values or
 * enforces any range.
 */
using System.Drawing.Imaging;

namespace alteLor.PhotoController
{
    internal class ComplexMatrix
    {
        /// <summary>
        /// The chained assignment gives nVal to all thirty ParamRC fields but leaves Scale and
        /// Offset unchanged, so SetAll(0) after Scale = 4 still leaves Scale at 4.
        /// </summary>
        public void SetAll(int nVal)
        {
            Param00 = Param01 = Param02 = Param03 = Param04 =
            Param10 = Param11 = Param12 = Param13 = Param14 =
            Param20 = Param21 = Param22 = Param23 = Param24 =
            Param30 = Param31 = Param32 = Param33 = Param34 =
            Param40 = Param41 = Param42 = Param43 = Param44 =
            Param50 = Param51 = Param52 = Param53 = Param54 = nVal;
        }

        #region === Public Variable Definition ===

        /// <summary>
        /// Field names are Param, then a row digit (0 to 5), then a column digit (0 to 4), giving
        /// six rows of five.
        /// </summary>
        public int Param00 = 0; public int Param01 = 0; public int Param02 = 0; public int Param03 = 0; public int Param04 = 0;
        public int Param10 = 0; public int Param11 = 0; public int Param12 = 0; public int Param13 = 0; public int Param14 = 0;
        public int Param20 = 0; public int Param21 = 0; public int Param22 = 0; public int Param23 = 0; public int Param24 = 0;
        public int Param30 = 0; public int Param31 = 0; public int Param32 = 0; public int Param33 = 0; public int Param34 = 0;
        public int Param40 = 0; public int Param41 = 0; public int Param42 = 0; public int Param43 = 0; public int Param44 = 0;
        public int Param50 = 0; public int Param51 = 0; public int Param52 = 0; public int Param53 = 0; public int Param54 = 0;

        /// <summary>
        /// Scale starts at 1 and Offset at 0.
        /// </summary>
        public int Scale = 1;
        public int Offset = 0;

        #endregion
    }
}
