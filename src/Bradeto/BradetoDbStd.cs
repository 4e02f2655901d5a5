/*
 * Maps binary section records onto editable objects for several steel cross-section shapes. Each
 * shape has a serializable profile class with attribute-tagged double properties, plus a database
 * class derived from BradetoDbStdBaseNoRope that supplies shape-specific pieces to its base
 * through overrides: a profile factory, a typed SortableBindingList container, the profile Type,
 * two integer image ids and a record converter. ConvertToProf reads one BradetoProfData3 record
 * through a pointer, passes each raw value through Module1.BSwapSingle, scales it by a unit factor
 * from BradetoDbStdBase and stores it on the profile. Across shapes, a given record field always
 * feeds the same kind of property.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Bradeto
{
	#region Classic 2D Cross Sections
  /// <summary>
  /// Property bag for one pipe section. Each double property pairs a Units category with a View
  /// attribute, and the first View argument numbers the properties 1 to 12 in declaration order. A
  /// new property must continue that sequence, and any field ConvertToProf should fill needs a
  /// matching assignment there.
  /// </summary>
  [Serializable]
  internal class BradetoProfilePipe : BradetoProfileStdBase
  {
    double m_H;
    /// <summary>
    /// The Units category here matches the factor ConvertToProf applies. Dimensions and Properties1
    /// take cm, Properties2 takes cm2, Properties3 takes cm3, Properties4 takes cm4, Properties6
    /// takes cm6 and LinearWt takes kNcm. Keep this pairing when adding fields.
    /// </summary>
    [Units("Cross Section", "Dimensions")]
    [View(1, 182)]
    public double H { get => m_H; set => m_H = value; }
    double m_Tw;
    [View(2, 206)]
    [Units("Cross Section", "Dimensions")]
    public double Tw { get => m_Tw; set => m_Tw = value; }
    double m_A;
    [View(3, 217)]
    [Units("Cross Section", "Properties2")]
    public double A { get => m_A; set => m_A = value; }
    double m_Wt;
    [Units("Cross Section", "LinearWt")]
    [View(4, 200)]
    public double Wt { get => m_Wt; set => m_Wt = value; }
    double m_I;
    [View(5, 275)]
    [Units("Cross Section", "Properties4")]
    public double I { get => m_I; set => m_I = value; }
    double m_J;
    [View(6, 256)]
    [Units("Cross Section", "Properties4")]
    public double J { get => m_J; set => m_J = value; }
    double m_S;
    [View(7, 276)]
    [Units("Cross Section", "Properties3")]
    public double S { get => m_S; set => m_S = value; }
    double m_Z;
    [View(8, 277)]
    [Units("Cross Section", "Properties3")]
    public double Z { get => m_Z; set => m_Z = value; }
    double m_Au;
    [View(9, 316)]
    [Units("Cross Section", "Properties2")]
    public double Au { get => m_Au; set => m_Au = value; }
    double m_Per;
    [Units("Cross Section", "Properties1")]
    [View(10, 0, 258)]
    public double Per { get => m_Per; set => m_Per = value; }
    /// <summary>
    /// AstmGrp is a short with no Units attribute, and ConvertToProf copies it without conversion
    /// or scaling.
    /// </summary>
    short m_AstmGrp;
    [View(11, 259, 260)]
    public short AstmGrp { get => m_AstmGrp; set => m_AstmGrp = value; }

    /// <summary>
    /// Starts as an empty string from the constructor. Nothing in this class checks later
    /// assignments, so SetKccFile or the property setter can still store null.
    /// </summary>
    string m_KccFilePath;
    [View(12, 425, 426)]
    public string KccFilePath { get => m_KccFilePath; set => m_KccFilePath = value; }

    /// <summary>
    /// These overrides expose the ASTM group and the KCC path through the base type. Callers
    /// holding only a BradetoProfileStdBase reach the same fields as the AstmGrp and KccFilePath
    /// properties.
    /// </summary>
    public override short GetAstmGroup()
    {
        return m_AstmGrp;
    }
    public override void SetAstmGroup(short g)
    {
        m_AstmGrp = g;
    }

    public override string GetKccFile()
    {
        return m_KccFilePath;
    }

    public override void SetKccFile(string path)
    {
        m_KccFilePath = path;
    }

    /// <summary>
    /// Sets the path to an empty string so a freshly created profile returns "" from GetKccFile.
    /// Every double field keeps the language default of zero until ConvertToProf or a setter writes
    /// it.
    /// </summary>
    public BradetoProfilePipe()
    {
        m_KccFilePath = "";
    }
  };

  /// <summary>
  /// Database class for pipes. Each override supplies one shape-specific answer to
  /// BradetoDbStdBaseNoRope. CreateNewProf, CreateNewProfContainer, GetProfType and the
  /// ConvertToProf cast must all name the same profile class, or adding a profile to the list or
  /// converting it fails at run time.
  /// </summary>
  internal class BradetoDbStdPipe : BradetoDbStdBaseNoRope
  {
    /// <summary>
    /// Tags this database's Notes with the pipe profile kind as soon as the object is built, before
    /// the base uses any override.
    /// </summary>
    public BradetoDbStdPipe()
    {
      Notes.eProfType = BradetoProfEnum.HD_PIPE;
    }

    /// <summary>
    /// Returns an empty profile, all zeros with an empty KCC path. ConvertToProf fills it later;
    /// its cast requires this exact type.
    /// </summary>
    protected override BradetoProfileStdBase CreateNewProf()
    {
      return new BradetoProfilePipe();
    }

    /// <summary>
    /// Replaces m_Profs with a new, empty list typed to the pipe profile. The bAllowEdit.Ref
    /// argument goes to the list constructor.
    /// </summary>
    protected override void CreateNewProfContainer()
    {
      m_Profs = new SortableBindingList<BradetoProfilePipe>(bAllowEdit.Ref);
    }

    /// <summary>
    /// GC.KeepAlive(this) holds this instance reachable until that call, so finalization cannot run
    /// before typeof completes. The result is the same Type as CreateNewProf's output.
    /// </summary>
    protected override Type GetProfType()
    {
      Type result = typeof(BradetoProfilePipe);
      GC.KeepAlive(this);
      return result;
    }

    /// <summary>
    /// Fixed id passed back to the base. Each shape in this file returns its own value here: 342 to
    /// 345.
    /// </summary>
    protected override int GetPicIdb() { return 342; }

    /// <summary>
    /// Reads only the first record at From, so the pointer must address at least one readable
    /// BradetoProfData3. Each value passes through BSwapSingle, is widened to double and is
    /// multiplied by the unit factor matching the target property's Units category. Each assignment
    /// stands alone, so their order does not matter. As an example, if BSwapSingle returns 5 for
    /// field G, then A = 5 * cm2.
    /// </summary>
    protected override unsafe void ConvertToProf(BradetoProfData3* From, BradetoProfileStdBase To)
    {
      // Throws InvalidCastException if the base passes a profile of another shape. The object from
      // CreateNewProf always satisfies this cast.
      BradetoProfilePipe p = (BradetoProfilePipe)To;
      double t1;
      double t2;
      double t3;
      double t4;
      double t5;
      double t6;
      double t7;
      double t8;
      double t9;
      double t10;

      //0,2 -> H
      t9 = Module1.BSwapSingle(From[0].X);
      // Record field X gives the section height, and the cm factor puts it in the Dimensions unit.
      p.H = BradetoDbStdBase.cm * t9;

      //0,6 -> Tw
      t10 = Module1.BSwapSingle(From[0].Y);
      p.Tw = BradetoDbStdBase.cm * t10;

      //0,0 -> Wt
      t8 = Module1.BSwapSingle(From[0].H);
      // The record field named H holds the linear weight, not the height. Height comes from X
      // above, and this weight is scaled by kNcm for the LinearWt category.
      p.Wt = BradetoDbStdBase.kNcm * t8;

      //0,17 -> A
      t7 = Module1.BSwapSingle(From[0].G);
      p.A = BradetoDbStdBase.cm2 * t7;

      //0,18 -> I [major]
      t6 = Module1.BSwapSingle(From[0].I);
      p.I = BradetoDbStdBase.cm4 * t6;

      //0,32 -> J [torsional]
      t5 = Module1.BSwapSingle(From[0].AA);
      p.J = BradetoDbStdBase.cm4 * t5;

      //0,22 -> S [major]
      t4 = Module1.BSwapSingle(From[0].K);
      p.S = BradetoDbStdBase.cm3 * t4;

      //0,26 -> Z [major]
      t3 = Module1.BSwapSingle(From[0].N);
      p.Z = BradetoDbStdBase.cm3 * t3;

      //0,45
      t2 = Module1.BSwapSingle(From[0].AC);
      p.Au = BradetoDbStdBase.cm2 * t2;

      //0,1 -> Per
      t1 = Module1.BSwapSingle(From[0].Y2);
      p.Per = BradetoDbStdBase.cm * t1;

      // The ASTM group is copied raw. Unlike every float field here, it is not passed through
      // BSwapSingle or scaled.
      p.AstmGrp = From[0].AStmGrp;
      // Keeps this instance reachable until every profile field has been written.
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Icon index for the base's image list. The shapes here return 8, 9, 10 and 12.
    /// </summary>
    protected override int GetImgListIcon() { return 8; }
  };
  #endregion //Classic 2D Cross Sections


  #region Tubes
  /// <summary>
  /// Square tube profile, numbered 1 to 15 in View order. Compared with the pipe, it adds corner
  /// radius R, Svp and warping constant Cw, and uses T in place of Tw.
  /// </summary>
  [Serializable]
  internal class BradetoProfileTubeSq : BradetoProfileStdBase
  {
    double m_H;
    [Units("Cross Section", "Dimensions")]
    [View(1, 182)]
    public double H { get => m_H; set => m_H = value; }
    double m_T;
    [Units("Cross Section", "Dimensions")]
    [View(2, 279)]
    public double T { get => m_T; set => m_T = value; }
    /// <summary>
    /// Filled from record field Z. The rectangular tube and the C-like shape take R from the same
    /// field.
    /// </summary>
    double m_R;
    [Units("Cross Section", "Dimensions")]
    [View(3, 211)]
    public double R { get => m_R; set => m_R = value; }
    double m_A;
    [View(4, 217)]
    [Units("Cross Section", "Properties2")]
    public double A { get => m_A; set => m_A = value; }
    double m_Wt;
    [Units("Cross Section", "LinearWt")]
    [View(5, 200)]
    public double Wt { get => m_Wt; set => m_Wt = value; }
    double m_I;
    [Units("Cross Section", "Properties4")]
    [View(6, 218)]
    public double I { get => m_I; set => m_I = value; }
    double m_J;
    [Units("Cross Section", "Properties4")]
    [View(7, 256)]
    public double J { get => m_J; set => m_J = value; }
    double m_S;
    [View(8, 222)]
    [Units("Cross Section", "Properties3")]
    public double S { get => m_S; set => m_S = value; }
    /// <summary>
    /// The third View argument, "Sf", is passed through as given; the same argument appears on
    /// every Svp property in this file.
    /// </summary>
    double m_Svp;
    [View(9, 224, "Sf")]
    [Units("Cross Section", "Properties3")]
    public double Svp { get => m_Svp; set => m_Svp = value; }
    double m_Z;
    [Units("Cross Section", "Properties3")]
    [View(10, 226)]
    public double Z { get => m_Z; set => m_Z = value; }
    /// <summary>
    /// The only property in this class in Properties6, so ConvertToProf scales it by cm6.
    /// </summary>
    double m_Cw;
    [Units("Cross Section", "Properties6")]
    [View(11, 257)]
    public double Cw { get => m_Cw; set => m_Cw = value; }
    double m_Au;
    [View(12, 316)]
    [Units("Cross Section", "Properties2")]
    public double Au { get => m_Au; set => m_Au = value; }
    double m_Per;
    [Units("Cross Section", "Properties1")]
    [View(13, 0, 258)]
    public double Per { get => m_Per; set => m_Per = value; }
    short m_AstmGrp;
    [View(14, 259, 260)]
    public short AstmGrp { get => m_AstmGrp; set => m_AstmGrp = value; }

    string m_KccFilePath;
    [View(15, 425, 426)]
    public string KccFilePath { get => m_KccFilePath; set => m_KccFilePath = value; }

    public override short GetAstmGroup()
    {
        return m_AstmGrp;
    }
    public override void SetAstmGroup(short g)
    {
        m_AstmGrp = g;
    }

    public override string GetKccFile()
    {
        return m_KccFilePath;
    }

    public override void SetKccFile(string path)
    {
        m_KccFilePath = path;
    }

    /// <summary>
    /// Same initialisation as the other profiles: empty KCC path, zero doubles.
    /// </summary>
    public BradetoProfileTubeSq()
    {
        m_KccFilePath = "";
    }
  };

  /// <summary>
  /// Square tube database class, built the same way as the pipe one but tied to
  /// BradetoProfileTubeSq and HD_TUBESQ.
  /// </summary>
  internal class BradetoDbStdTubeSq : BradetoDbStdBaseNoRope
  {
    public BradetoDbStdTubeSq()
    {
      Notes.eProfType = BradetoProfEnum.HD_TUBESQ;
    }

    protected override BradetoProfileStdBase CreateNewProf()
    {
      return new BradetoProfileTubeSq();
    }

    protected override void CreateNewProfContainer()
    {
      // Typed list for square tubes. It must agree with GetProfType and CreateNewProf.
      m_Profs = new SortableBindingList<BradetoProfileTubeSq>(bAllowEdit.Ref);
    }

    protected override Type GetProfType()
    {
      Type result = typeof(BradetoProfileTubeSq);
      GC.KeepAlive(this);
      return result;
    }

    protected override int GetPicIdb() { return 343; }

    /// <summary>
    /// Same conversion pattern as the pipe, with three added fields: R from Z, Svp from M and Cw
    /// from AB. For example, a value of 2 after BSwapSingle on AB gives Cw = 2 * cm6.
    /// </summary>
    protected override unsafe void ConvertToProf(BradetoProfData3* From, BradetoProfileStdBase To)
    {
      BradetoProfileTubeSq p = (BradetoProfileTubeSq)To;
      double t1;
      double t2;
      double t3;
      double t4;
      double t5;
      double t6;
      double t7;
      double t8;
      double t9;
      double t10;
      double t11;
      double t12;

      // Each record field is cast to float before BSwapSingle, so the call always gets a
      // single-precision argument.
      t9 = Module1.BSwapSingle((float)From[0].X);
      p.H = BradetoDbStdBase.cm * t9;

      t10 = Module1.BSwapSingle((float)From[0].Y);
      p.T = BradetoDbStdBase.cm * t10;

      t11 = Module1.BSwapSingle((float)From[0].Z);
      p.R = BradetoDbStdBase.cm * t11;

      t12 = Module1.BSwapSingle((float)From[0].G);
      p.A = BradetoDbStdBase.cm2 * t12;

      t8 = Module1.BSwapSingle((float)From[0].H);
      p.Wt = BradetoDbStdBase.kNcm * t8;

      t7 = Module1.BSwapSingle((float)From[0].I);
      p.I = BradetoDbStdBase.cm4 * t7;

      t6 = Module1.BSwapSingle((float)From[0].AA);
      p.J = BradetoDbStdBase.cm4 * t6;

      t5 = Module1.BSwapSingle((float)From[0].K);
      p.S = BradetoDbStdBase.cm3 * t5;

      t4 = Module1.BSwapSingle((float)From[0].M);
      p.Svp = BradetoDbStdBase.cm3 * t4;

      t3 = Module1.BSwapSingle((float)From[0].N);
      p.Z = BradetoDbStdBase.cm3 * t3;

      t2 = Module1.BSwapSingle((float)From[0].AB);
      // Warping constant scaled by cm6, the only sixth-power factor used for this shape.
      p.Cw = BradetoDbStdBase.cm6 * t2;

      t1 = Module1.BSwapSingle((float)From[0].AC);
      p.Au = BradetoDbStdBase.cm2 * t1;

      // Perimeter written in one expression with no temporary; the result equals the two-step
      // pattern above.
      p.Per = BradetoDbStdBase.cm * Module1.BSwapSingle((float)From[0].Y2);

      // Raw copy, the same as for the other shapes.
      p.AstmGrp = From[0].AStmGrp;
      GC.KeepAlive(this);
    }

    protected override int GetImgListIcon() { return 9; }
  };
  #endregion //Tubes


  /// <summary>
  /// Rectangular tube profile with separate axes: Ix/Iy, S/Sy and Zx/Zy, plus flange width Bf and
  /// flange thickness Tf. View numbers run 1 to 21.
  /// </summary>
  [Serializable]
  internal class BradetoProfileTubeRc : BradetoProfileStdBase
  {
    double m_H;
    [View(1, 182)]
    [Units("Cross Section", "Dimensions")]
    public double H { get => m_H; set => m_H = value; }
    double m_Bf;
    [Units("Cross Section", "Dimensions")]
    [View(2, 203)]
    public double Bf { get => m_Bf; set => m_Bf = value; }
    double m_Tw;
    [View(3, 206)]
    [Units("Cross Section", "Dimensions")]
    public double Tw { get => m_Tw; set => m_Tw = value; }
    double m_Tf;
    [View(4, 207)]
    [Units("Cross Section", "Dimensions")]
    public double Tf { get => m_Tf; set => m_Tf = value; }
    double m_R;
    [Units("Cross Section", "Dimensions")]
    [View(5, 211)]
    public double R { get => m_R; set => m_R = value; }
    double m_A;
    [View(6, 217)]
    [Units("Cross Section", "Properties2")]
    public double A { get => m_A; set => m_A = value; }
    double m_Wt;
    [View(7, 200)]
    [Units("Cross Section", "LinearWt")]
    public double Wt { get => m_Wt; set => m_Wt = value; }
    double m_Ix;
    [View(8, 218)]
    [Units("Cross Section", "Properties4")]
    public double Ix { get => m_Ix; set => m_Ix = value; }
    double m_Iy;
    [View(9, 219)]
    [Units("Cross Section", "Properties4")]
    public double Iy { get => m_Iy; set => m_Iy = value; }
    double m_J;
    [View(10, 256)]
    [Units("Cross Section", "Properties4")]
    public double J { get => m_J; set => m_J = value; }
    double m_S;
    [View(11, 222)]
    [Units("Cross Section", "Properties3")]
    public double S { get => m_S; set => m_S = value; }
    double m_Sy;
    [View(12, 223)]
    [Units("Cross Section", "Properties3")]
    public double Sy { get => m_Sy; set => m_Sy = value; }
    double m_Svp;
    [Units("Cross Section", "Properties3")]
    [View(13, 224, "Sf")]
    public double Svp { get => m_Svp; set => m_Svp = value; }
    double m_Zx;
    [View(14, 226)]
    [Units("Cross Section", "Properties3")]
    public double Zx { get => m_Zx; set => m_Zx = value; }
    double m_Zy;
    [Units("Cross Section", "Properties3")]
    [View(15, 227)]
    public double Zy { get => m_Zy; set => m_Zy = value; }
    double m_Cw;
    [Units("Cross Section", "Properties6")]
    [View(16, 257)]
    public double Cw { get => m_Cw; set => m_Cw = value; }
    double m_Au;
    [View(17, 316)]
    [Units("Cross Section", "Properties2")]
    public double Au { get => m_Au; set => m_Au = value; }
    /// <summary>
    /// Av is filled from record field AD and scaled by cm2, like Au from AC.
    /// </summary>
    double m_Av;
    [View(18, 317)]
    [Units("Cross Section", "Properties2")]
    public double Av { get => m_Av; set => m_Av = value; }
    double m_Per;
    [View(19, 0, 258)]
    [Units("Cross Section", "Properties1")]
    public double Per { get => m_Per; set => m_Per = value; }
    short m_AstmGrp;
    [View(20, 259, 260)]
    public short AstmGrp { get => m_AstmGrp; set => m_AstmGrp = value; }

    string m_KccFilePath;
    [View(21, 425, 426)]
    public string KccFilePath { get => m_KccFilePath; set => m_KccFilePath = value; }

    public override short GetAstmGroup()
    {
        return m_AstmGrp;
    }
    public override void SetAstmGroup(short g)
    {
        m_AstmGrp = g;
    }

    public override string GetKccFile()
    {
        return m_KccFilePath;
    }

    public override void SetKccFile(string path)
    {
        m_KccFilePath = path;
    }

    public BradetoProfileTubeRc()
    {
        m_KccFilePath = "";
    }
  };

  /// <summary>
  /// Rectangular tube database class tied to BradetoProfileTubeRc and HD_TUBERC.
  /// </summary>
  internal class BradetoDbStdTubeRc : BradetoDbStdBaseNoRope
  {
    public BradetoDbStdTubeRc()
    {
      Notes.eProfType = BradetoProfEnum.HD_TUBERC;
    }

    protected override BradetoProfileStdBase CreateNewProf()
    {
      return new BradetoProfileTubeRc();
    }

    protected override void CreateNewProfContainer()
    {
      m_Profs = new SortableBindingList<BradetoProfileTubeRc>(bAllowEdit.Ref);
    }

    protected override Type GetProfType()
    {
      Type result = typeof(BradetoProfileTubeRc);
      GC.KeepAlive(this);
      return result;
    }

    protected override int GetPicIdb() { return 344; }

    /// <summary>
    /// Reads 21 record fields into 21 doubles plus the raw ASTM group. The temporaries t1..t18 are
    /// each written once and read once. Their numbers do not follow the read order, so the field
    /// name in From[0] is what links a value to its property.
    /// </summary>
    protected override unsafe void ConvertToProf(BradetoProfData3* From, BradetoProfileStdBase To)
    {
      BradetoProfileTubeRc p = (BradetoProfileTubeRc)To;
      double t1;
      double t2;
      double t3;
      double t4;
      double t5;
      double t6;
      double t7;
      double t8;
      double t9;
      double t10;
      double t11;
      double t12;
      double t13;
      double t14;
      double t15;
      double t16;
      double t17;
      double t18;

      t9 = Module1.BSwapSingle((float)From[0].X);
      p.H = BradetoDbStdBase.cm * t9;

      // Flange width comes from X2, while height stays on X.
      t10 = Module1.BSwapSingle((float)From[0].X2);
      p.Bf = BradetoDbStdBase.cm * t10;

      t11 = Module1.BSwapSingle((float)From[0].Y);
      p.Tw = BradetoDbStdBase.cm * t11;

      // Flange thickness comes from Y3, web thickness from Y above, and perimeter from Y2 below.
      t12 = Module1.BSwapSingle((float)From[0].Y3);
      p.Tf = BradetoDbStdBase.cm * t12;

      t13 = Module1.BSwapSingle((float)From[0].Z);
      p.R = BradetoDbStdBase.cm * t13;

      t14 = Module1.BSwapSingle((float)From[0].G);
      p.A = BradetoDbStdBase.cm2 * t14;

      t8 = Module1.BSwapSingle((float)From[0].H);
      p.Wt = BradetoDbStdBase.kNcm * t8;

      t7 = Module1.BSwapSingle((float)From[0].I);
      p.Ix = BradetoDbStdBase.cm4 * t7;

      t6 = Module1.BSwapSingle((float)From[0].J);
      p.Iy = BradetoDbStdBase.cm4 * t6;

      t5 = Module1.BSwapSingle((float)From[0].AA);
      p.J = BradetoDbStdBase.cm4 * t5;

      t4 = Module1.BSwapSingle((float)From[0].K);
      p.S = BradetoDbStdBase.cm3 * t4;

      t3 = Module1.BSwapSingle((float)From[0].L);
      p.Sy = BradetoDbStdBase.cm3 * t3;

      t2 = Module1.BSwapSingle((float)From[0].M);
      p.Svp = BradetoDbStdBase.cm3 * t2;

      t15 = Module1.BSwapSingle((float)From[0].N);
      p.Zx = BradetoDbStdBase.cm3 * t15;

      t16 = Module1.BSwapSingle((float)From[0].O);
      p.Zy = BradetoDbStdBase.cm3 * t16;

      t17 = Module1.BSwapSingle((float)From[0].AB);
      p.Cw = BradetoDbStdBase.cm6 * t17;

      t18 = Module1.BSwapSingle((float)From[0].AC);
      p.Au = BradetoDbStdBase.cm2 * t18;

      t1 = Module1.BSwapSingle((float)From[0].AD);
      p.Av = BradetoDbStdBase.cm2 * t1;

      // Perimeter in one expression, as in the square tube.
      p.Per = BradetoDbStdBase.cm * Module1.BSwapSingle((float)From[0].Y2);

      p.AstmGrp = From[0].AStmGrp;
      GC.KeepAlive(this);
    }

    protected override int GetImgListIcon() { return 10; }
  };


  /// <summary>
  /// Profile for the C-like shape, the largest here with 28 View entries. Besides the tube fields
  /// it holds lip size d, offsets Xo, e and Xt, and reduced values Ared, Wx, Wy and L0.
  /// </summary>
  [Serializable]
  internal class BradetoProfileClike : BradetoProfileStdBase
  {
    double m_H;
    [View(1, 182)]
    [Units("Cross Section", "Dimensions")]
    public double H { get => m_H; set => m_H = value; }
    double m_Bf;
    [View(2, 203)]
    [Units("Cross Section", "Dimensions")]
    public double Bf { get => m_Bf; set => m_Bf = value; }
    double m_T;
    [View(3, 279)]
    [Units("Cross Section", "Dimensions")]
    public double T { get => m_T; set => m_T = value; }
    double m_R;
    [Units("Cross Section", "Dimensions")]
    [View(4, 211)]
    public double R { get => m_R; set => m_R = value; }
    /// <summary>
    /// The View attribute passes "a" as its third argument. The field is filled from record field
    /// AJ and scaled by cm as a Dimensions value.
    /// </summary>
    double m_d;
    [View(5, 278, "a")]
    [Units("Cross Section", "Dimensions")]
    public double d { get => m_d; set => m_d = value; }
    double m_A;
    [Units("Cross Section", "Properties2")]
    [View(6, 217)]
    public double A { get => m_A; set => m_A = value; }
    double m_Wt;
    [View(7, 200)]
    [Units("Cross Section", "LinearWt")]
    public double Wt { get => m_Wt; set => m_Wt = value; }
    /// <summary>
    /// Properties1 value read from record field AI and scaled by cm like a length.
    /// </summary>
    double m_Xo;
    [Units("Cross Section", "Properties1")]
    [View(8, 262)]
    public double Xo { get => m_Xo; set => m_Xo = value; }
    double m_Ix;
    [View(9, 218)]
    [Units("Cross Section", "Properties4")]
    public double Ix { get => m_Ix; set => m_Ix = value; }
    double m_Iy;
    [View(10, 219)]
    [Units("Cross Section", "Properties4")]
    public double Iy { get => m_Iy; set => m_Iy = value; }
    double m_e;
    [View(11, 263)]
    [Units("Cross Section", "Properties1")]
    public double e { get => m_e; set => m_e = value; }
    double m_J;
    [Units("Cross Section", "Properties4")]
    [View(12, 256)]
    public double J { get => m_J; set => m_J = value; }
    double m_S;
    [Units("Cross Section", "Properties3")]
    [View(13, 222)]
    public double S { get => m_S; set => m_S = value; }
    double m_Sy;
    [Units("Cross Section", "Properties3")]
    [View(14, 223)]
    public double Sy { get => m_Sy; set => m_Sy = value; }
    double m_Svp;
    [View(15, 224, "Sf")]
    [Units("Cross Section", "Properties3")]
    public double Svp { get => m_Svp; set => m_Svp = value; }
    double m_Zx;
    [Units("Cross Section", "Properties3")]
    [View(16, 226)]
    public double Zx { get => m_Zx; set => m_Zx = value; }
    double m_Zy;
    [Units("Cross Section", "Properties3")]
    [View(17, 227)]
    public double Zy { get => m_Zy; set => m_Zy = value; }
    double m_Xt;
    [View(18, 318)]
    [Units("Cross Section", "Properties1")]
    public double Xt { get => m_Xt; set => m_Xt = value; }
    double m_Cw;
    [View(19, 257)]
    [Units("Cross Section", "Properties6")]
    public double Cw { get => m_Cw; set => m_Cw = value; }
    double m_Au;
    [Units("Cross Section", "Properties2")]
    [View(20, 316)]
    public double Au { get => m_Au; set => m_Au = value; }
    double m_Av;
    [Units("Cross Section", "Properties2")]
    [View(21, 317)]
    public double Av { get => m_Av; set => m_Av = value; }
    double m_Per;
    [Units("Cross Section", "Properties1")]
    [View(22, 0, 258)]
    public double Per { get => m_Per; set => m_Per = value; }
    short m_AstmGrp;
    [View(23, 259, 260)]
    public short AstmGrp { get => m_AstmGrp; set => m_AstmGrp = value; }
    /// <summary>
    /// Ared, Wx, Wy and L0 follow AstmGrp in View order (24 to 27). ConvertToProf reads them from
    /// P, Q, R and AE after the ASTM group.
    /// </summary>
    double m_Ared;
    [Units("Cross Section", "Properties2")]
    [View(24, 304)]
    public double Ared { get => m_Ared; set => m_Ared = value; }
    double m_Wx;
    [Units("Cross Section", "Properties3")]
    [View(25, 305)]
    public double Wx { get => m_Wx; set => m_Wx = value; }
    double m_Wy;
    [View(26, 306)]
    [Units("Cross Section", "Properties3")]
    public double Wy { get => m_Wy; set => m_Wy = value; }
    double m_L0;
    [Units("Cross Section", "Properties1")]
    [View(27, 307)]
    public double L0 { get => m_L0; set => m_L0 = value; }

    /// <summary>
    /// Takes View number 28, after L0, so it stays last.
    /// </summary>
    string m_KccFilePath;
    [View(28, 425, 426)]
    public string KccFilePath { get => m_KccFilePath; set => m_KccFilePath = value; }

    public override short GetAstmGroup()
    {
        return m_AstmGrp;
    }
    public override void SetAstmGroup(short g)
    {
        m_AstmGrp = g;
    }

    public override string GetKccFile()
    {
        return m_KccFilePath;
    }

    public override void SetKccFile(string path)
    {
        m_KccFilePath = path;
    }

    public BradetoProfileClike()
    {
        m_KccFilePath = "";
    }
  };

  /// <summary>
  /// C-like database class tied to BradetoProfileClike and HD_CLIKE.
  /// </summary>
  internal class BradetoDbStdClike : BradetoDbStdBaseNoRope
  {
    public BradetoDbStdClike()
    {
      Notes.eProfType = BradetoProfEnum.HD_CLIKE;
    }

    protected override BradetoProfileStdBase CreateNewProf()
    {
      return new BradetoProfileClike();
    }

    protected override void CreateNewProfContainer()
    {
      m_Profs = new SortableBindingList<BradetoProfileClike>(bAllowEdit.Ref);
    }

    protected override Type GetProfType()
    {
      Type result = typeof(BradetoProfileClike);
      GC.KeepAlive(this);
      return result;
    }

    protected override int GetPicIdb() { return 345; }

    /// <summary>
    /// Reads 25 float fields and the raw ASTM group from the first record. Each property uses the
    /// factor for its Units category: cm for every Properties1 entry (Xo, e, Xt, Per, L0), and cm6
    /// only for Cw.
    /// </summary>
    protected override unsafe void ConvertToProf(BradetoProfData3* From, BradetoProfileStdBase To)
    {
      BradetoProfileClike p = (BradetoProfileClike)To;
      double t1;
      double t2;
      double t3;
      double t4;
      double t5;
      double t6;
      double t7;
      double t8;
      double t9;
      double t10;
      double t11;
      double t12;
      double t13;
      double t14;
      double t15;
      double t16;
      double t17;
      double t18;
      double t19;
      double t20;
      double t21;
      double t22;
      double t23;

      t9 = Module1.BSwapSingle((float)From[0].X);
      p.H = BradetoDbStdBase.cm * t9;

      t10 = Module1.BSwapSingle((float)From[0].X2);
      p.Bf = BradetoDbStdBase.cm * t10;

      t11 = Module1.BSwapSingle((float)From[0].Y);
      p.T = BradetoDbStdBase.cm * t11;

      t12 = Module1.BSwapSingle((float)From[0].Z);
      p.R = BradetoDbStdBase.cm * t12;

      // Record field AJ is read only by this shape; the same holds for AI, AK and AL below.
      t13 = Module1.BSwapSingle((float)From[0].AJ);
      p.d = BradetoDbStdBase.cm * t13;

      t14 = Module1.BSwapSingle((float)From[0].G);
      p.A = BradetoDbStdBase.cm2 * t14;

      t8 = Module1.BSwapSingle((float)From[0].H);
      p.Wt = BradetoDbStdBase.kNcm * t8;

      // Xo is a Properties1 value, so it uses the linear factor cm.
      t7 = Module1.BSwapSingle((float)From[0].AI);
      p.Xo = BradetoDbStdBase.cm * t7;

      t6 = Module1.BSwapSingle((float)From[0].I);
      p.Ix = BradetoDbStdBase.cm4 * t6;

      t5 = Module1.BSwapSingle((float)From[0].J);
      p.Iy = BradetoDbStdBase.cm4 * t5;

      t4 = Module1.BSwapSingle((float)From[0].AK);
      p.e = BradetoDbStdBase.cm * t4;

      t3 = Module1.BSwapSingle((float)From[0].AA);
      p.J = BradetoDbStdBase.cm4 * t3;

      t2 = Module1.BSwapSingle((float)From[0].K);
      p.S = BradetoDbStdBase.cm3 * t2;

      t1 = Module1.BSwapSingle((float)From[0].L);
      p.Sy = BradetoDbStdBase.cm3 * t1;

      t15 = Module1.BSwapSingle((float)From[0].M);
      p.Svp = BradetoDbStdBase.cm3 * t15;

      t16 = Module1.BSwapSingle((float)From[0].N);
      p.Zx = BradetoDbStdBase.cm3 * t16;

      t17 = Module1.BSwapSingle((float)From[0].O);
      p.Zy = BradetoDbStdBase.cm3 * t17;

      t18 = Module1.BSwapSingle((float)From[0].AL);
      p.Xt = BradetoDbStdBase.cm * t18;

      t19 = Module1.BSwapSingle((float)From[0].AB);
      p.Cw = BradetoDbStdBase.cm6 * t19;

      t20 = Module1.BSwapSingle((float)From[0].AC);
      p.Au = BradetoDbStdBase.cm2 * t20;

      t21 = Module1.BSwapSingle((float)From[0].AD);
      p.Av = BradetoDbStdBase.cm2 * t21;

      p.Per = BradetoDbStdBase.cm * Module1.BSwapSingle((float)From[0].Y2);

      // The ASTM group assignment sits between Per and Ared. Each assignment writes its own
      // property, so this placement changes no result.
      p.AstmGrp = From[0].AStmGrp;

      // For example, if BSwapSingle returns 3 for field P, then Ared = 3 * cm2.
      t22 = Module1.BSwapSingle((float)From[0].P);
      p.Ared = BradetoDbStdBase.cm2 * t22;

      t23 = Module1.BSwapSingle((float)From[0].Q);
      p.Wx = BradetoDbStdBase.cm3 * t23;

      p.Wy = BradetoDbStdBase.cm3 * Module1.BSwapSingle((float)From[0].R);

      // Last assignment for this shape; L0 comes from record field AE.
      p.L0 = BradetoDbStdBase.cm * Module1.BSwapSingle((float)From[0].AE);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Icon index 12 for this shape.
    /// </summary>
    protected override int GetImgListIcon() { return 12; }
  };



  #region Squares
  /// <summary>
  /// Profile for a square shape with View numbers 1 to 12. Its single-axis fields I, S and Z share
  /// their View ids 218, 222 and 226 with the square tube.
  /// </summary>
  [Serializable]
  internal class BradetoProfileSquare : BradetoProfileStdBase
  {
    double m_H;
    [View(1, 182)]
    [Units("Cross Section", "Dimensions")]
    public double H { get => m_H; set => m_H = value; }
    double m_A;
    [Units("Cross Section", "Properties2")]
    [View(2, 217)]
    public double A { get => m_A; set => m_A = value; }
    double m_Wt;
    [View(3, 200)]
    [Units("Cross Section", "LinearWt")]
    public double Wt { get => m_Wt; set => m_Wt = value; }
    double m_I;
    [Units("Cross Section", "Properties4")]
    [View(4, 218)]
    public double I { get => m_I; set => m_I = value; }
    double m_J;
    [View(5, 256)]
    [Units("Cross Section", "Properties4")]
    public double J { get => m_J; set => m_J = value; }
    double m_S;
    [View(6, 222)]
    [Units("Cross Section", "Properties3")]
    public double S { get => m_S; set => m_S = value; }
    double m_Z;
    [View(7, 226)]
    [Units("Cross Section", "Properties3")]
    public double Z { get => m_Z; set => m_Z = value; }
    /// <summary>
    /// Properties6 category, so a converter filling this field would scale it by cm6, as for the
    /// tubes.
    /// </summary>
    double m_Cw;
    [View(8, 257)]
    [Units("Cross Section", "Properties6")]
    public double Cw { get => m_Cw; set => m_Cw = value; }
    double m_Au;
    [View(9, 316)]
    [Units("Cross Section", "Properties2")]
    public double Au { get => m_Au; set => m_Au = value; }
    double m_Per;
    [Units("Cross Section", "Properties1")]
    [View(10, 0, 258)]
    public double Per { get => m_Per; set => m_Per = value; }
    short m_AstmGrp;
    [View(11, 259, 260)]
    public short AstmGrp { get => m_AstmGrp; set => m_AstmGrp = value; }

    string m_KccFilePath;
    [View(12, 425, 426)]
    public string KccFilePath { get => m_KccFilePath; set => m_KccFilePath = value; }

    public override short GetAstmGroup()
    {
        return m_AstmGrp;
    }
    public override void SetAstmGroup(short g)
    {
        m_AstmGrp = g;
    }

    public override string GetKccFile()
    {
        return m_KccFilePath;
    }

    public override void SetKccFile(string path)
    {
        m_KccFilePath = path;
    }

    /// <summary>
    /// Sets the KCC path to an empty string like the other profiles; all doubles start at zero.
    /// </summary>
    public BradetoProfileSquare()
    {
        m_KccFilePath = "";
    }
  };
  #endregion //Squares
}
