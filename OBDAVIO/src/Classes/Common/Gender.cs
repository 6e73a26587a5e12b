/*
 * Gender choices with fixed numeric values, each tagged with a localizable resource key that names
 * its display text.
 */
using TeltaTec.Attributes;

namespace OBDAVIO.Classes.Common
{
    public enum Gender
    {
        [LocalizableDescription("TCS_PatientMaintenanceControl_cbGender_Unknown")]
        Unknow = 0,

        [LocalizableDescription("TCS_PatientMaintenanceControl_cbGender_Male")]
        Male = 1,

        [LocalizableDescription("TCS_PatientMaintenanceControl_cbGender_Female")]
        Female = 2,

        [LocalizableDescription("TCS_PatientMaintenanceControl_cbGender_Youth")]
        Youth = 3
    }
}
