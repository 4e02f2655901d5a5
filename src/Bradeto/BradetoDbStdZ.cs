/*
 * Builds Z profiles from raw binary records and adjusts the dimensions record they produce.
 * BradetoDbStdZ supplies the factory, container, type and image hooks for BradetoProfileZ.
 * ConvertToProf fills every property except KccFilePath, deriving Bf, ex and ey by combining
 * several raw slots. ConvertProfToDims first lets the base fill a dimensions record, then
 * overwrites two of its float slots directly from the raw data.
 */
using System;

namespace Bradeto
{
    /// <summary>
    /// Twenty-seven wrapped fields with no checks. Some pairs share a second View argument, such as
    /// Bf and Bfn, Lt and Lb, Xt and Yt, and ex and ey, while their first arguments stay distinct.
    /// </summary>
    [Serializable]
    class BradetoProfileZ : BradetoProfileStdBase
    {
        double m_dH;
        double m_dBf;
        double m_dBfn;
        double m_dTw;
        double m_dLt;
        double m_dLb;
        double m_dR;
        double m_dA;
        double m_dWt;
        double m_dXo;
        double m_dYo;
        double m_dIx;
        double m_dIy;
        double m_dIv;
        double m_dJ;
        double m_dZx;
        double m_dZy;
        double m_dXt;
        double m_dYt;
        double m_dCw;
        double m_dex;
        double m_dey;
        double m_dAu;
        double m_dAv;
        double m_dPer;
        /// <summary>
        /// Shared by AstmGrp and Get/SetAstmGroup, and filled by a 2-byte read in ConvertToProf.
        /// </summary>
        short m_Astm;
        string m_strKcc;

        [View(1, 182)]
        [Units("Cross Section", "Dimensions")]
        public double H
        {
            get { return m_dH; }
            set { m_dH = value; }
        }
        [View(2, 203)]
        [Units("Cross Section", "Dimensions")]
        public double Bf
        {
            get { return m_dBf; }
            set { m_dBf = value; }
        }
        [View(3, 203)]
        [Units("Cross Section", "Dimensions")]
        public double Bfn
        {
            get { return m_dBfn; }
            set { m_dBfn = value; }
        }
        [View(4, 279)]
        [Units("Cross Section", "Dimensions")]
        public double Tw
        {
            get { return m_dTw; }
            set { m_dTw = value; }
        }
        [View(5, 278)]
        [Units("Cross Section", "Dimensions")]
        public double Lt
        {
            get { return m_dLt; }
            set { m_dLt = value; }
        }
        [View(6, 278)]
        [Units("Cross Section", "Dimensions")]
        public double Lb
        {
            get { return m_dLb; }
            set { m_dLb = value; }
        }
        [View(7, 211)]
        [Units("Cross Section", "Dimensions")]
        public double R
        {
            get { return m_dR; }
            set { m_dR = value; }
        }
        [View(8, 217)]
        [Units("Cross Section", "Properties2")]
        public double A
        {
            get { return m_dA; }
            set { m_dA = value; }
        }
        [View(9, 200)]
        [Units("Cross Section", "LinearWt")]
        public double Wt
        {
            get { return m_dWt; }
            set { m_dWt = value; }
        }
        [View(10, 262)]
        [Units("Cross Section", "Properties1")]
        public double Xo
        {
            get { return m_dXo; }
            set { m_dXo = value; }
        }
        [View(11, 271)]
        [Units("Cross Section", "Properties1")]
        public double Yo
        {
            get { return m_dYo; }
            set { m_dYo = value; }
        }
        [View(12, 218)]
        [Units("Cross Section", "Properties4")]
        public double Ix
        {
            get { return m_dIx; }
            set { m_dIx = value; }
        }
        [View(13, 219)]
        [Units("Cross Section", "Properties4")]
        public double Iy
        {
            get { return m_dIy; }
            set { m_dIy = value; }
        }
        [View(14, 266)]
        [Units("Cross Section", "Properties4")]
        public double Iv
        {
            get { return m_dIv; }
            set { m_dIv = value; }
        }
        [View(15, 256)]
        [Units("Cross Section", "Properties4")]
        public double J
        {
            get { return m_dJ; }
            set { m_dJ = value; }
        }
        [View(16, 226)]
        [Units("Cross Section", "Properties3")]
        public double Zx
        {
            get { return m_dZx; }
            set { m_dZx = value; }
        }
        [View(17, 227)]
        [Units("Cross Section", "Properties3")]
        public double Zy
        {
            get { return m_dZy; }
            set { m_dZy = value; }
        }
        [View(18, 318)]
        [Units("Cross Section", "Properties1")]
        public double Xt
        {
            get { return m_dXt; }
            set { m_dXt = value; }
        }
        [View(19, 318)]
        [Units("Cross Section", "Properties1")]
        public double Yt
        {
            get { return m_dYt; }
            set { m_dYt = value; }
        }
        [View(20, 257)]
        [Units("Cross Section", "Properties6")]
        public double Cw
        {
            get { return m_dCw; }
            set { m_dCw = value; }
        }
        [View(21, 320)]
        [Units("Cross Section", "Properties1")]
        public double ex
        {
            get { return m_dex; }
            set { m_dex = value; }
        }
        [View(22, 320)]
        [Units("Cross Section", "Properties1")]
        public double ey
        {
            get { return m_dey; }
            set { m_dey = value; }
        }
        [View(23, 316)]
        [Units("Cross Section", "Properties2")]
        public double Au
        {
            get { return m_dAu; }
            set { m_dAu = value; }
        }
        [View(24, 317)]
        [Units("Cross Section", "Properties2")]
        public double Av
        {
            get { return m_dAv; }
            set { m_dAv = value; }
        }
        [View(25, 0, 258)]
        [Units("Cross Section", "Properties1")]
        public double Per
        {
            get { return m_dPer; }
            set { m_dPer = value; }
        }
        [View(26, 259, 260)]
        public short AstmGrp
        {
            get { return m_Astm; }
            set { m_Astm = value; }
        }
        [View(27, 425, 426)]
        public string KccFilePath
        {
            get { return m_strKcc; }
            set { m_strKcc = value; }
        }

        public override short GetAstmGroup()
        {
            return m_Astm;
        }
        public override void SetAstmGroup(short g)
        {
            m_Astm = g;
        }
        public override string GetKccFile()
        {
            return m_strKcc;
        }
        public override void SetKccFile(string path)
        {
            m_strKcc = path;
        }

        public BradetoProfileZ()
        {
            m_strKcc = "";
        }
    }

    class BradetoDbStdZ : BradetoDbStdBaseNoRope
    {
        public BradetoDbStdZ()
        {
            // Tags the inherited Notes with profZ for this database.
            Notes.eProfType = BradetoProfEnum.profZ;
        }

        protected override BradetoProfileStdBase CreateNewProf()
        {
            return new BradetoProfileZ();
        }

        protected override void CreateNewProfContainer()
        {
            m_Profs = new SortableBindingList<BradetoProfileZ>(bAllowEdit.Ref);
        }

        protected override Type GetProfType()
        {
            return typeof(BradetoProfileZ);
        }

        protected override int GetPicIdb()
        {
            return 349;
        }

        /// <summary>
        /// Most values follow the single-slot pattern: UseInEng on one float slot, times a unit
        /// factor. Bf, ex and ey first add or subtract raw slots, then call UseInEng on the
        /// combined value. The cast requires To to be a BradetoProfileZ.
        /// </summary>
        protected unsafe override void ConvertToProf(
                BradetoProfData3* From, BradetoProfileStdBase To)
        {
            BradetoProfileZ prf = (BradetoProfileZ)To;

            prf.H = cm * ((float*)From)[2].UseInEng();
            prf.Tw = cm * ((float*)From)[6].UseInEng();
            // The raw slots are combined before UseInEng, so the combination, not each slot, is
            // converted. For example, slot 3 = 10, slot 4 = 4 and slot 6 = 0.5 give 10 - 4 + 0.5 =
            // 6.5, which goes through UseInEng and is then scaled by cm.
            prf.Bf = (cm * (((float*)From)[3] - ((float*)From)[4] +
                    ((float*)From)[6]).UseInEng());
            prf.Bfn = cm * ((float*)From)[4].UseInEng();
            prf.Lt = cm * ((float*)From)[28].UseInEng();
            prf.Lb = cm * ((float*)From)[29].UseInEng();
            prf.R = cm * ((float*)From)[11].UseInEng();
            prf.Wt = kNcm * ((float*)From)[0].UseInEng();
            prf.A = cm2 * ((float*)From)[17].UseInEng();
            prf.Xo = cm * ((float*)From)[20].UseInEng();
            // Yo comes from slot 15 here, where the P database reads slot 14.
            prf.Yo = cm * ((float*)From)[15].UseInEng();
            prf.Ix = cm4 * ((float*)From)[18].UseInEng();
            prf.Iy = cm4 * ((float*)From)[19].UseInEng();
            prf.Iv = cm4 * ((float*)From)[31].UseInEng();
            prf.J = cm4 * ((float*)From)[32].UseInEng();
            prf.Zx = cm3 * ((float*)From)[26].UseInEng();
            prf.Zy = cm3 * ((float*)From)[27].UseInEng();
            prf.Xt = cm * ((float*)From)[33].UseInEng();
            prf.Yt = cm * ((float*)From)[34].UseInEng();
            prf.Cw = cm6 * ((float*)From)[35].UseInEng();
            // ex is slot 30 plus the slot-20 value that Xo uses, summed raw before UseInEng. For
            // example, 1.2 + 0.8 gives 2.0 before scaling by cm.
            prf.ex = cm * (((float*)From)[30] + ((float*)From)[20]).UseInEng();
            // ey follows the same pattern, adding slot 47 to the slot-15 value behind Yo.
            prf.ey = cm * (((float*)From)[47] + ((float*)From)[15]).UseInEng();
            prf.Au = cm2 * ((float*)From)[45].UseInEng();
            prf.Av = cm2 * ((float*)From)[46].UseInEng();
            prf.Per = cm * ((float*)From)[1].UseInEng();

            // Short read from the first two bytes of slot 37, with no factor or UseInEng.
            prf.AstmGrp = *(short*)((float*)From + 37);
        }

        protected override int GetImgListIcon()
        {
            return 17;
        }

        /// <summary>
        /// Extends the base mapping from a raw profile record to a dimensions record for Z
        /// profiles.
        /// </summary>
        protected unsafe override void ConvertProfToDims(
                BradetoProfData3* Src, BradetoProfDims3* Dst)
        {
            // The base fills Dst first, so it must run before the two overwrites, or it would
            // replace them. Afterwards, float slot 8 of Dst gets slot 4 of Src times 10, and slot
            // 7 gets slot 29 times 10. For example, Src slot 4 = 2.5 gives Dst slot 8 = 25. These
            // writes skip UseInEng.
            base.ConvertProfToDims(Src, Dst);

            ((float*)Dst)[8] = ((float*)Src)[4] * 10.0f;
            ((float*)Dst)[7] = ((float*)Src)[29] * 10.0f;
        }
    }
}
