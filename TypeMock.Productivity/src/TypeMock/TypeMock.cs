/*
 * Holds three int-backed enums: status codes, license kinds and package kinds. Several license
 * kinds carry Obsolete, so any reference to them raises a warning.
 */
using System;

namespace TypeMock
{
    enum CoreEnum : int
    {
        Fine = 0,
        OutOfDate = 1,
        Failed = 2,
        Demo = 3,
        BetaOutOfDate = 4,
        Professional = 5
    }

    enum LicenseType : int
    {
        /// <summary>
        /// Each value is the int code of the quoted character; for example, (int)'A' is 65.
        /// </summary>
        Enterprise = (int)'A',
        EnterpriseTimed = (int)'B',
        EnterpriseTemp = (int)'2',
        EvaluationTimed = (int)'7',
        EvaluationExtended = (int)'O',
        [Obsolete("professional licenses are obsolete starting version 5.0")]
        Professional = (int)'E',
        [Obsolete("professional licenses are obsolete starting version 5.0")]
        ProfessionalTimed = (int)'F',
        [Obsolete("professional licenses are obsolete starting version 5.0")]
        ProfessionalTemp = (int)'3',
        [Obsolete("community licenses are obsolete starting version 5.0")]
        CommunityExtended = (int)'L',
        /// <summary>
        /// None is not 0 here, so default(LicenseType) matches no named member.
        /// </summary>
        None = (int)'Z',
    }

    enum PackageType : int
    {
        /// <summary>
        /// None is 0, so an unset PackageType reads as None.
        /// </summary>
        None=0,
        SharePoint = 1        
    }
}
