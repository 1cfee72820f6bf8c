/*
 * Holds a version as its original text plus three parsed integers (major, minor and build) and
 * orders versions by those integers alone. Setting Value runs the Parser pattern over the text,
 * fills in the numbers it finds and leaves missing parts at zero; the integer constructors instead
 * build the text as major.minor.build. CompareTo, the operators, Equals and GetHashCode look only
 * at the three numbers, so text after the build never affects ordering or equality. String
 * arguments are parsed into a temporary instance before comparing.
 */
using System;
using System.Text.RegularExpressions;
using System.ComponentModel;

using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// Represent versions
    /// Instead of standard .net version class, 
    /// this suports versin in any format such as 13, 13 or 13.2.43-HS3335 or 13.1.4-x
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(System.ComponentModel.ExpandableObjectConverter))]
    public class CNSVersion:ICNSVersion,ICloneable
    {
        /// <summary>
        /// Anchored only at the start: optional spaces, digits, then optionally .minor and .build
        /// with spaces allowed around each dot. Whatever follows is ignored, so "13.1.4-x" matches
        /// as 13, 1, 4.
        /// </summary>
        private static readonly Regex s_regexParser=
            new Regex(@"\A *(?<major>[\d]+)( *\. *(?<minor>[\d]+)( *\. *(?<build>[\d]+)){0,1}){0,1}",RegexOptions.Compiled | RegexOptions.Singleline);

        /// <summary>
        /// Shared reference versions built from integers, so their Value text always has three
        /// parts, such as 8.1.1.
        /// </summary>
        public static readonly CNSVersion V8_0 = new CNSVersion(8,0,0);
        public static readonly CNSVersion V8_1_1 = new CNSVersion(8,1,1);
        public static readonly CNSVersion V8_2_2 = new CNSVersion(8,2,2);
        public static readonly CNSVersion V9_0 = new CNSVersion(9,0,0);
        public static readonly CNSVersion V9_1 = new CNSVersion(9,1,0);
        public static readonly CNSVersion V9_5 = new CNSVersion(9,5,0);
        public static readonly CNSVersion V9_7 = new CNSVersion(9,7,0);

        public static readonly CNSVersion V10_0 = new CNSVersion(10,0,0);
        public static readonly CNSVersion V10_5 = new CNSVersion(10,5,0);
        public static readonly CNSVersion V10_5_4 = new CNSVersion(10,5,4);

        private int m_nVersionMajor;
        private int m_nVersionMinor;
        private int m_nVersionBuildNumber;
        /// <summary>
        /// With the parameterless constructor the numbers stay zero while Value keeps this initial
        /// text, which the parser would also read as 0.0.0.
        /// </summary>
        private string m_sValue="0.0.00-xxxxxxx";

        public CNSVersion()
        {
        }

        /// <summary>
        /// Parses through the Value setter. Non-blank text that does not begin with digits throws
        /// ApplicationException, and a null string fails inside Regex.Match.
        /// </summary>
        public CNSVersion(string version):
        this()
        {
            Value = version;
        }

        public CNSVersion(int nVersionMajor):
        this(nVersionMajor,0)
        {
        }


        public CNSVersion(int nVersionMajor,int nVersionMinor):
        this(nVersionMajor,nVersionMinor,0)
        {
        }

        public CNSVersion(int nVersionMajor,int nVersionMinor,int nVersionBuildNumber):this()
        {
            m_nVersionMajor = nVersionMajor;
            m_nVersionMinor = nVersionMinor;
            m_nVersionBuildNumber = nVersionBuildNumber;
            // The text is rebuilt from the numbers, so new CNSVersion(9,5) reports Value "9.5.0".
            m_sValue = String.Format("{0}.{1}.{2}",m_nVersionMajor,m_nVersionMinor,m_nVersionBuildNumber);
        }

        /// <summary>
        /// Subclasses may supply another pattern; the Value setter reads its groups by the names
        /// major, minor and build.
        /// </summary>
        protected virtual System.Text.RegularExpressions.Regex Parser
        {
            get
            {
                return s_regexParser;
            }
        }

        /// <summary>
        /// Value.
        /// As the format of versions cannot be predefinet we used string representation for version
        /// </summary>
        public virtual string Value
        {
            get
            {
                return m_sValue;
            }
            set
            {
                // The raw text is stored first and all numbers are reset, so a part the pattern
                // does not find stays zero instead of keeping an earlier value.
                m_sValue = value;
                m_nVersionMajor=0;
                m_nVersionMinor=0;
                m_nVersionBuildNumber=0;
                Match oMatch = Parser.Match(m_sValue);
                if(oMatch.Success)
                {
                    if(oMatch.Groups["major"].Success)
                    {
                        // Convert.ToInt32 throws OverflowException when a digit run exceeds the
                        // Int32 range.
                        m_nVersionMajor = Convert.ToInt32(oMatch.Groups["major"].Value);
                        if(oMatch.Groups["minor"].Success)
                        {
                            m_nVersionMinor = Convert.ToInt32(oMatch.Groups["minor"].Value);
                            if(oMatch.Groups["build"].Success)
                            {
                                m_nVersionBuildNumber = Convert.ToInt32(oMatch.Groups["build"].Value);
                                // Only a full three-part match replaces the text with its
                                // normalized form. "13.2.43-HS3335" becomes "13.2.43", while
                                // "13.2" keeps its text and gets build 0.
                                m_sValue = String.Format("{0}.{1}.{2}",m_nVersionMajor,m_nVersionMinor,m_nVersionBuildNumber);
                                return ;
                            }
                        }
                    }                       
                }
                else
                {
                    // Server have not any version information
                    if( m_sValue.Trim() != string.Empty )
                    {
                        // Blank or all-space text is accepted as 0.0.0 with its text unchanged.
                        // Any other text without a leading number is rejected.
                        throw new ApplicationException( "Wrong version format." );
                    }
                }
            }
        }

        public int Major
        {
            get
            {
                return m_nVersionMajor;
            }
        }

        public int Minor
        {
            get
            {
                return m_nVersionMinor;
            }
        }

        public int BuildNumber
        {
            get
            {
                return m_nVersionBuildNumber;
            }
        }

        /// <summary>
        /// CompareTo
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public virtual int CompareTo(ICNSVersion version)
        {
            // A null argument ranks below this version. The result is Int32.MaxValue rather than
            // 1, so only its sign is meaningful.
            if(version == null)
            {
                return Int32.MaxValue;
            }
            // Parts are compared in the order major, minor, build, and the first difference
            // decides. For 10.5.4 against 10.5.0 the build decides and the result is positive.
            if(m_nVersionMajor.CompareTo(version.Major)!=0)
            {
                return m_nVersionMajor.CompareTo(version.Major);
            }
            if(m_nVersionMinor.CompareTo(version.Minor)!=0)
            {
                return m_nVersionMinor.CompareTo(version.Minor);
            }
            return m_nVersionBuildNumber.CompareTo(version.BuildNumber);
        }

        public virtual int CompareTo(string version)
        {
            if(version == null)
            {
                return Int32.MaxValue;
            }
            // The argument is parsed, so malformed non-blank text throws ApplicationException from
            // here.
            return CompareTo(new CNSVersion(version));
        }

        /// <summary>
        /// Compare
        /// is just a syntactic sugar. Not exactly OOP style
        /// </summary>
        /// <param name="versionSource"></param>
        /// <param name="versionTarget"></param>
        /// <returns></returns>
        public static int Compare(string versionSource,string versionTarget)
        {
            // Equal strings, including two nulls, return 0 before any parsing, so identical
            // strings compare equal even when they would not parse.
            if(versionSource == versionTarget )
            {
                return 0;
            }
            // A null source is treated as blank text, i.e. 0.0.0. A null target makes the result
            // Int32.MaxValue.
            return ( new CNSVersion(versionSource ?? string.Empty) ).CompareTo(versionTarget);
        }

        public override string ToString()
        {
            return Value;
        }

        # region ICloneable Members

        object ICloneable.Clone()
        {
            return Clone();
        }

        public virtual ICNSVersion Clone()
        {
            System.Type typeObj = GetType();
            // Looks up the public parameterless constructor of the runtime type, so a subclass is
            // copied as the same subclass. For a subclass without one this is null, and Invoke
            // then throws NullReferenceException.
            System.Reflection.ConstructorInfo constrObj = typeObj.GetConstructor(System.Type.EmptyTypes);
            CNSVersion oCopy = (CNSVersion)constrObj.Invoke(null);
            
            // Fields are copied directly instead of through Value, so the copy is not re-parsed
            // and keeps identical text and numbers.
            oCopy.m_sValue = m_sValue;
            oCopy.m_nVersionMajor = m_nVersionMajor;
            oCopy.m_nVersionMinor = m_nVersionMinor;
            oCopy.m_nVersionBuildNumber = m_nVersionBuildNumber;

            return oCopy;
        }
        # endregion
#region operators
        #region ==, !=
        public static bool operator ==(CNSVersion oSource, CNSVersion oTarget)
        {
            // ReferenceEquals avoids re-entering this operator. Two nulls are equal; a single null
            // is not.
            if( object.ReferenceEquals( oSource, null ) )
            {
                if( object.ReferenceEquals( oTarget, null ) )
                {
                    return true;
                }
                return false;
            }
            if( object.ReferenceEquals( oTarget, null ) )
            {
                return false;
            }
            return oSource.CompareTo(oTarget) == 0;
        }
        public static bool operator !=(CNSVersion oSource, CNSVersion oTarget)
        {
            return !(oSource==oTarget);
        }
        /// <summary>
        /// Ordering operators return false whenever either side is null, so with a null operand
        /// both a &lt; b and a &gt;= b are false.
        /// </summary>
        public static bool operator > (CNSVersion oSource, CNSVersion oTarget)
        {
            if( !CheckOperParms( oSource, oTarget ) )
                return false;
            return oSource.CompareTo(oTarget) > 0;
        }
        public static bool operator < (CNSVersion oSource, CNSVersion oTarget)
        {
            if( !CheckOperParms( oSource, oTarget ) )
                return false;
            return oSource.CompareTo(oTarget) < 0;
        }
        public static bool operator >= (CNSVersion oSource, CNSVersion oTarget)
        {
            if( !CheckOperParms( oSource, oTarget ) )
                return false;
            return oSource.CompareTo(oTarget) >= 0;
        }
        public static bool operator <= (CNSVersion oSource, CNSVersion oTarget)
        {
            if( !CheckOperParms( oSource, oTarget ) )
                return false;
            return oSource.CompareTo(oTarget) <= 0;
        }

            private static bool CheckOperParms( CNSVersion oSource, CNSVersion oTarget )
            {
                // Casting to object makes == a reference test instead of a recursive call into the
                // CNSVersion operator.
                if( ( oSource as object ) == null || ( oTarget as object ) == null )
                    return false;

                return true;
            }
        #endregion
        #region compare CNSVersion and string
        public static bool operator ==(CNSVersion oSource, string sTarget)
        {
            // Either side null gives false here. Unlike the two-version overload, a null version
            // against a null string is therefore not equal, and != returns true.
            if( !CheckOperParms( oSource, ref sTarget ) )
                return false;
            
            if( object.ReferenceEquals( oSource, null ) )
            {
                if( object.ReferenceEquals( sTarget, null ) )
                {
                    return true;
                }
                return false;
            }
            if( object.ReferenceEquals( sTarget, null ) )
            {
                return false;
            }
            // The string is parsed on every comparison and can throw ApplicationException for
            // malformed non-blank text.
            return oSource.CompareTo(sTarget) == 0;
        }
        public static bool operator !=(CNSVersion oSource, string sTarget)
        {
            return !(oSource == sTarget);
        }
        public static bool operator >(CNSVersion oSource, string sTarget)
        {
            if( !CheckOperParms( oSource, ref sTarget ) )
                return false;
            
            return oSource.CompareTo(sTarget) > 0;
        }
        public static bool operator <(CNSVersion oSource, string sTarget)
        {
            if( !CheckOperParms( oSource, ref sTarget ) )
                return false;
            
            return oSource.CompareTo(sTarget) < 0;
        }
        public static bool operator >=(CNSVersion oSource, string sTarget)
        {
            if( !CheckOperParms( oSource, ref sTarget ) )
                return false;
            
            return oSource.CompareTo(sTarget) >= 0;
        }
        public static bool operator <=(CNSVersion oSource, string sTarget)
        {
            if( !CheckOperParms( oSource, ref sTarget ) )
                return false;

            return oSource.CompareTo(sTarget) <= 0;
        }

            private static bool CheckOperParms( CNSVersion oSource, ref string sTarget )
            {
                if( ( oSource as object ) == null || sTarget == null )
                    return false;

                return true;
            }
        #endregion
#endregion operators
#region object_overrides
        public override bool Equals(object obj)
        {
            // Any object that is not a CNSVersion, including null, is unequal. Otherwise this is
            // the same numeric test as ==, so "13.1.4-x" equals "13.1.4".
            CNSVersion oVer = obj as CNSVersion;

            if( (oVer as object) == null )
                return false;

            return this == oVer;
        }

        public override int GetHashCode()
        {
            // Uses only the three numbers, consistent with Equals, shifting each part into its own
            // bit range: 10.5.4 gives 10 ^ 5120 ^ 4194304 = 4199434. Parts above 1023 overlap the
            // next range, which can collide but never breaks equality.
            return m_nVersionMajor ^ ( m_nVersionMinor << 10 ) ^ ( m_nVersionBuildNumber << 20 );
        }
#endregion
    }
}
