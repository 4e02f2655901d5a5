/*
 * Builds round profiles from raw binary records. BradetoDbStdRound pairs the non-rope base with
 * BradetoProfileRound through its factory, container and type overrides. ConvertToProf fills every
 * property of the profile except KccFilePath from fixed float slots of the record.
 */
using System;

namespace Bradeto
{
    /// <summary>
    /// Eleven wrapped fields with no checks. The View order runs from 1 to 11, and only the doubles
    /// carry a Units attribute.
    /// </summary>
    [Serializable]
    class BradetoProfileRound : BradetoProfileStdBase
    {
        double m_dH;
        double m_dA;
        double m_dWt;
        double m_dI;
        double m_dJ;
        double m_dS;
        double m_dZ;
        double m_dAu;
        double m_dPer;
        short m_Astm;
        string m_strKcc;

        [View(1, 182)]
        [Units("Cross Section", "Dimensions")]
        public double H
        {
            get { return m_dH; }
            set { m_dH = value; }
        }
        [View(2, 217)]
        [Units("Cross Section", "Properties2")]
        public double A
        {
            get { return m_dA; }
            set { m_dA = value; }
        }
        [View(3, 200)]
        [Units("Cross Section", "LinearWt")]
        public double Wt
        {
            get { return m_dWt; }
            set { m_dWt = value; }
        }
        [View(4, 218)]
        [Units("Cross Section", "Properties4")]
        public double I
        {
            get { return m_dI; }
            set { m_dI = value; }
        }
        [View(5, 256)]
        [Units("Cross Section", "Properties4")]
        public double J
        {
            get { return m_dJ; }
            set { m_dJ = value; }
        }
        [View(6, 222)]
        [Units("Cross Section", "Properties3")]
        public double S
        {
            get { return m_dS; }
            set { m_dS = value; }
        }
        [View(7, 226)]
        [Units("Cross Section", "Properties3")]
        public double Z
        {
            get { return m_dZ; }
            set { m_dZ = value; }
        }
        [View(8, 316)]
        [Units("Cross Section", "Properties2")]
        public double Au
        {
            get { return m_dAu; }
            set { m_dAu = value; }
        }
        [View(9, 0, 258)]
        [Units("Cross Section", "Properties1")]
        public double Per
        {
            get { return m_dPer; }
            set { m_dPer = value; }
        }
        [View(10, 259, 260)]
        public short AstmGrp
        {
            get { return m_Astm; }
            set { m_Astm = value; }
        }
        [View(11, 425, 426)]
        public string KccFilePath
        {
            get { return m_strKcc; }
            set { m_strKcc = value; }
        }

        /// <summary>
        /// These overrides share fields with AstmGrp and KccFilePath, so the base and the bound
        /// properties always agree.
        /// </summary>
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

        public BradetoProfileRound()
        {
            m_strKcc = "";
        }
    }

    class BradetoDbStdRound : BradetoDbStdBaseNoRope
    {
        public BradetoDbStdRound()
        {
            // Tags the inherited Notes with profRound for this database.
            Notes.eProfType = BradetoProfEnum.profRound;
        }

        protected override BradetoProfileStdBase CreateNewProf()
        {
            return new BradetoProfileRound();
        }

        protected override void CreateNewProfContainer()
        {
            m_Profs = new SortableBindingList<BradetoProfileRound>(bAllowEdit.Ref);
        }

        protected override Type GetProfType()
        {
            return typeof(BradetoProfileRound);
        }

        protected override int GetPicIdb()
        {
            return 347;
        }

        protected unsafe override void ConvertToProf(
                BradetoProfData3* From, BradetoProfileStdBase To)
        {
            BradetoProfileRound prf = (BradetoProfileRound)To;
            prf.H = cm * ((float*)From)[2].UseInEng();
            prf.Wt = kNcm * ((float*)From)[0].UseInEng();
            prf.A = cm2 * ((float*)From)[17].UseInEng();
            prf.I = cm4 * ((float*)From)[18].UseInEng();
            prf.J = cm4 * ((float*)From)[32].UseInEng();
            prf.S = cm3 * ((float*)From)[22].UseInEng();
            prf.Z = cm3 * ((float*)From)[26].UseInEng();
            prf.Per = cm * ((float*)From)[1].UseInEng();

            // Reads only the first two bytes of float slot 37 as a short, with no scaling. The
            // assignments are independent, so placing Au after it changes nothing.
            prf.AstmGrp = *(short*)((float*)From + 37);
            prf.Au = cm2 * ((float*)From)[45].UseInEng();
        }

        protected override int GetImgListIcon()
        {
            return 15;
        }
    }
}
