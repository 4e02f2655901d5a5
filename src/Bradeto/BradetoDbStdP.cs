/*
 * Turns raw binary profile records of the P type into editable, bindable profile objects, and adds
 * two general helpers for property-based binding. BradetoDbStdP overrides the base database hooks:
 * a factory for BradetoProfileP, a sorted binding list to hold them, the profile type, image
 * indexes, and ConvertToProf. ConvertToProf reads the raw record as an array of 4-byte floats and
 * fills every property of the profile except KccFilePath. PropertyListDescriptor lets a binding
 * layer read and write one value of an IPropertyList by integer index. PropertyData carries the
 * name, description, column kind, two indexes and extra data of one such value.
 */
using System;

namespace Bradeto
{
    /// <summary>
    /// Each public property only wraps one private field with no checks, and the first View
    /// argument runs from 1 to 23 in declaration order. The doubles also carry a Units attribute
    /// naming a "Cross Section" group; AstmGrp and KccFilePath have none.
    /// </summary>
    [Serializable]
    class BradetoProfileP: BradetoProfileStdBase
    {
        double m_dH;
        double m_dB;
        double m_da;
        double m_dT;
        double m_dR;
        double m_dWt;
        double m_dA;
        double m_dIx;
        double m_dIy;
        double m_dJ;
        double m_dYo;
        double m_dS;
        double m_dSy;
        double m_dZx;
        double m_dZy;
        double m_dYt;
        double m_de;
        double m_dCw;
        double m_dAu;
        double m_dAv;
        double m_dPer;
        /// <summary>
        /// AstmGrp and Get/SetAstmGroup both use this one field, so a write through either path is
        /// seen by the other. ConvertToProf fills it with a 2-byte read, not from a float.
        /// </summary>
        short m_Astm;
        /// <summary>
        /// Starts as "" from the constructor, and ConvertToProf never touches it, so a converted
        /// profile keeps whatever path it already had.
        /// </summary>
        string m_strKcc;

        [View(1, 0)]
        [Units("Cross Section", "Dimensions")]
        public double H
        {
            get { return m_dH; }
            set { m_dH = value; }
        }
        [View(2, 0)]
        [Units("Cross Section", "Dimensions")]
        public double B
        {
            get { return m_dB; }
            set { m_dB = value; }
        }
        [View(3, 0, "a")]
        [Units("Cross Section", "Dimensions")]
        public double d
        {
            get { return m_da; }
            set { m_da = value; }
        }
        [View(4, 279)]
        [Units("Cross Section", "Dimensions")]
        public double T
        {
            get { return m_dT; }
            set { m_dT = value; }
        }
        [View(5, 211)]
        [Units("Cross Section", "Dimensions")]
        public double R
        {
            get { return m_dR; }
            set { m_dR = value; }
        }
        [View(6, 200)]
        [Units("Cross Section", "LinearWt")]
        public double Wt
        {
            get { return m_dWt; }
            set { m_dWt = value; }
        }
        [View(7, 217)]
        [Units("Cross Section", "Properties2")]
        public double A
        {
            get { return m_dA; }
            set { m_dA = value; }
        }
        [View(8, 218)]
        [Units("Cross Section", "Properties4")]
        public double Ix
        {
            get { return m_dIx; }
            set { m_dIx = value; }
        }
        [View(9, 219)]
        [Units("Cross Section", "Properties4")]
        public double Iy
        {
            get { return m_dIy; }
            set { m_dIy = value; }
        }
        [View(10, 256)]
        [Units("Cross Section", "Properties4")]
        public double J
        {
            get { return m_dJ; }
            set { m_dJ = value; }
        }
        [View(11, 271)]
        [Units("Cross Section", "Properties1")]
        public double Yo
        {
            get { return m_dYo; }
            set { m_dYo = value; }
        }
        [View(12, 222)]
        [Units("Cross Section", "Properties3")]
        public double S
        {
            get { return m_dS; }
            set { m_dS = value; }
        }
        [View(13, 223)]
        [Units("Cross Section", "Properties3")]
        public double Sy
        {
            get { return m_dSy; }
            set { m_dSy = value; }
        }
        [View(14, 226)]
        [Units("Cross Section", "Properties3")]
        public double Zx
        {
            get { return m_dZx; }
            set { m_dZx = value; }
        }
        [View(15, 227)]
        [Units("Cross Section", "Properties3")]
        public double Zy
        {
            get { return m_dZy; }
            set { m_dZy = value; }
        }
        [View(16, 318)]
        [Units("Cross Section", "Properties1")]
        public double Yt
        {
            get { return m_dYt; }
            set { m_dYt = value; }
        }
        [View(17, 320)]
        [Units("Cross Section", "Properties1")]
        public double e
        {
            get { return m_de; }
            set { m_de = value; }
        }
        [View(18, 257)]
        [Units("Cross Section", "Properties6")]
        public double Cw
        {
            get { return m_dCw; }
            set { m_dCw = value; }
        }
        [View(19, 316)]
        [Units("Cross Section", "Properties2")]
        public double Au
        {
            get { return m_dAu; }
            set { m_dAu = value; }
        }
        [View(20, 317)]
        [Units("Cross Section", "Properties2")]
        public double Av
        {
            get { return m_dAv; }
            set { m_dAv = value; }
        }
        [View(21, 0, 258)]
        [Units("Cross Section", "Properties1")]
        public double Per
        {
            get { return m_dPer; }
            set { m_dPer = value; }
        }
        [View(22, 259, 260)]
        public short AstmGrp
        {
            get { return m_Astm; }
            set { m_Astm = value; }
        }
        [View(23, 425, 426)]
        public string KccFilePath
        {
            get { return m_strKcc; }
            set { m_strKcc = value; }
        }

        /// <summary>
        /// These base-class overrides read and write the same fields as the AstmGrp and KccFilePath
        /// properties, so the base and the bound views stay consistent.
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

        /// <summary>
        /// Setting the path to "" here means GetKccFile returns an empty string, not null, on a
        /// freshly created profile.
        /// </summary>
        public BradetoProfileP()
        {
            m_strKcc = "";
        }
    }

    class BradetoDbStdP: BradetoDbStdBaseNoRope
    {
        /// <summary>
        /// Tags the inherited Notes with profP when the database is built, before any profile is
        /// read.
        /// </summary>
        public BradetoDbStdP()
        {
            Notes.eProfType = BradetoProfEnum.profP;
        }

        protected override BradetoProfileStdBase CreateNewProf()
        {
            return new BradetoProfileP();
        }

        protected override void CreateNewProfContainer()
        {
            // The list is typed to the concrete BradetoProfileP, matching CreateNewProf and
            // GetProfType. The editing flag is passed on through bAllowEdit.Ref.
            m_Profs = new SortableBindingList<BradetoProfileP>(bAllowEdit.Ref);
        }

        protected override Type GetProfType()
        {
            return typeof(BradetoProfileP);
        }

        protected override int GetPicIdb()
        {
            return 3155;
        }

        /// <summary>
        /// The cast below throws InvalidCastException if To is any other profile class, so it must
        /// stay paired with CreateNewProf, which returns BradetoProfileP.
        /// </summary>
        protected unsafe override void ConvertToProf(
            BradetoProfData3 *From, BradetoProfileStdBase To)
        {
            BradetoProfileP prf = (BradetoProfileP)To;

            // Each assignment reinterprets *From as a float array, where slot n is at byte offset
            // 4n. It calls UseInEng on that slot and multiplies the result by a unit factor from
            // the base. For example, H reads slot 2 at byte offset 8 and scales it by cm.
            prf.H = cm * ((float *)From)[2].UseInEng();
            prf.B = cm * ((float *)From)[3].UseInEng();
            prf.d = cm * ((float *)From)[28].UseInEng();
            prf.T = cm * ((float *)From)[6].UseInEng();
            prf.R = cm * ((float *)From)[11].UseInEng();
            prf.Wt = kNcm * ((float *)From)[0].UseInEng();
            prf.A = cm2 * ((float *)From)[17].UseInEng();
            prf.Ix = cm4 * ((float *)From)[18].UseInEng();
            prf.Iy = cm4 * ((float *)From)[19].UseInEng();
            prf.J = cm4 * ((float *)From)[32].UseInEng();
            prf.Yo = cm * ((float *)From)[14].UseInEng();
            prf.S = cm3 * ((float *)From)[22].UseInEng();
            prf.Sy = cm3 * ((float *)From)[23].UseInEng();
            prf.Zx = cm3 * ((float *)From)[26].UseInEng();
            prf.Zy = cm3 * ((float *)From)[27].UseInEng();
            prf.Yt = cm * ((float *)From)[34].UseInEng();
            // e comes from slot 47 alone, while the Z database adds slot 15 to the same slot for
            // ey.
            prf.e = cm * ((float *)From)[47].UseInEng();
            prf.Cw = cm6 * ((float *)From)[35].UseInEng();
            prf.Au = cm2 * ((float *)From)[45].UseInEng();
            prf.Av = cm2 * ((float *)From)[46].UseInEng();
            prf.Per = cm * ((float *)From)[1].UseInEng();

            // Slot 37 (byte offset 148) is reinterpreted as a short, so only its first two bytes
            // are read. There is no float conversion, no UseInEng and no factor.
            prf.AstmGrp = *(short *)((float *)From + 37);
        }

        protected override int GetImgListIcon()
        {
            return 18;
        }
    }

    /// <summary>
    /// Gives PropertyDescriptor fixed answers so that subclasses only need GetValue and SetValue.
    /// The base is built with a null attribute array, and the type reported for the value is
    /// whatever the constructor receives.
    /// </summary>
    abstract class SimplePropertyDescriptor: System.ComponentModel.PropertyDescriptor
    {
        public System.Type DescribedType;

        public SimplePropertyDescriptor(string Name, System.Type DecrT)
                : base(Name, null)
        {
            DescribedType = DecrT;
        }
        public override bool CanResetValue(object component)
        {
            return false;
        }
        public override System.Type ComponentType
        {
            // Any caller asking which component type this describes gets an
            // InvalidOperationException.
            get
            {
                throw new InvalidOperationException();
            }
        }
        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }
        public override System.Type PropertyType
        {
            get
            {
                return DescribedType;
            }
        }
        /// <summary>
        /// This always throws. CanResetValue returns false, so a caller that checks it first never
        /// gets here.
        /// </summary>
        public override void ResetValue(object component)
        {
            throw new InvalidOperationException();
        }
        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }
    }

    /// <summary>
    /// Maps one descriptor to an integer slot, and sends every get and set to the component's
    /// IPropertyList with that index.
    /// </summary>
    class PropertyListDescriptor: SimplePropertyDescriptor
    {
        public int iIndex;

        public PropertyListDescriptor(int i, string Name, System.Type DecrT)
                : base(Name, DecrT)
        {
            iIndex = i;
        }
        public override Object GetValue(Object Obj)
        {
            // The cast throws InvalidCastException if Obj does not implement IPropertyList, and
            // throws NullReferenceException if Obj is null.
            Object vRet = ((IPropertyList)Obj).GetPropertyList(iIndex);
            // GC.KeepAlive keeps this descriptor reachable until the call has returned.
            GC.KeepAlive(this);
            return vRet;
        }
        public override void SetValue(Object Obj, Object NewVal)
        {
            ((IPropertyList)Obj).SetPropertyList(iIndex, NewVal);
            // As in GetValue, the descriptor is kept alive until the write through the interface
            // has finished.
            GC.KeepAlive(this);
        }
    }

    /// <summary>
    /// Holds the metadata of one column or property entry. Serializable, so it can be saved along
    /// with the profiles.
    /// </summary>
    [Serializable]
    class PropertyData
    {
        public string Name;
        public string Descr;
        public ColumnEnum eType;
        public int iInd;
        public int iOrd;
        public Object XData;

        /// <summary>
        /// Copies each field. XData is a reference, so the copy and the source share the same
        /// object.
        /// </summary>
        public PropertyData(PropertyData D)
        {
            Name = D.Name;
            Descr = D.Descr;
            eType = D.eType;
            iInd = D.iInd;
            iOrd = D.iOrd;
            XData = D.XData;
        }
        public PropertyData(String Nm, String Dsc, ColumnEnum eTp, int iI, int iO, Object D)
        {
            Name = Nm;
            Descr = Dsc;
            eType = eTp;
            iInd = iI;
            iOrd = iO;
            XData = D;
        }
    }
}
