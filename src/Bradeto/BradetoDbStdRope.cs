/*
 * Builds rope profiles from raw binary records. BradetoProfileRope holds four numeric values plus
 * a file path. BradetoDbStdRope derives from the rope base and supplies its factory, container,
 * type, image indexes, and a ConvertToProf that reads only four float slots.
 */
using System;

namespace Bradeto
{
    [Serializable]
    class BradetoProfileRope : BradetoProfileStdBase
    {
        double m_dH;
        double m_dA;
        double m_dWt;
        double m_dE;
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
        [View(4, 285)]
        [Units("Material properties", "StressLimit")]
        public double E
        {
            get { return m_dE; }
            set { m_dE = value; }
        }
        [View(5, 425, 426)]
        public string KccFilePath
        {
            get { return m_strKcc; }
            set { m_strKcc = value; }
        }

        /// <summary>
        /// Rope profiles keep no ASTM group: the getter always returns 0 and the setter discards
        /// its argument.
        /// </summary>
        public override short GetAstmGroup()
        {
            return 0;
        }
        public override void SetAstmGroup(short g)
        {
        }
        public override string GetKccFile()
        {
            return m_strKcc;
        }
        public override void SetKccFile(string path)
        {
            m_strKcc = path;
        }

        public BradetoProfileRope()
        {
            // Starts as "" so GetKccFile never returns null on a new rope profile.
            m_strKcc = "";
        }
    }

    class BradetoDbStdRope : BradetoDbStdBaseRope
    {
        public BradetoDbStdRope()
        {
            Notes.eProfType = BradetoProfEnum.profRope;
        }

        protected override BradetoProfileStdBase CreateNewProf()
        {
            return new BradetoProfileRope();
        }

        protected override void CreateNewProfContainer()
        {
            m_Profs = new SortableBindingList<BradetoProfileRope>(bAllowEdit.Ref);
        }

        protected override Type GetProfType()
        {
            return typeof(BradetoProfileRope);
        }

        protected override int GetPicIdb()
        {
            return 348;
        }

        /// <summary>
        /// Uses the same float-slot reading as the other types; E alone comes from slot 36 with the
        /// kN_cm2 factor. Unlike the non-rope types, no 2-byte group value is read from slot 37.
        /// </summary>
        protected unsafe override void ConvertToProf(
                BradetoProfData3* From, BradetoProfileStdBase To)
        {
            BradetoProfileRope prf = (BradetoProfileRope)To;
            prf.H = cm * ((float*)From)[2].UseInEng();
            prf.Wt = kNcm * ((float*)From)[0].UseInEng();
            prf.A = cm2 * ((float*)From)[17].UseInEng();
            prf.E = kN_cm2 * ((float*)From)[36].UseInEng();
        }

        protected override int GetImgListIcon()
        {
            return 16;
        }
    }
}
