/*
 * Builds square profiles from raw binary records through the non-rope base, using
 * BradetoProfileSquare as the profile class. Its conversion fills the same slots as the round
 * database and adds Cw.
 */
using System;

namespace Bradeto
{
    class BradetoDbStdSquare : BradetoDbStdBaseNoRope
    {
        public BradetoDbStdSquare()
        {
            Notes.eProfType = BradetoProfEnum.profSquare;
        }

        protected override BradetoProfileStdBase CreateNewProf()
        {
            return new BradetoProfileSquare();
        }

        protected override void CreateNewProfContainer()
        {
            m_Profs = new SortableBindingList<BradetoProfileSquare>(bAllowEdit.Ref);
        }

        protected override Type GetProfType()
        {
            return typeof(BradetoProfileSquare);
        }

        protected override int GetPicIdb()
        {
            return 346;
        }

        /// <summary>
        /// Same reading as round: each slot is passed through UseInEng and multiplied by its unit
        /// factor. Cw is added from slot 35 with the cm6 factor. The cast throws if To is not a
        /// BradetoProfileSquare.
        /// </summary>
        protected unsafe override void ConvertToProf(BradetoProfData3* From, BradetoProfileStdBase To)
        {
            BradetoProfileSquare prf = (BradetoProfileSquare)To;

            prf.H = cm * ((float*)From)[2].UseInEng();
            prf.Wt = kNcm * ((float*)From)[0].UseInEng();
            prf.A = cm2 * ((float*)From)[17].UseInEng();
            prf.I = cm4 * ((float*)From)[18].UseInEng();
            prf.J = cm4 * ((float*)From)[32].UseInEng();
            prf.S = cm3 * ((float*)From)[22].UseInEng();
            prf.Z = cm3 * ((float*)From)[26].UseInEng();
            prf.Per = cm * ((float*)From)[1].UseInEng();

            // Two-byte short read from the start of float slot 37, with no factor.
            prf.AstmGrp = *(short*)((float*)From + 37);
            prf.Au = cm2 * ((float*)From)[45].UseInEng();
            prf.Cw = cm6 * ((float*)From)[35].UseInEng();
        }

        protected override int GetImgListIcon()
        {
            return 13;
        }
    }
}
